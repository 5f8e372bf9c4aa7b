/*
 * Pairs the runtime requirements read from one Components block with the component entries taken
 * from that same block. PackageContentsFilter builds one instance for each block that matches, and
 * the parser then reads the entry list back out.
 */
using System.Collections.Generic;

namespace Autodesk.ExchangeStore
{
    internal class Components
    {
        RunTimeInfo m_info;
        List<ComponentEntry> m_entryList;

        internal Components(RunTimeInfo info, List<ComponentEntry> entryList)
        {
            m_info = info;
            m_entryList = entryList;
        }

        internal RunTimeInfo RuntimeRequirement
        {
            get { return m_info; }
        }

        internal List<ComponentEntry> ComponentEntryList
        {
            get { return m_entryList; }
        }
    }
}
