// Stand-in for the host CAD program, which can't be had here: only the members that the
// start program calls, doing as little as lets its code run.
using Autodesk.Navisworks.Api.Interop;

namespace Autodesk.Navisworks.Api
{
    /// <summary>
    /// The host's application, reduced to its main document.
    /// </summary>
    public static class Application
    {
        public static Document MainDocument { get; } = new Document();
    }

    /// <summary>
    /// A document, reduced to its state object.
    /// </summary>
    public class Document
    {
        public LcOwDocument State { get; } = new LcOwDocument();
    }
}

namespace Autodesk.Navisworks.Api.ApplicationParts
{
    /// <summary>
    /// What an automation action gives back; Program reads its return code.
    /// </summary>
    public class AutomationActionResult
    {
        public int return_code;
        public string message;
    }
}

namespace Autodesk.Navisworks.Api.Controls
{
    /// <summary>
    /// The host's control setup; nothing to set up here.
    /// </summary>
    public static class ControlInit
    {
        public static void Init()
        {
        }
    }

    /// <summary>
    /// Owns the main document while the program runs.
    /// </summary>
    public class DocumentControl : System.IDisposable
    {
        public void Dispose()
        {
            LcUError.LogWideString("DocumentControl.Dispose\n");
        }
    }
}
