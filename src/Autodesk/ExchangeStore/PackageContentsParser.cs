using System;
using System.Collections.Generic;
using System.IO;

namespace Autodesk.ExchangeStore
{
    using Assert = System.Diagnostics.Debug;
    using Version = System.Version;

    /// <summary>
    /// An abstract base class for building platform specific package contents parsers.
    /// </summary>
    public abstract class PackageContentsParser
    {
        /// <summary>
        /// Abstract method where derived classes are expected to implement their specific filter mechanisms
        /// </summary>
        /// <param name="runtimeFilter">RuntimeRequirements Infomation for the current runtime</param>
        /// <returns>List of Entryies that are selected</returns>
        public abstract List<ComponentEntry> FindPackageContentsMatching(RunTimeInfo runtimeFilter);

        /// <summary>
        /// routine to locate the Current User path for the application to load dedicated package contents. 
        /// </summary>
        /// <returns>file directory path under the Application Data</returns>
        public static string GetDedicatedCurrUserFolder()
        {
            // Gives %AppData%\Autodesk\ApplicationPlugins.
            return getFolder(Environment.SpecialFolder.ApplicationData, @"Autodesk\ApplicationPlugins");
        }

        /// <summary>
        /// routine to locate the All User path for the application to load dedicated package contents.
        /// </summary>
        /// <returns>file directory path under the Common Application Data</returns>
        public static string GetDedicatedAllUserFolder()
        {
            // Gives %ProgramData%\Autodesk\ApplicationPlugins, the location shared by all users.
            return getFolder(Environment.SpecialFolder.CommonApplicationData, @"Autodesk\ApplicationPlugins");
        }

        /// <summary>
        /// routine to locate the Current User parent folder for the application to load dedicated package contents. 
        /// </summary>
        /// <returns>file directory path under the Application Data</returns>
        public static string GetDedicatedCurrUserParentFolder()
        {
            return getFolder(Environment.SpecialFolder.ApplicationData, "Autodesk");
        }

        /// <summary>
        /// routine to locate the All User parent folder for the application to load dedicated package contents.
        /// </summary>
        /// <returns>file directory path under the Common Application Data</returns>
        public static string GetDedicatedAllUserParentFolder()
        {
            return getFolder(Environment.SpecialFolder.CommonApplicationData, "Autodesk");
        }

        /// <summary>
        /// Private routine to locate the Roaming/Common Appllication folder under system defined locations
        /// </summary>
        /// <param name="root">Enivornment defined Roaming/Common Application</param>
        /// <param name="subFolder">The specific path at the root</param>
        /// <returns></returns>
        private static string getFolder(Environment.SpecialFolder root, string subFolder)
        {
            return Path.Combine(Environment.GetFolderPath(root), subFolder);
        }
    }
}
