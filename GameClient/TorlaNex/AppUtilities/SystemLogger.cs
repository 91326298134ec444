using System;

namespace TorlaNex.AppUtilities
{
    public delegate void iAction_Object(object obj);
    public delegate void iAction_Exception(Exception ex);
    public delegate void iAction_DataReceived(byte[] buffer, int offset, int size);

    /// <summary>
    /// Logging front for code that must not depend on the engine. Each level raises its own event,
    /// and the host decides where the text goes (Game.Init routes them to Debug). Nothing is
    /// written while no handler is attached. A category, when given, prefixes the message in
    /// brackets.
    /// </summary>
    public static class SystemLogger
    {
        public static event Action<string> OnLogDebug;
        public static event Action<string> OnLogInformation;
        public static event Action<string> OnLogWarning;
        public static event Action<string> OnLogError;
        public static event Action<Exception> OnLogException;

        public static void Log(string message, object category = null)
        {
            Raise(OnLogInformation, message, category);
        }

        public static void LogDebug(string message, object category = null)
        {
            Raise(OnLogDebug, message, category);
        }

        /// <summary>
        /// Trace output goes to the debug handlers.
        /// </summary>
        public static void LogTrace(string message, object category = null)
        {
            Raise(OnLogDebug, message, category);
        }

        public static void LogWarning(string message, object category = null)
        {
            Raise(OnLogWarning, message, category);
        }

        public static void LogError(string message, object category = null)
        {
            Raise(OnLogError, message, category);
        }

        /// <summary>
        /// The exception goes to the exception handlers; a category is sent to the error handlers
        /// first so the source of the exception is known.
        /// </summary>
        public static void LogException(Exception ex, object category = null)
        {
            if (category != null && category.ToString().Length > 0)
            {
                Raise(OnLogError, "Exception", category);
            }

            var handler = OnLogException;
            if (handler != null)
            {
                handler(ex);
            }
        }

        private static void Raise(Action<string> handler, string message, object category)
        {
            if (handler == null)
            {
                return;
            }

            string text = category == null || category.ToString().Length == 0
                ? message
                : string.Format("[{0}] {1}", category, message);
            handler(text);
        }
    }
}
