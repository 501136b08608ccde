using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Web;

namespace FASTER.Application.Common
{
    /// <summary>
    /// Application log. Entries go to System.Diagnostics.Trace, so the listeners configured under
    /// system.diagnostics in the configuration file decide where they are written. Errors and
    /// warnings use the trace error and warning levels; every other kind is written as a line
    /// with its kind as the category.
    /// </summary>
    public static class Logger
    {
        public static void Error(Exception exception)
        {
            Trace.TraceError(Describe(exception));
        }

        /// <summary>
        /// Logs an exception raised while serving a request, with the request's method and URL.
        /// </summary>
        public static void Error(Exception exception, HttpContext context)
        {
            string request = string.Empty;
            try
            {
                if (context != null && context.Request != null)
                    request = string.Format("{0} {1}{2}", context.Request.HttpMethod, context.Request.RawUrl, Environment.NewLine);
            }
            catch (HttpException)
            {
                // No request is available at this point of the pipeline.
            }
            Trace.TraceError(request + Describe(exception));
        }

        public static void Error(string message, params object[] args)
        {
            Trace.TraceError(Format(message, args));
        }

        public static void Warning(Exception exception)
        {
            Trace.TraceWarning(Describe(exception));
        }

        public static void Warning(string message, params object[] args)
        {
            Trace.TraceWarning(Format(message, args));
        }

        public static void Info(string message, params object[] args)
        {
            Trace.TraceInformation(Format(message, args));
        }

        public static void Verbose(string message, params object[] args)
        {
            Write("Verbose", Format(message, args));
        }

        public static void Bug(string message, params object[] args)
        {
            Write("Bug", Format(message, args));
        }

        public static void Diagnostics(string message, params object[] args)
        {
            Write("Diagnostics", Format(message, args));
        }

        public static void Comment(string message)
        {
            Write("Comment", message);
        }

        public static void RegressionTest(string message)
        {
            Write("RegressionTest", message);
        }

        private static void Write(string category, string message)
        {
            Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} {1}", DateTime.Now, message), category);
        }

        /// <summary>
        /// Fills the placeholders when arguments are given; a message that does not fit its
        /// arguments is written as it is, followed by the arguments.
        /// </summary>
        private static string Format(string message, object[] args)
        {
            if (args == null || args.Length == 0)
                return message;
            try
            {
                return string.Format(CultureInfo.InvariantCulture, message ?? string.Empty, args);
            }
            catch (FormatException)
            {
                return message + " " + string.Join(", ", args);
            }
        }

        /// <summary>
        /// Type, message and stack trace of the exception and of each inner exception.
        /// </summary>
        private static string Describe(Exception exception)
        {
            if (exception == null)
                return string.Empty;

            var text = new StringBuilder();
            for (Exception current = exception; current != null; current = current.InnerException)
            {
                if (current != exception)
                    text.AppendLine("--- Inner exception ---");
                text.Append(current.GetType().FullName).Append(": ").AppendLine(current.Message);
                if (current.StackTrace != null)
                    text.AppendLine(current.StackTrace);
            }
            return text.ToString();
        }
    }
}
