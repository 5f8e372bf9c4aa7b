/*
 * Turns version strings of the form Nw<major>[.<minor>[.<build>]] into a single 64-bit number, so
 * that versions compare with plain integer comparison. It then checks whether a current version
 * lies within an optional minimum and maximum. A stored value of zero marks a string that could
 * not be parsed.
 */
using System;
using System.Runtime;

namespace Autodesk.ExchangeStore
{
    internal class VersionInfo
    {
        private ulong m_value;

        /// <summary>
        /// Fails when the current version cannot be parsed, or when a bound is given but cannot be
        /// parsed. With both bounds null or empty, any valid current version passes.
        /// </summary>
        public static bool CheckInRange(string currentVersion, string seriesMin, string seriesMax)
        {
            VersionInfo info = new VersionInfo(currentVersion);
            if (!info.IsValid)
            {
                return false;
            }

            if (!string.IsNullOrEmpty(seriesMin))
            {
                VersionInfo min = new VersionInfo(seriesMin);
                if (!min.IsValid)
                {
                    return false;
                }

                if (info.Value < min.Value)
                {
                    return false;
                }
            }

            if (!string.IsNullOrEmpty(seriesMax))
            {
                // The maximum is parsed with its missing parts set to their largest values, so a
                // maximum of Nw16 admits every Nw16.x.y.
                VersionInfo max = new VersionInfo(seriesMax, true);
                if (!max.IsValid)
                {
                    return false;
                }

                if (info.Value > max.Value)
                {
                    return false;
                }
            }

            return true;
        }

        public VersionInfo(string version, bool seriesMax = false)
        {
            if (string.IsNullOrEmpty(version))
                return;

            // Remove whitespace at beginning and end
            version = version.Trim();
            if (string.IsNullOrEmpty(version))
                return;

            if (version.Length < 2)
                return;

            // The prefix check is case-sensitive, so nw16 is rejected.
            if ('N' != version[0] || 'w' != version[1])
                return;

            // Form is Nw16.9.2050
            version = version.Substring(2);
            if (string.IsNullOrEmpty(version))
                return;

            string[] values = version.Split('.');  // 16, 9, 2050
            if (values.Length < 1 || values.Length > 3)
                return;

            ulong first = 0;
            // For a maximum, a missing minor part defaults to 65535 and a missing build part to
            // 4294967295. For a minimum or a current version, both default to zero.
            ulong second = (ulong) (seriesMax ? ushort.MaxValue : 0);
            ulong third = seriesMax ? uint.MaxValue : 0;
            try
            {
                if (values.Length > 0)
                {
                    first = ulong.Parse(values[0]);
                }
                
                if (values.Length > 1)
                {
                    second = ulong.Parse(values[1]);
                }

                if (values.Length > 2)
                {
                    third = ulong.Parse(values[2]);
                }
            }
            catch (ArgumentNullException)
            {
                return;
            }
            catch (FormatException)
            {
                return;
            }
            catch (OverflowException)
            {
                return;
            }

            // Major goes in the top 16 bits, minor in the next 16 and build in the low 32. For
            // example, Nw16.9.2050 becomes (16<<48)+(9<<32)+2050.
            m_value = (first << 48) + (second << 32) + third;
        }

        public ulong Value
        {
            get { return m_value; }
        }

        public bool IsValid
        {
            // Zero also serves as the marker for an unparsed string, so a string such as Nw0 is
            // reported as invalid.
            get { return m_value != 0; }
        }
    }

}
