// Stand-in for the host CAD program, which can't be had here: only the members that the
// start program calls, doing as little as lets its code run.
using System;
using System.Collections.Generic;
using Autodesk.Navisworks.Api.Interop;
using Autodesk.Navisworks.Gui.Roamer;

namespace Autodesk.Navisworks.Internal.ApiImplementation
{
    /// <summary>
    /// The application's settings, as the start program fills them.
    /// </summary>
    public class ApplicationConfig
    {
        public bool is_dotnet_control;
        public bool needs_idle_timer;
        public List<string> options_files;
        public string primary_lang;
        public string log_file;
        public bool mem_check;
        public bool silent_security;
        public bool begin_security_session;
        public bool dynamic_load_plugins;
    }

    /// <summary>
    /// The host's API implementation: setup and teardown calls that only log.
    /// </summary>
    public static class ApplicationImpl
    {
        public static object Gui;

        public static void InitialiseErrorHandling(ApplicationConfig config)
        {
            LcUError.LogWideString("ApplicationImpl.InitialiseErrorHandling\n");
        }

        /// <summary>
        /// Keeps the primary language for the locale-tag call.
        /// </summary>
        public static void InitialiseResources(ApplicationConfig config)
        {
            LcUResource.PrimaryLang = config.primary_lang;
        }

        public static void InitialiseApi(ApplicationConfig config)
        {
        }

        public static void DeclareExchangeComponent(string moduleName, string appType, string packageName)
        {
            LcUError.LogWideString(string.Format("Exchange component: {0} ({1}) from {2}\n", moduleName, appType, packageName));
        }

        public static void LoadPlugins()
        {
        }

        public static void BeginAutomationAction()
        {
        }

        public static void EndAutomationAction()
        {
        }

        public static void UnloadPlugins()
        {
        }

        public static void TerminateApi()
        {
        }

        public static void TerminateResources()
        {
        }

        public static void TerminateErrorHandling()
        {
            LcUError.LogWideString("ApplicationImpl.TerminateErrorHandling\n");
        }
    }
}

namespace Autodesk.Navisworks.OdViewDll
{
    /// <summary>
    /// What the start program asks of the host's resources.
    /// </summary>
    public class InitialiseResourcesConfig
    {
        public bool RegServer;
        public bool UnregServer;
        public bool COMAutomationStartup;
        public bool HiddenGui;
        public bool SuppressCERDialog;
        public bool NoReg;
        public bool PureReg;
        public bool RegPerUser;
        public bool ForceAdLMLicensing;
        public bool ForceBIM360Licensing;
        public bool EarlyExit;
    }

    /// <summary>
    /// The host's native setup and teardown.
    /// </summary>
    public static class InitDll
    {
        public static void InitialiseErrorHandling(string dumpFile, bool comAutomationStartup)
        {
        }

        /// <summary>
        /// The host licenses itself here. There is no licence server, so no licence is granted
        /// and the program exits early.
        /// </summary>
        public static void InitialiseResources(InitialiseResourcesConfig config)
        {
            HiddenState.StartHidden = config.HiddenGui;
            LcUError.LogWideString(string.Format("InitDll.InitialiseResources - no licence was granted (forced licensing: {0}, {1})\n",
                config.ForceAdLMLicensing, config.ForceBIM360Licensing));
            config.EarlyExit = true;
        }

        public static void InitialiseApp(string dumpOptionsFile, bool noGui)
        {
        }

        public static int TerminateApp()
        {
            return 0;
        }

        public static void TerminateResources()
        {
        }

        public static void TerminateErrorHandling()
        {
        }
    }

    /// <summary>
    /// A file to add to the crash dump; only logged.
    /// </summary>
    public static class Bridge
    {
        public static void AddExtraFileForDump(string path)
        {
            LcUError.LogWideString("Bridge.AddExtraFileForDump " + path + "\n");
        }
    }

    /// <summary>
    /// The running release: this assembly's own version.
    /// </summary>
    public class VersionAccessor
    {
        public static VersionAccessor Version { get; } = new VersionAccessor();

        private readonly Version m_version = typeof(VersionAccessor).Assembly.GetName().Version;

        public int RuntimeMajor { get { return m_version.Major; } }
        public int RuntimeMinor { get { return m_version.Minor; } }
        public int Build { get { return m_version.Build; } }
    }
}
