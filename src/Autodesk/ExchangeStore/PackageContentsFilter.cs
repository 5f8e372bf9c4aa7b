/*
 * Reads one PackageContents XML file and keeps only the Components blocks whose
 * RuntimeRequirements match a given runtime. The constructor stores the path and the filter and
 * runs Parse straight away, so GetComponentsList and isEmpty already hold their final values once
 * construction returns. Parse takes the root Name attribute as the package name, then passes each
 * Components child to parseComponents. That method reads the first RuntimeRequirements child,
 * checks platform, OS and series range, and collects the ComponentEntry children, resolving each
 * module path against the XML file's folder. Any exception during loading or parsing is swallowed,
 * and whatever blocks were added before it are kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using System.Xml;

namespace Autodesk.ExchangeStore
{
    internal class PackageContentsFilter
    {
        /// <summary>
        /// Input - Initialized in constructor
        /// </summary>
        RunTimeInfo m_runtimFilter;
        /// <summary>
        /// Input - Initialized in constructor
        /// </summary>
        private string m_filePath;
        /// <summary>
        /// Output, will be updated during parsing
        /// </summary>
        private List<Components> m_componentsList;
        /// <summary>
        /// This stays empty when the root has no Name attribute. Parse reads it before visiting any
        /// Components child, so every entry built from this file carries the same value.
        /// </summary>
        private string m_packageName = "";

        /// <summary>
        /// Output, will be updated during parsing. If the top-level RuntimeRequirements
        /// are not the same for all the children then we return null and it is the responsibility
        /// of the caller to deal with it.
        /// </summary>
        private RunTimeInfo m_topLevelRunTime;  // Set if every child has the same RuntimeRequirements

        internal PackageContentsFilter(string filePath, RunTimeInfo runtimeFilter)
        {
            m_componentsList = new List<Components>();
            m_topLevelRunTime = null;
            m_runtimFilter = runtimeFilter;
            m_filePath = filePath;

            // Parsing runs inside the constructor, so a file that cannot be read or parsed gives
            // an empty filter rather than an exception.
            Parse();
        }

        internal List<Components> GetComponentsList()
        {
            return m_componentsList;
        }

        internal RunTimeInfo GetTopLevelRuntimRequirements()
        {
            return m_topLevelRunTime;
        }

        /// <summary>
        /// This is true when no Components block matched, which includes the case where the file
        /// failed to load.
        /// </summary>
        internal bool isEmpty()
        {
            return m_componentsList.Count == 0;
        }

        internal void Parse()
        {
            // The reader is declared outside the try block so that the finally block can close it
            // even when loading throws.
            TextReader tr = null;
            try
            {
                tr = new StreamReader(m_filePath);
                // The document is loaded through XDocument and then copied into an XmlDocument
                // through its reader. All later parsing uses the XmlDocument node and attribute
                // API.
                XDocument xDocument = XDocument.Load(tr, LoadOptions.None);

                XmlDocument doc = new XmlDocument();
                doc.Load(xDocument.CreateReader());
                XmlElement root = doc.DocumentElement;

                // Only the root's Name attribute is read here; it becomes the PackageName of every
                // entry built from this file.
                foreach (XmlAttribute attr in root.Attributes)
                {
                    if (attr.Name.Equals("Name"))
                    {
                        m_packageName = attr.Value;
                    }
                }

                foreach (XmlNode node in root.ChildNodes)
                {
                    // Comment nodes are skipped here, and any other node that is not named
                    // Components is ignored by the check below.
                    if (XmlNodeType.Comment != node.NodeType)
                    {
                        if (node.Name.Equals("Components") )
                        {
                            Components component = parseComponents(node);
                            // A block that fails the runtime check comes back as null and is
                            // dropped, so m_componentsList only ever holds matching blocks.
                            if (component != null) {
                                m_componentsList.Add(component);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                // The reader is null only when the StreamReader constructor itself threw, for
                // example on a missing file.
                if (null != tr)
                {
                    tr.Close();
                }
            }
        }  // End of method Parse()

        /// <summary>
        /// Returns null when the block has no usable RuntimeRequirements or does not match the
        /// filter. Otherwise it returns the block's info together with its valid entries, and that
        /// list may be empty.
        /// </summary>
        private Components parseComponents(XmlNode componentsNode)
        {
            RunTimeInfo info = null;
            List<ComponentEntry> componentEntryList = new List<ComponentEntry>();

            foreach (XmlNode node in componentsNode.ChildNodes)
            {
                // Only the first RuntimeRequirements child counts. A later one is ignored even
                // when the first lacks OS or Platform and so parses to null.
                if (node.Name.Equals("RuntimeRequirements"))
                {
                    info = parseRuntimeRequirements(node);
                    break;
                }
            }

            // Check to see if we should make a configuration entry from the bundle
            // Blocks with no valid requirements, or no match on platform, OS or series range, are
            // dropped whole. The filter's SeriesMin holds the running version.
            if (info != null && info.containsPlatform(m_runtimFilter.Platform) && info.containsOS(m_runtimFilter.OS) && VersionInfo.CheckInRange(m_runtimFilter.SeriesMin, info.SeriesMin, info.SeriesMax))
            {
                // Entries are gathered in a second pass, after the requirements have passed, so a
                // ComponentEntry may appear before or after RuntimeRequirements in the XML.
                foreach (XmlNode node in componentsNode.ChildNodes)
                {
                    if (node.Name.Equals("ComponentEntry"))
                    {
                        ComponentEntry entry = parseComponentEntry(node);
                        if (entry != null)
                        {
                            componentEntryList.Add(entry);
                        }
                    }
                }

                return new Components(info, componentEntryList);
            }

            return null;
        }

        /// <summary>
        /// Builds an entry only when both ModuleName and AppType are present; otherwise it returns
        /// null, which the caller skips. When an attribute repeats, the first value is kept.
        /// </summary>
        private ComponentEntry parseComponentEntry(XmlNode node)
        {
            string moduleName = null;
            string appType = null;
            foreach (XmlAttribute attr in node.Attributes)
            {
                if (attr.Name.Equals("ModuleName"))
                    {
                        if (moduleName == null)
                        {
                            // ModuleName is resolved against the folder that holds the XML file
                            // and then made absolute. For example,
                            // C:\P\x.bundle\PackageContents.xml with ModuleName ./Contents/a.dll
                            // gives C:\P\x.bundle\Contents\a.dll.
                            string modPath = Path.Combine(Path.GetDirectoryName(m_filePath),attr.Value);
                            moduleName = Path.GetFullPath(modPath);
                        }
                    }
                    else if (attr.Name.Equals("AppType"))
                    {
                        if (appType == null)
                        {
                            appType = attr.Value;
                        }
                    }
            }

            if (moduleName != null && appType != null)
            {
                return new ComponentEntry(moduleName, appType, m_packageName);
            }

            return null;
        }

        /// <summary>
        /// OS and Platform are required. SeriesMin and SeriesMax may stay null, and CheckInRange
        /// treats a null or empty bound as no limit on that side.
        /// </summary>
        private RunTimeInfo parseRuntimeRequirements(XmlNode node)
        {
            string os = null;
            string platform = null;
            string seriesMin = null;
            string seriesMax = null;

            foreach (XmlAttribute attr in node.Attributes)
            {
                if (attr.Name.Equals("OS"))
                {
                    if (os == null)
                    {
                        os = attr.Value;
                    }
                }
                else if (attr.Name.Equals("Platform"))
                {
                    if (platform == null)
                    {
                        platform = attr.Value;
                    }
                }
                else if (attr.Name.Equals("SeriesMin"))
                {
                    if (seriesMin == null)
                    {
                        seriesMin = attr.Value;
                    }
                }
                else if (attr.Name.Equals("SeriesMax"))
                {
                    // Take the first one
                    if (seriesMax == null)
                    {
                        seriesMax = attr.Value;
                    }
                }
            }
            if (os != null && platform != null)
            {
                return new RunTimeInfo(platform, os, seriesMin, seriesMax);
            }

            return null;
        }
    }
}
