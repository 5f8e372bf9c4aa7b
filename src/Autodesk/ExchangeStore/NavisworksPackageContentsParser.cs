using System;
using System.Collections.Generic;
using System.IO;

using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.Interop;

namespace Autodesk.ExchangeStore
{
    /// <summary>
    /// Package content parser specific to the Navisworks application.
    /// </summary>
    public class NavisworksPackageContentsParser : PackageContentsParser
    {
        /// <summary>
        /// Only folders whose names end in .bundle are treated as packages.
        /// </summary>
        private string m_bundleExt = ".bundle";
        private List<string> m_pcPathList = new List<string>();

        /// <summary>
        /// overloaded routine to derive the package content path generically or as specified by user
        /// </summary>
        /// <param name="specificPackageContentPath">If no path specified then locate the generic Navisworks specific bundles
        /// all user and current user specific folders.</param>
        public NavisworksPackageContentsParser(string specificPackageContentPath = null)
        {
            // With no explicit path, the all-user folder is scanned before the current-user one,
            // and that order sets the order of the returned entries.
            if (string.IsNullOrEmpty(specificPackageContentPath))
            {
                List<String> smartLoadersPath = new List<string>();
                smartLoadersPath.Add(GetDedicatedAllUserFolder());
                smartLoadersPath.Add(GetDedicatedCurrUserFolder());

                foreach (string targetPath in smartLoadersPath)
                {
                    if (Directory.Exists(targetPath))
                    {
                        DirectoryInfo targetDir = new DirectoryInfo(targetPath);
                        DirectoryInfo[] targetBundles = targetDir.GetDirectories();
                        foreach (DirectoryInfo dir in targetBundles)
                        {
                            // Only process bundles with dedication package specific.
                            if (dir.FullName.EndsWith(m_bundleExt))
                            {
                                string packageContentPath = Path.Combine(dir.FullName, "PackageContents.xml");
                                // A bundle without PackageContents.xml is skipped without any
                                // error.
                                if (File.Exists(packageContentPath))
                                {
                                    m_pcPathList.Add(packageContentPath);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // use the specific request path
                m_pcPathList.Add(specificPackageContentPath);
            }
        }
        /// <summary>
        /// Returns a list of ComponentEntry(s) (part of PackageContents.xml) that match the specified runtime requirements
        /// </summary>
        /// <param name="runtimeFilter">Specifies the list of OS, Navisworks version requirements</param>
        /// <returns>List of ComponentEntries whose children's runtime requirements match the specified
        /// filter criteria.</returns>
        public override List<ComponentEntry> FindPackageContentsMatching(RunTimeInfo runtimeFilter)
        {
            // Entries are returned in file order. Duplicates across bundles are not removed.
            List<ComponentEntry> comEntryList = new List<ComponentEntry>();
            foreach (string packageContentsPath in m_pcPathList)
            {
                componentEntryConstructor(comEntryList, packageContentsPath, runtimeFilter);
            }

            return comEntryList;        
        }

        /// <summary>
        /// Given a PackageContents file path, find the component enteries
        /// </summary>
        /// <param name="packageContentsPath">the target path of the PackageContents.XML</param>
        /// <param name="runtimeFilter">run time version to decide whether the PackageContents.XML is a dedicated one</param>
        /// <returns>found list of component entry if the packageContentsPath is currect.</returns>
        public List<ComponentEntry> FindComponentsEntry(string packageContentsPath, RunTimeInfo runtimeFilter)
        {
            List<ComponentEntry> alreadyLoadedEntry = new List<ComponentEntry>();
            string curBundlePath = Path.GetDirectoryName(packageContentsPath);
            // Only files inside a .bundle directory are parsed; any other path gives an empty
            // list.
            if (curBundlePath.EndsWith(m_bundleExt))
            {
                componentEntryConstructor(alreadyLoadedEntry, packageContentsPath, runtimeFilter);
            }

            return alreadyLoadedEntry;
        }

        /// <summary>
        /// constructor the component entry , then put the entry to the external entry list.
        /// </summary>
        /// <param name="ceList">the component entry list to store found entries</param>
        /// <param name="packageContentsPath">the target path</param>
        /// <param name="runtimeFilter">the Navisworks run time version</param>
        private void componentEntryConstructor(List<ComponentEntry> ceList, string packageContentsPath, RunTimeInfo runtimeFilter)
        {
            PackageContentsFilter pcFilter = new PackageContentsFilter(packageContentsPath, runtimeFilter);

            // The list is never null, so the isEmpty check only skips an empty loop.
            if (!pcFilter.isEmpty())
            {
                foreach (var component in pcFilter.GetComponentsList())
                {
                    foreach (var entry in component.ComponentEntryList)
                    {
                        ceList.Add(entry);
                    }
                }
            }
        }
    }
}
