/*
 * Entry point of the desktop application. It parses the command line, sets up error handling and
 * resources in two layers, then either runs the command-line actions without a window or starts
 * the WinForms GUI, and finally tears everything down. Before the API is initialised, it scans the
 * installed bundles for components that match the current session mode and version, and declares
 * each one. The exit code comes from the automation action result, a dispatch error or the
 * termination call. When configured to catch them, unhandled WinForms thread exceptions are
 * written to a temp file, attached to the crash dump, and then the process aborts.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Forms;

using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.ApplicationParts;
using Autodesk.Navisworks.Api.Controls;
using Autodesk.Navisworks.Gui;
using Autodesk.Navisworks.Gui.Common;
using Autodesk.Navisworks.Gui.Roamer;
using Autodesk.Navisworks.Internal.ApiImplementation;
using Autodesk.Navisworks.Api.Interop;
using Autodesk.Navisworks.OdViewDll;

using Autodesk.ExchangeStore;
using Application = System.Windows.Forms.Application;

namespace NetRoamer // Roamer
{
  [SuppressMessage("Microsoft.Portability", "CA1901:PInvokeDeclarationsShouldBePortable", MessageId = "return", Justification = "Interop")]
  static class Program
  {
    /// <summary>
    /// STAThread is required for the WinForms and WPF user interface that is started later from
    /// this thread.
    /// </summary>
    [STAThread]
    static int Main(string[] args)
    {
      return MainImpl(args);
    }

    static void DeclareExchangeComponents()
    {
      // Only the session files NAVMAN and NAVSIM trigger bundle scanning. Any other value leaves
      // sessionMode empty, and no component is declared.
      string sessionMode = "";
      string sessionFile = LcUSession.GetWideString("sessionfile");
      if (sessionFile == "NAVMAN")
      {
          sessionMode = "NAVMAN";
      }
      else if (sessionFile == "NAVSIM")
      {
          sessionMode = "NAVSIM";
      }
      
      if (!string.IsNullOrEmpty(sessionMode))
      {
          var validOS = @"Win64";
          var val = VersionAccessor.Version;
          // For example, runtime major 16, minor 9 and build 2050 give Nw16.9.2050. The same
          // string is passed as both the minimum and the maximum of the filter.
          var validSeries = string.Format("Nw{0}.{1}.{2}", val.RuntimeMajor, val.RuntimeMinor, val.Build);
          // The first two arguments are platform and OS, so sessionMode fills the Platform slot
          // and Win64 the OS slot that bundles match against.
          var runtimeInfo = new RunTimeInfo(sessionMode, validOS, validSeries, validSeries);
          // No path is given, so the parser scans the all-user and current-user ApplicationPlugins
          // folders for directories ending in .bundle that contain a PackageContents.xml.
          NavisworksPackageContentsParser pcw = new NavisworksPackageContentsParser();
          var result = pcw.FindPackageContentsMatching(runtimeInfo);
          foreach (ComponentEntry entry in result)
          {
              // Each matching entry is declared here. MainImpl calls this method before
              // InitialiseApi and before plugins are loaded.
              ApplicationImpl.DeclareExchangeComponent(entry.ModuleName, entry.AppType, entry.PackageName);
          }
      }
    }
    
    static int MainImpl(string[] args)
    {
      // This stays 0 unless an automation action or the termination call supplies a code, or
      // dispatch fails and sets it to 1.
      int result = 0;

      LcUError.RequireEnvironmentErrorMessageBoxes(true);
      
      CommandLineParser parser = new CommandLineParser();
      CommandLineConfig options_store = new CommandLineConfig();
      List<CommandLineAction> actions = new List<CommandLineAction>();

      // Parsing happens first, but a failure is only acted on after error handling and resources
      // are set up, so that the parse error can be reported through them.
      bool parse_success = parser.Parse(args, options_store, actions);

      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);

      ApplicationConfig config = new ApplicationConfig();
      config.is_dotnet_control = false;
      config.needs_idle_timer = false;
      config.options_files = options_store.OptionsFiles;
      config.primary_lang = options_store.PrimaryLang;
      config.log_file = options_store.LogFile;
      config.mem_check = options_store.MemCheck;
      config.silent_security = false;
      config.begin_security_session = false;
      config.dynamic_load_plugins = true;

      // These three calls run whether or not the command line parsed. They are matched by the
      // three terminate calls at the end of this method.
      ApplicationImpl.InitialiseErrorHandling(config);
      InitDll.InitialiseErrorHandling(options_store.DumpFile, options_store.COMAutomationStartup);
      ApplicationImpl.InitialiseResources(config);

      if (parse_success == true)
      {
        SetUICulture();

        // Setup initial comms with OdlaApp
        InitialiseResourcesConfig resources_config = new InitialiseResourcesConfig();
        resources_config.RegServer = options_store.RegServer;
        resources_config.UnregServer = options_store.UnregServer;
        resources_config.COMAutomationStartup = options_store.COMAutomationStartup;
        resources_config.HiddenGui = options_store.GuiState == CommandLineConfig.Gui.Hidden || options_store.GuiState == CommandLineConfig.Gui.NoGui;      // lcodp requires a call to lcproda
        resources_config.SuppressCERDialog = resources_config.HiddenGui || !String.IsNullOrEmpty(options_store.DumpFile);    // disable the CER to avoid costly exceptions
        resources_config.NoReg = options_store.NoReg;
        resources_config.PureReg = options_store.PureReg;
        resources_config.RegPerUser = options_store.RegPerUser;
        resources_config.ForceAdLMLicensing = options_store.ForceAdLMLicensing;
        resources_config.ForceBIM360Licensing = options_store.ForceBIM360Licensing;

        InitDll.InitialiseResources(resources_config);

        // EarlyExit skips the whole application run, but execution still reaches
        // InitDll.TerminateResources below.
        if (resources_config.EarlyExit == false)
        {
          // Exchange components are declared before the API is initialised and before plugins are
          // loaded.
          DeclareExchangeComponents();
          // Construct application implementation
          ApplicationImpl.InitialiseApi(config);

          // NoGui runs the actions without a window. Hidden still takes the GUI path, with
          // HiddenGui set for resources.
          bool state_no_gui = options_store.GuiState == CommandLineConfig.Gui.NoGui;
          InitDll.InitialiseApp(options_store.DumpOptionsFile, state_no_gui);
          if (state_no_gui == false)
          {
            // Only the GUI path changes the WinForms unhandled-exception mode, and it does so
            // before any window is created.
            SetWinFormsExceptionMode();
          }

            ApplicationImpl.LoadPlugins();

          LcUError.LogWideString("Program.Main - Before create main document\n");
          // Reading DocumentControl creates the main document. It is disposed only after the
          // actions or the GUI have finished.
          DocumentControl doc_control = NWDocument.DocumentControl;
          LcUError.LogWideString("Program.Main - After create main document\n");

          CommandLineActionDispatcher.Configure(options_store);

          if (state_no_gui == true)
          {
            LcUError.LogWideString("Program.Main - Before dispatch NoGui actions\n");
            ApplicationImpl.BeginAutomationAction();
            // The actions run between BeginAutomationAction and EndAutomationAction, and the out
            // result may be null.
            CommandLineActionDispatcher.Status dispatch_status = CommandLineActionDispatcher.DispatchAllActions(options_store, actions, out AutomationActionResult action_result);
            ApplicationImpl.EndAutomationAction();
            // A non-null action result supplies the exit code. A dispatch error then reports that
            // result and overrides the code with 1.
            if (action_result != null)
              result = action_result.return_code;
            if (dispatch_status == CommandLineActionDispatcher.Status.Error)
            {
              CommandLineActionDispatcher.ReportResult(action_result, false);
              result = 1;
            }

            LcUError.LogWideString("Program.Main - After dispatch NoGui actions\n");
          }
          else
          {
            // Hacks to get actions to the GUI in a time and space efficient way

            // Hack: Stash options & actions in the MainWindow
            MainWindow.command_line_config = options_store;
            MainWindow.command_line_actions = actions;

            // Blocks until the main window's message loop ends.
            RunGui();
          }
          LcUError.LogWideString("Program.Main - Before dispose main document\n");
          doc_control.Dispose();
          LcUError.LogWideString("Program.Main - After dispose main document\n");

            ApplicationImpl.UnloadPlugins();

          // The termination code replaces the result only when it is still 0. For example, action
          // code 0 with termination code 3 exits with 3, while action code 2 keeps 2.
          int dispatch_return_code = InitDll.TerminateApp();
          if (result == 0)   // DEF 6857661 Fixed bad return code
            result = dispatch_return_code;

          ApplicationImpl.TerminateApi();
        }

        // Runs even when EarlyExit skipped the application, and pairs with
        // InitDll.InitialiseResources above.
        InitDll.TerminateResources();
      }
      else
      {
        // With an invalid command line, InitDll resources are never set up, so only the parse
        // error is reported before the shared cleanup below.
        CommandLineActionDispatcher.ReportParseError(parser);
      }

      ApplicationImpl.TerminateResources();
      InitDll.TerminateErrorHandling();
      ApplicationImpl.TerminateErrorHandling();

      return result;
    }

    /// <summary>
    /// Sets up message boxes and the path-switch handlers, then runs the startup object that owns
    /// the message loop. After the window closes it saves the global options and terminates the two
    /// handlers in the reverse of their setup order.
    /// </summary>
    static void RunGui()
    {
      LcUError.LogWideString("Program.RunGui - Entry\n");

      NWMessageBox.Initialise();

      // Declare to OdlaApp and set up stack to handle path switches
      LcRmAutoCAM.Initialise();
      LcRmTrackBackSender.Initialise();

      RoamerStartup startup = new RoamerStartup();
      RoamerStartup.CallStartup(startup);

      // Global options are saved once the startup call returns, that is, after the GUI session has
      // ended.
      LcOpRegistry.SaveGlobalOptions();

      // Pop stack that handles path switches
      LcRmTrackBackSender.Terminate();
      LcRmAutoCAM.Terminate();

      LcUError.LogWideString("Program.RunGui - Exit\n");
    }

    static void SetWinFormsExceptionMode()
    {
      // The option general.logging.winforms_throw chooses whether UI-thread exceptions propagate
      // or are caught. Caught exceptions go to NWThreadException, which logs them and aborts the
      // process.
      if (LcUOption.GetBoolean("general.logging.winforms_throw") == true)
      {
        Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
        LcUError.LogWideString("System.Windows.Forms.Application.SetUnhandledExceptionMode = Throw\n");
      }
      else
      {
        Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
        Application.ThreadException += new ThreadExceptionEventHandler(NWThreadException);

        LcUError.LogWideString("System.Windows.Forms.Application.SetUnhandledExceptionMode = Catch\n");
      }
    }

    static void SetUICulture()
    {
      string primary_language;
      // The UI culture changes only when a locale tag is found; otherwise the thread keeps its
      // current UI culture.
      if (LcUResource.DetermineNavisworksLocaleTag(@"lcodapi.name", out primary_language))
      {
        CultureInfo culture = new CultureInfo(primary_language);
        Thread.CurrentThread.CurrentUICulture = culture;
      }

      // APPFW-7954 Force WPF views to be localized correctly
      FrameworkElement.LanguageProperty.OverrideMetadata(
          typeof(FrameworkElement),
          new FrameworkPropertyMetadata(System.Windows.Markup.XmlLanguage.GetLanguage(
            System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag)));
    }

    /// <summary>
    /// Writes the full exception text to a fixed file in the temp folder and registers that file to
    /// be added to the crash dump.
    /// </summary>
    private static void LogException(Exception ex)
    {
      // Write the stack trace to a file
      string stackPath = Path.Combine(Path.GetTempPath(),
       "NavisWorksCLRErrorStack.txt");

      // The file is overwritten on each call, so only the latest exception is kept.
      TextWriter ErrorStack = new StreamWriter(stackPath, false);
      ErrorStack.WriteLine(ex.ToString());
      ErrorStack.Close();

      // Add the stack trace into the zip file 
      // (back in lcodpclash.cpp)
      Bridge.AddExtraFileForDump(stackPath);
    }

    /// <summary>
    /// Handles TrheadExceptions caused in dotNet dialogs and windows.
    /// Exceptions are logged into Odc file. This is also zipped if retainDump flag
    /// is enabled causing the JIT debugger to show
    /// </summary>
    /// <param name="sender">.NET sender</param>
    /// <param name="e">The exception</param>
    private static void NWThreadException(Object sender, ThreadExceptionEventArgs e)
    {
      // Log the exception
      LogException(e.Exception);
      // Abort the process so that is not left around forever.
      LcUSysError.Abort();
    }
  }
}
