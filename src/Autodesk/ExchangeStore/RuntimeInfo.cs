using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.ExchangeStore
{
    /// <summary>
    /// Store the application requirement which contains os, platform, and application series 
    /// minimal or maximal requirment
    /// </summary>
    public class RunTimeInfo
    {
        private string m_platform;
        private string m_os;

        /// <summary>
        /// minimal application series can use this smart loader component.
        /// </summary>
        private string m_seriesMin;

        /// <summary>
        /// maximal application series can use this smart loader component.
        /// </summary>
        private string m_seriesMax;

        /// <summary>
        /// The argument order is platform first, then OS.
        /// </summary>
        public RunTimeInfo (string platform, string os, string seriesMin, string seriesMax)
        {
            m_platform = platform;
            m_os = os;
            m_seriesMin = seriesMin;
            m_seriesMax = seriesMax;
        }

        public string Platform
        {
            get { return m_platform; }
        }

        public string OS
        {
            get { return m_os; }
        }

        public string SeriesMin
        {
            get { return m_seriesMin; }
        }

        public string SeriesMax
        {
            get { return m_seriesMax; }
        }

        /// <summary>
        /// The OS and platform fields hold lists separated by '|', for example "Win32|Win64"; a
        /// match needs an exact, case-sensitive token.
        /// </summary>
        internal bool containsOS(string os)
        {  
            return split(m_os).Contains(os);
        }

        internal bool containsPlatform(string platform)
        {
            return split(m_platform).Contains(platform);
        }

        private List<string> split(string text)
        {
            char[] delimiter = new Char[] { '|' };
            // Empty tokens are dropped, so "Win64||" behaves like "Win64".
            string[] result = text.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
            return new List<string>(result);
        }
    }
}
