/*
 * Holds the payloads passed with measurement events, each storing its constructor arguments in
 * get-only properties. Arrays are stored by reference, so the sender and the handlers share the
 * same array. SpectrumUpdatedEventArgs and ValuesUpdatedEventArgs do not derive from EventArgs.
 */
using System;
using BralaZo.Common.Data;
using BralaZo.Common.Measurement;

namespace BralaZo.Business
{
    public class SpectrumUpdatedEventArgs
    {
        public FrequencyValue[] Values { get; }

        public SpectrumUpdatedEventArgs(FrequencyValue[] values)
        {
            Values = values;
        }
    }
    public class ValuesUpdatedEventArgs
    {
        public double[] Values { get; }

        public ValuesUpdatedEventArgs(double[] values)
        {
            Values = values;
        }
    }
    
    public class SoundPressureLevelUpdatedEventArgs : EventArgs
    {
        public SoundPressureLevel Value { get; }

        public SoundPressureLevelUpdatedEventArgs(SoundPressureLevel value)
        {
            Value = value;
        }
    }
    public class ValueUpdatedEventArgs : EventArgs
    {
        /// <summary>
        /// Value is stored as object, so handlers must cast it; Type is passed along with it in the
        /// same constructor call.
        /// </summary>
        public object Value { get; }
        public MeasurementValue Type { get; }

        public ValueUpdatedEventArgs(object value, MeasurementValue type)
        {
            Value = value;
            Type = type;
        }
    }
    public class DoubleValueUpdatedEventArgs : EventArgs
    {
        /// <summary>
        /// Nullable, so a handler can receive no value at all when null is passed.
        /// </summary>
        public double? Value { get; }
        public DoubleValueUpdatedEventArgs(double? value)
        {
            Value = value;
        }
    }
}
