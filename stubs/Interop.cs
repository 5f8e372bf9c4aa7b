// Stand-in for the host CAD program, which can't be had here: only the members that the
// start program calls, doing as little as lets its code run.
using System;

namespace Autodesk.Navisworks.Api.Interop
{
    /// <summary>
    /// Error reporting: the log goes to standard error.
    /// </summary>
    public static class LcUError
    {
        public static void RequireEnvironmentErrorMessageBoxes(bool require)
        {
        }

        public static void LogWideString(string text)
        {
            Console.Error.Write(text);
        }
    }

    /// <summary>
    /// Session values, read from the environment variable of the same name.
    /// </summary>
    public static class LcUSession
    {
        public static string GetWideString(string name)
        {
            return Environment.GetEnvironmentVariable(name) ?? "";
        }
    }

    /// <summary>
    /// Options, read from the environment variable of the same name.
    /// </summary>
    public static class LcUOption
    {
        public static bool GetBoolean(string name)
        {
            bool value;
            return bool.TryParse(Environment.GetEnvironmentVariable(name), out value) && value;
        }
    }

    /// <summary>
    /// Resources: the locale tag is the primary language that the command line gave.
    /// </summary>
    public static class LcUResource
    {
        internal static string PrimaryLang;

        public static bool DetermineNavisworksLocaleTag(string resourceName, out string localeTag)
        {
            localeTag = PrimaryLang;
            return !string.IsNullOrEmpty(localeTag);
        }
    }

    /// <summary>
    /// The option registry; global options are only logged as saved.
    /// </summary>
    public static class LcOpRegistry
    {
        public static void SaveGlobalOptions()
        {
            LcUError.LogWideString("LcOpRegistry.SaveGlobalOptions\n");
        }
    }

    /// <summary>
    /// A document's state object.
    /// </summary>
    public class LcOwDocument
    {
    }

    public static class LcRmAutoCAM
    {
        public static void Initialise()
        {
        }

        public static void Terminate()
        {
        }

        public static void Attach(LcOwDocument document)
        {
        }

        public static void Detach(LcOwDocument document)
        {
        }
    }

    public static class LcRmTrackBackSender
    {
        public static void Initialise()
        {
        }

        public static void Terminate()
        {
        }
    }

    public static class LcUSysError
    {
        /// <summary>
        /// Ends the process with a nonzero code.
        /// </summary>
        public static void Abort()
        {
            LcUError.LogWideString("LcUSysError.Abort\n");
            Environment.Exit(3);
        }
    }
}
