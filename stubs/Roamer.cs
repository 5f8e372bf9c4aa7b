// Stand-in for the host CAD program, which can't be had here: only the members that the
// start program calls, doing as little as lets its code run.
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Navisworks.Api.ApplicationParts;
using Autodesk.Navisworks.Api.Interop;
using Autodesk.Navisworks.Gui.ToolkitWrappers;

namespace Autodesk.Navisworks.Gui.Roamer
{
    /// <summary>
    /// Runs a startup. The host guards it against stack overflow; here it is called directly.
    /// </summary>
    public abstract class StackOverflowProtectedStartup
    {
        public abstract void Run();

        public static void CallStartup(StackOverflowProtectedStartup startup)
        {
            startup.Run();
        }
    }

    /// <summary>
    /// The main window, an empty form.
    /// </summary>
    public class MainWindow : System.Windows.Forms.Form
    {
        public static CommandLineConfig command_line_config;
        public static List<CommandLineAction> command_line_actions;

        public void AddDockBarPlugin(DockBarPlugin plugin)
        {
        }
    }

    public class RoamerGuiImpl
    {
    }

    /// <summary>
    /// Set from the resources configuration when the GUI starts hidden.
    /// </summary>
    public static class HiddenState
    {
        public static bool StartHidden;
    }

    /// <summary>
    /// The options that the command line gives.
    /// </summary>
    public class CommandLineConfig
    {
        public enum Gui
        {
            Normal,
            Hidden,
            NoGui
        }

        public List<string> OptionsFiles = new List<string>();
        public string PrimaryLang;
        public string LogFile;
        public bool MemCheck;
        public string DumpFile;
        public string DumpOptionsFile;
        public bool COMAutomationStartup;
        public bool RegServer;
        public bool UnregServer;
        public bool NoReg;
        public bool PureReg;
        public bool RegPerUser;
        public bool ForceAdLMLicensing;
        public bool ForceBIM360Licensing;
        public Gui GuiState = Gui.Normal;
    }

    /// <summary>
    /// A plain command-line argument: a file to act on.
    /// </summary>
    public class CommandLineAction
    {
        public string Name;
    }

    /// <summary>
    /// Reads switches into a CommandLineConfig and plain arguments into actions.
    /// </summary>
    public class CommandLineParser
    {
        public string ErrorMessage;

        public bool Parse(string[] args, CommandLineConfig config, List<CommandLineAction> actions)
        {
            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i];
                if (!arg.StartsWith("-"))
                {
                    actions.Add(new CommandLineAction { Name = arg });
                    continue;
                }

                switch (arg.ToLowerInvariant())
                {
                    case "-nogui": config.GuiState = CommandLineConfig.Gui.NoGui; continue;
                    case "-hidden": config.GuiState = CommandLineConfig.Gui.Hidden; continue;
                    case "-memcheck": config.MemCheck = true; continue;
                    case "-automation": config.COMAutomationStartup = true; continue;
                    case "-regserver": config.RegServer = true; continue;
                    case "-unregserver": config.UnregServer = true; continue;
                    case "-noreg": config.NoReg = true; continue;
                    case "-purereg": config.PureReg = true; continue;
                    case "-regperuser": config.RegPerUser = true; continue;
                    case "-forcelicensing1": config.ForceAdLMLicensing = true; continue;
                    case "-forcelicensing2": config.ForceBIM360Licensing = true; continue;
                }

                string value = i + 1 < args.Length ? args[i + 1] : null;
                switch (value == null ? null : arg.ToLowerInvariant())
                {
                    case "-options": config.OptionsFiles.Add(value); break;
                    case "-lang": config.PrimaryLang = value; break;
                    case "-log": config.LogFile = value; break;
                    case "-dump": config.DumpFile = value; break;
                    case "-dumpoptions": config.DumpOptionsFile = value; break;
                    default:
                        ErrorMessage = "Unknown switch, or switch without its value: " + arg;
                        return false;
                }
                i++;
            }

            return true;
        }
    }

    /// <summary>
    /// Carries out the command line's actions. The host opens each named file; the stand-in
    /// has no document engine, so an action only needs its file to exist.
    /// </summary>
    public static class CommandLineActionDispatcher
    {
        public enum Status
        {
            Ok,
            Error
        }

        public static void Configure(CommandLineConfig config)
        {
        }

        public static Status DispatchAllActions(CommandLineConfig config, List<CommandLineAction> actions, out AutomationActionResult result)
        {
            result = new AutomationActionResult();
            foreach (CommandLineAction action in actions)
            {
                if (!File.Exists(action.Name))
                {
                    result.return_code = 1;
                    result.message = "File not found: " + action.Name;
                    return Status.Error;
                }
            }

            return Status.Ok;
        }

        public static void ReportResult(AutomationActionResult result, bool showDialog)
        {
            Console.Error.WriteLine(result.message);
        }

        public static void ReportParseError(CommandLineParser parser)
        {
            Console.Error.WriteLine(parser.ErrorMessage);
        }
    }
}
