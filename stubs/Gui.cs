// Stand-in for the host CAD program, which can't be had here: only the members that the
// start program calls, doing as little as lets its code run.
using System;
using Autodesk.Navisworks.Api.Controls;
using Autodesk.Navisworks.Api.Interop;

namespace Autodesk.Navisworks.Gui
{
    public static class NWMessageBox
    {
        public static void Initialise()
        {
        }
    }

    /// <summary>
    /// Creates the main document's control when asked for it.
    /// </summary>
    public static class NWDocument
    {
        public static DocumentControl DocumentControl
        {
            get { return new DocumentControl(); }
        }
    }
}

namespace Autodesk.Navisworks.Gui.Common
{
    public static class WPFResources
    {
        public static void MergeCommonResources()
        {
        }
    }
}

namespace Autodesk.Navisworks.Gui.Common.View
{
    /// <summary>
    /// The host's WPF application object.
    /// </summary>
    public class WPFApp : System.Windows.Application
    {
    }
}

namespace Autodesk.Navisworks.Gui.Roamer.AIRLook
{
    public static class NWRibbonUtil
    {
        public static void MergeAIRLookResources()
        {
        }
    }
}

namespace Autodesk.Navisworks.Gui.ToolkitWrappers
{
    public enum ToolbarEnum
    {
        DpGuiAnalysis
    }

    /// <summary>
    /// A dock bar that a plug-in module adds to the main window.
    /// </summary>
    public class DockBarPlugin
    {
        public DockBarPlugin(string moduleName, ToolbarEnum toolbar, Guid id)
        {
            LcUError.LogWideString(string.Format("DockBarPlugin {0} {1} {2}\n", moduleName, toolbar, id));
        }
    }
}
