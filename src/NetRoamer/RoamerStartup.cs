/*
 * Runs the main GUI session. It first makes sure a WPF Application object exists, with the common
 * and ribbon resources merged in, then builds the main window with a docked analysis plugin and
 * optionally starts it hidden. It attaches the main document's state to the AutoCAM handler and
 * runs the WinForms message loop. After the loop ends, it shuts down a WPF application that is in
 * explicit-shutdown mode, clears the GUI implementation and detaches the document.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using System.Windows;
using Autodesk.ExchangeStore;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.ApplicationParts;
using Autodesk.Navisworks.Api.Controls;
using Autodesk.Navisworks.Api.Interop;
using Autodesk.Navisworks.Gui;
using Autodesk.Navisworks.Gui.Common;
using Autodesk.Navisworks.Gui.Common.View;
using Autodesk.Navisworks.Gui.Roamer;
using Autodesk.Navisworks.Gui.Roamer.AIRLook;
using Autodesk.Navisworks.Gui.ToolkitWrappers;
using Autodesk.Navisworks.Internal.ApiImplementation;
using Autodesk.Navisworks.OdViewDll;
using ShutdownMode = System.Windows.ShutdownMode;
using Application = Autodesk.Navisworks.Api.Application;

namespace NetRoamer
{
    class RoamerStartup : StackOverflowProtectedStartup
    {
        public override void Run()
        {
            LcUError.LogWideString("RoamerStartup.Run - Enter\n");

            ControlInit.Init();

            // A WPF application is created and configured only when none exists yet; an existing
            // one keeps its own resources and shutdown mode.
            if (global::System.Windows.Application.Current == null)
            {
                // Apparently necessary, as it seems to force static initialization
                // of System.Windows.Application
                var app = new WPFApp();
                // APPFW-9691 Merge in Common Resources into Application resource dictionaries
                WPFResources.MergeCommonResources();
                NWRibbonUtil.MergeAIRLookResources();
                // With explicit shutdown, the WPF application keeps running when WPF windows
                // close, until Shutdown is called after the WinForms loop.
                app.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            }

            MainWindow main_window = new MainWindow();

            DockBarPlugin plugin = new DockBarPlugin("lcodpclash", ToolbarEnum.DpGuiAnalysis, new Guid("{7EA7FF5C-21D4-4001-9A94-7EE4F97C8C54}"));
            main_window.AddDockBarPlugin(plugin);

            // A hidden start keeps the window invisible, out of the taskbar and minimized.
            if (HiddenState.StartHidden) {
                main_window.Visible = false;
                main_window.ShowInTaskbar = false;
                main_window.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            }

            LcOwDocument current_document = Application.MainDocument.State;
            LcRmAutoCAM.Attach(current_document);

            // The GUI implementation is set only for the life of the message loop and is cleared
            // to null after it.
            ApplicationImpl.Gui = new RoamerGuiImpl();

            LcUError.LogWideString("RoamerStartup.Run - Before Application.Run\n");

            System.Windows.Forms.Application.Run(main_window);

            LcUError.LogWideString("RoamerStartup.Run - After Application.Run\n");

            // Only an application in explicit-shutdown mode is shut down here; any other mode is
            // left as it is.
            if (global::System.Windows.Application.Current.ShutdownMode == ShutdownMode.OnExplicitShutdown)
            {
                global::System.Windows.Application.Current.Shutdown();
            }

            ApplicationImpl.Gui = null;
            // Matches the Attach made before the loop, using the same document state object.
            LcRmAutoCAM.Detach(current_document);

            LcUError.LogWideString("RoamerStartup.Run - Exit\n");
        }
    }
}
