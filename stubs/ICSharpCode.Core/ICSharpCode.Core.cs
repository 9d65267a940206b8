// Stand-in for ICSharpCode.Core, which no package registry here serves. It holds only the two
// members that src/ calls, written from those callers.
using System.Diagnostics;
using System.Globalization;

namespace ICSharpCode.Core
{
    public static class ResourceService
    {
        private static string language;
        /// <summary>
        /// The UI language's name: the current UI culture's until the host program sets it.
        /// </summary>
        public static string Language
        {
            get { return language ?? CultureInfo.CurrentUICulture.Name; }
            set { language = value; }
        }
    }

    public static class LoggingService
    {
        /// <summary>
        /// Passes the message to Trace, where the host program's listeners pick it up.
        /// </summary>
        public static void Debug(object message)
        {
            Trace.WriteLine(message);
        }
    }
}
