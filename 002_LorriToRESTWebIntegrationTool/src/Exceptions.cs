/*
 * Provides an exception type for required settings that are not set, and an extension that turns
 * an exception, its stack trace and its chain of inner exceptions into one indented text block for
 * logging. Each deeper inner exception is indented one more space than the one before it.
 */
using LoggerProject;
using System;
using System.Windows;
using System.Text;
using System.Security.Principal;

#pragma warning disable 0649
#pragma warning disable 1591
#pragma warning disable 0168

namespace LorriTo.REST.WebIntegrationTool
{
    /// <summary>
    /// General exception for required fields not being set.
    /// </summary>
    class RequiredParamsNotSet : System.Exception
    {
        public RequiredParamsNotSet() { }

        public RequiredParamsNotSet(String message) : base(message) { }

        public RequiredParamsNotSet(String message, System.Exception inner) : base(message, inner) { }
    }

    static class FullStackExceptions
    {
        /// <summary>
        /// Extends <see cref="System.Exception"/> by automatically prints the entire stack trace.
        /// </summary>
        /// <param name="ex">Extended <see cref="Exception"/> variable</param>
        /// <returns>Indented exception and entire stack trace.</returns>
        public static string FullStack(this Exception ex)
        {
            StringBuilder sb = new StringBuilder();
            if (ex != null)
            {
                // Newlines in the message become tabs so each message stays on one output line; a
                // null exception gives an empty string.
                sb.AppendLine(ex.Message.Replace("\n","\t"));
                string pad = "  ";
                if (!String.IsNullOrWhiteSpace(ex.StackTrace))
                {
                    // The trace is split on '\n' only, and blank pieces are dropped.
                    foreach (string item in ex.StackTrace.Split(char.Parse("\n")))
                    {
                        if (!String.IsNullOrWhiteSpace(item))
                        {
                            sb.AppendLine(pad + item);
                        }
                    }
                }
                pad += " ";
                byte failsafe = 0;
                Exception tmpEx = ex.InnerException;
                // The counter stops the walk after 50 inner exceptions, so a very deep chain
                // cannot run on without end. Example: pad is three spaces here, so the first inner
                // message gets three spaces and its frames get four.
                while (tmpEx != null && failsafe < 50)
                {
                    sb.AppendLine(pad + tmpEx.Message.Replace("\n", "\t"));
                    if (!String.IsNullOrWhiteSpace(tmpEx.StackTrace))
                    {
                        foreach (string item in tmpEx.StackTrace.Split(char.Parse("\n")))
                        {
                            if (!String.IsNullOrWhiteSpace(item))
                            {
                                sb.AppendLine(pad + " " + item);
                            }
                        }
                    }
                    tmpEx = tmpEx.InnerException;
                    failsafe += 1;
                    pad += " ";
                }
            }
            return sb.ToString();
        }
    }
}
