/*
 * Carries an array of sound pressure levels to event handlers; the array is shared, not copied.
 */
using System;
using BralaZo.Common.Measurement;

namespace BralaZo.Business
{
    public class PeriodUpdatedEventArgs : EventArgs
    {
        public SoundPressureLevel[] Values { get; }

        public PeriodUpdatedEventArgs(SoundPressureLevel[] values)
        {
            Values = values;
        }
    }
}
