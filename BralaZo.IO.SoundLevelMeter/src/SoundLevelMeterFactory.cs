/*
 * Maps a configured device type to a driver: Nor140 gets SerialSoundLevelMeter, both Nor145 and
 * Nor150 get Nor150, and any other value throws.
 */
using System;
using BralaZo.Common.Settings;

namespace BralaZo.IO.SoundLevelMeter
{
    public static class SoundLevelMeterFactory
    {
        public static ISoundLevelMeter CreateSoundLevelMeter(MeasuringDevice type)
        {
            return type switch
            {
                MeasuringDevice.Nor140 => new SerialSoundLevelMeter(),
                MeasuringDevice.Nor145 => new Nor150(),
                MeasuringDevice.Nor150 => new Nor150(),
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
            };
        }
    }
}
