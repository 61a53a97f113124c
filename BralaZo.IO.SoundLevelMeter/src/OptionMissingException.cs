/*
 * Raised when a device lacks a required option; it carries the option number both in its formatted
 * message and in MissingOption.
 */
using System;
using BralaZo.Common.Language;

namespace BralaZo.IO.SoundLevelMeter
{
    [Serializable]
    public class OptionMissingException : Exception
    {
        public int MissingOption { get; }

        public OptionMissingException(int missingOption) : base(
            string.Format(Language.ExceptionMissingOption, missingOption))
        {
            MissingOption = missingOption;
        }
    }
}
