/*
 * Maps a configured device type to a driver: NorsonicSerialPort gets SerialSoundLevelMeter, both
 * NorsonicTcp and RionNl18 get Nor150, and any other value throws.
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
                MeasuringDevice.NorsonicSerialPort => new SerialSoundLevelMeter(),
                MeasuringDevice.NorsonicTcp => new Nor150(),
                MeasuringDevice.RionNl18 => new Nor150(),
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
            };
        }
    }
}
