namespace Autodesk.ExchangeStore
{
    /// <summary>
    /// Represents the ComponentEntry XML element belonging to a Navisworks PackageName element.
    /// An the component entry must contain all the information to load and know about the contents 
    /// of the bundle if it is supposed to be implemented.
    /// </summary>
    public class ComponentEntry
    {
        /// <summary>
        /// The module name is an absolute path once parsed, and the package name comes from the
        /// root Name attribute.
        /// </summary>
        private string m_moduleName;
        private string m_appType;
        private string m_packageName;

        ///<summary>
        /// Main constructor to define the entry in the "component entry list"
        ///</summary>
        ///<param name="moduleName">File name of the module to locate and load</param>
        ///<param name="appType">Defines the target application type to know how to load the module name</param>
        internal ComponentEntry(string moduleName, string appType, string packageName)
        {
            m_moduleName = moduleName;
            m_appType = appType;
            m_packageName = packageName;
        }
        
        ///<summary>
        ///The specified module name for this entry
        ///</summary>
        public string ModuleName
        {
            get { return m_moduleName; }
        }
        
        ///<summary>
        ///The specified application type for this entry
        ///</summary>
        public string AppType
        {
            get { return m_appType; }
        }

        public string PackageName
        {
            get { return m_packageName; }
        }
    }
}
