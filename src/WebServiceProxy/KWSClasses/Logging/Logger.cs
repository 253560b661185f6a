/*
 * Thin wrapper over System.Diagnostics.Trace, so output goes to whatever trace listeners are
 * configured, and format strings follow String.Format rules. The two LogException overloads differ
 * only in argument order: the second forwards to the first, which writes the exception's full
 * ToString.
 */
using System;
using System.Diagnostics;

namespace KWSClasses.Logging
{
    public static class Logger
    {
        public static void LogInfo(string i_Format, params object[] i_Args)
        {
            Trace.TraceInformation(i_Format, i_Args);
        }

        public static void LogWarning(string i_Format, params object[] i_Args)
        {
            Trace.TraceWarning(i_Format, i_Args);
        }

        public static void LogException(Exception i_Exception, string i_Context)
        {
            Trace.TraceError("{0}: {1}", i_Context, i_Exception);
        }

        public static void LogException(string i_Context, Exception i_Exception)
        {
            LogException(i_Exception, i_Context);
        }
    }
}
