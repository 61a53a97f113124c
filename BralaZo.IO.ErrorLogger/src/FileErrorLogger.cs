/*
 * Appends one framed error entry per call to a text file. The three WriteError overloads take a
 * message and stack traces from an exception and its direct inner exception, and all pass them to
 * WriteLog, which opens the file, writes, and closes it each time.
 */
using System;
using System.IO;

namespace BralaZo.IO.ErrorLogger
{
    public class FileErrorLogger : IErrorLogger
    {
        /// <summary>
        /// Must be set before writing; File.AppendText creates the file when it is absent.
        /// </summary>
        public string FileName { get; set; }

        public void WriteError(string message)
        {
            WriteLog(message);
        }

        public void WriteError(string message, Exception exception)
        {
            // Only the direct inner exception is logged; deeper ones are dropped, and a null
            // exception throws before anything is written.
            if (exception.InnerException == null)
                WriteLog(message, exception.StackTrace);
            else
                WriteLog(message, exception.StackTrace, exception.InnerException.Message,
                    exception.InnerException.StackTrace);
        }

        public void WriteError(Exception exception)
        {
            if (exception.InnerException == null)
                WriteLog(exception.Message, exception.StackTrace);
            else
                WriteLog(exception.Message, exception.StackTrace, exception.InnerException.Message,
                    exception.InnerException.StackTrace);
        }

        private void WriteLog(string message = null, string stackTrace = null, string innerMessage = null, string innerStackTrace = null)
        {
            using (var logFile = File.AppendText(FileName))
            {
                logFile.WriteLine();
                logFile.WriteLine("------------ Error ------------");
                logFile.WriteLine("Time: {0} {1}", DateTime.Now.ToLongTimeString(), DateTime.Now.ToLongDateString());
                if (message != null)
                    logFile.WriteLine("Message: " + message);
                if (stackTrace != null)
                    logFile.WriteLine(stackTrace);

                // A blank line appears unless only an inner trace exists; WriteError("x") gives
                // header, time, message, blank line, footer.
                if (innerMessage != null || innerStackTrace == null)
                    logFile.WriteLine();

                if (innerMessage != null)
                    logFile.WriteLine(innerMessage);
                if (innerStackTrace != null)
                    logFile.WriteLine(innerStackTrace);

                logFile.WriteLine("-------------------------------");
            }
        }
    }
}
