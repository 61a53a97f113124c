/*
 * Contract for writing an error from a message, an exception, or both.
 */
using System;

namespace BralaZo.IO.ErrorLogger
{
    public interface IErrorLogger
    {
        void WriteError(string message);
        void WriteError(string message, Exception exception);
        void WriteError(Exception exception);
    }
}
