/*
 * Tests the package-contents parser by writing small PackageContents.xml files under a fresh
 * temporary folder and checking which component entries it returns for a fixed runtime filter.
 * Block builds one Components element holding a requirements element and one Net entry, Write
 * wraps blocks in an ApplicationPackage named Pkg inside a named folder, and Match writes them to
 * a.bundle and returns the matched module file names. Each test instance gets its own random root,
 * removed again in Dispose.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.ExchangeStore;
using Xunit;

namespace Tests
{
    public class PackageContentsParserTests : IDisposable
    {
        private readonly string m_root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        /// <summary>
        /// The filter used unless a test gives its own: platform AppA, OS Win64, and Nw16.9.2050 as
        /// both series values.
        /// </summary>
        private static readonly RunTimeInfo Running = new RunTimeInfo("AppA", "Win64", "Nw16.9.2050", "Nw16.9.2050");

        public void Dispose()
        {
            // Recursive because tests create nested bundle folders; every test creates something
            // under m_root, so the folder exists here.
            Directory.Delete(m_root, true);
        }

        private static string Block(string requirements, string module)
        {
            return "<Components><RuntimeRequirements " + requirements + " />"
                + "<ComponentEntry AppType=\"Net\" ModuleName=\"" + module + "\" /></Components>";
        }

        private static string Block(string platform, string os, string seriesMin, string seriesMax, string module)
        {
            return Block("Platform=\"" + platform + "\" OS=\"" + os + "\" SeriesMin=\"" + seriesMin + "\" SeriesMax=\"" + seriesMax + "\"", module);
        }

        private string Write(string folder, string blocks)
        {
            string dir = Path.Combine(m_root, folder);
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, "PackageContents.xml");
            File.WriteAllText(path, "<?xml version=\"1.0\"?><ApplicationPackage Name=\"Pkg\">" + blocks + "</ApplicationPackage>");
            return path;
        }

        private static string[] Modules(System.Collections.Generic.List<ComponentEntry> entries)
        {
            return entries.Select(e => Path.GetFileName(e.ModuleName)).ToArray();
        }

        private string[] Match(string blocks, RunTimeInfo filter = null)
        {
            return Modules(new NavisworksPackageContentsParser(Write("a.bundle", blocks)).FindPackageContentsMatching(filter ?? Running));
        }

        [Fact]
        public void GivenFile_KeepsMatchingBlocksInFileOrder()
        {
            // Expected outcome: first.dll is kept (AppA is one of the platform tokens and Nw16 to
            // Nw16 covers Nw16.9.2050); platform.dll, os.dll and series.dll are dropped for
            // platform, OS and a minimum of Nw17; in the last block only sub/second.dll survives,
            // because its siblings lack ModuleName or AppType.
            string path = Write("a.bundle",
                Block("AppA|AppB", "Win64", "Nw16", "Nw16", "first.dll")
                + Block("AppB", "Win64", "", "", "platform.dll")
                + Block("AppA", "Win32", "", "", "os.dll")
                + Block("AppA", "Win64", "Nw17", "", "series.dll")
                + "<Components><RuntimeRequirements Platform=\"AppA\" OS=\"Win64\" />"
                + "<ComponentEntry AppType=\"Net\" ModuleName=\"sub/second.dll\" />"
                + "<ComponentEntry AppType=\"Net\" /><ComponentEntry ModuleName=\"noapptype.dll\" /></Components>");

            var entries = new NavisworksPackageContentsParser(path).FindPackageContentsMatching(Running);

            Assert.Equal(new[] { "first.dll", "second.dll" }, Modules(entries));
            Assert.Equal(Path.Combine(m_root, "a.bundle", "sub", "second.dll"), entries[1].ModuleName);
            Assert.All(entries, e => Assert.Equal("Pkg", e.PackageName));
            Assert.All(entries, e => Assert.Equal("Net", e.AppType));
        }

        [Fact]
        public void NoPath_ScansCurrentUserBundlesOnly()
        {
            // With no path the parser is expected to scan Autodesk/ApplicationPlugins under
            // XDG_CONFIG_HOME, so the variable points at m_root and is restored afterwards. Only
            // b.bundle counts: c.folder lacks the .bundle suffix and empty.bundle holds no
            // PackageContents.xml.
            string old = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", m_root);
            try
            {
                string plugins = Path.Combine("Autodesk", "ApplicationPlugins");
                Write(Path.Combine(plugins, "b.bundle"), Block("AppA", "Win64", "", "", "b.dll"));
                Write(Path.Combine(plugins, "c.folder"), Block("AppA", "Win64", "", "", "c.dll"));
                Directory.CreateDirectory(Path.Combine(m_root, plugins, "empty.bundle"));

                Assert.Equal(new[] { "b.dll" }, Modules(new NavisworksPackageContentsParser().FindPackageContentsMatching(Running)));
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", old);
            }
        }

        [Fact]
        public void FindComponentsEntry_ReadsOnlyFilesInsideBundles()
        {
            string block = Block("AppA", "Win64", "", "", "x.dll");
            var parser = new NavisworksPackageContentsParser();

            // The same block is read from x.bundle but ignored in x.folder, so the folder suffix
            // decides.
            Assert.Equal(new[] { "x.dll" }, Modules(parser.FindComponentsEntry(Write("x.bundle", block), Running)));
            Assert.Empty(parser.FindComponentsEntry(Write("x.folder", block), Running));
        }

        /// <summary>
        /// Empty bounds leave that side open; a maximum of Nw16 covers Nw16.9.2050 but Nw16.8 does
        /// not; a different prefix, a non-numeric part, or a running series without the Nw prefix
        /// drops the block.
        /// </summary>
        [Theory]
        [InlineData("Nw16.9.2050", "", "", true)]
        [InlineData("Nw16.9.2050", "Nw16.9.2050", "Nw16.9.2050", true)]
        [InlineData("Nw16.9.2050", "Nw16.9.2051", "", false)]
        [InlineData("Nw16.9.2050", "", "Nw16", true)]
        [InlineData("Nw16.9.2050", "", "Nw16.8", false)]
        [InlineData("Nw16.9.2050", "Nx16", "", false)]
        [InlineData("Nw16.9.2050", "", "Nw16.x", false)]
        [InlineData("16.9.2050", "", "", false)]
        public void SeriesRange(string running, string seriesMin, string seriesMax, bool kept)
        {
            var filter = new RunTimeInfo("AppA", "Win64", running, running);

            Assert.Equal(kept, Match(Block("AppA", "Win64", seriesMin, seriesMax, "m.dll"), filter).Length == 1);
        }

        /// <summary>
        /// Platform tokens are split on the bar with empty ones ignored, and match whole and
        /// case-sensitively, so appa and AppAX|App both fail.
        /// </summary>
        [Theory]
        [InlineData("||AppA||", true)]
        [InlineData("appa", false)]
        [InlineData("AppAX|App", false)]
        public void PlatformTokens(string platform, bool kept)
        {
            Assert.Equal(kept, Match(Block(platform, "Win64", "", "", "m.dll")).Length == 1);
        }

        [Fact]
        public void BlockWithoutOsOrPlatform_IsDropped()
        {
            // Each block has only one of Platform and OS, and both blocks are expected to be
            // dropped.
            Assert.Empty(Match(Block("Platform=\"AppA\"", "a.dll") + Block("OS=\"Win64\"", "b.dll")));
        }

        [Fact]
        public void MissingOrBadFile_GivesEmptyList()
        {
            string bad = Path.Combine(m_root, "bad.bundle", "PackageContents.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(bad));
            File.WriteAllText(bad, "not xml <");

            // Unreadable XML and a missing file both give an empty list rather than an exception.
            Assert.Empty(new NavisworksPackageContentsParser(bad).FindPackageContentsMatching(Running));
            Assert.Empty(new NavisworksPackageContentsParser(Path.Combine(m_root, "none.xml")).FindPackageContentsMatching(Running));
        }
    }
}
