/*
 * Exception that takes its message from the shared language resources and carries no extra data.
 */
using System;
using BralaZo.Common.Language;

namespace BralaZo.IO.SoundLevelMeter
{
    [Serializable]
    public class NotImplementedForThisDeviceException : Exception
    {
        public NotImplementedForThisDeviceException() : base(Language.ExceptionNotImplementedForThisDevice)
        {
        }
    }
}
