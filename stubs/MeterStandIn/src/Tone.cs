/*
 * Stand-in for a sound level meter: the simulated sound, one steady tone with harmonic
 * distortion, and the levels a meter reads from it. Both meter stand-ins compute every reply here.
 * - Components: the tone (frequency f, level L) and, when the distortion d is above 0, harmonics
 *   at 2f and 3f. Their power sum is Lh = L + 20·log10(d/100) (total harmonic amplitude d % of
 *   the tone's), split equally, so each harmonic gets Lh - 10·log10(2).
 * - Third-octave band with code c (centre 10^(c/10) Hz, 1000 Hz = 30): a component counts in full
 *   in the band of its own code and loses 40 dB per band beyond half a band from it,
 *   40·max(0, |c - 10·log10(f)| - 0.5) dB. With the tone on a band centre, its neighbours read
 *   20 dB less and the next ones 60 dB less. A band's level is the power sum of these and a
 *   floor of 15 dB (the meter's self-noise), so a band with nothing in it reads 15.0.
 * - Broadband: the power sum of the components, Z unweighted, C with the IEC 61672 C-weighting
 *   C(f) = 20·log10(12194²·f² / ((f² + 20.6²)·(f² + 12194²))) + 0.06 dB.
 * - A reading is "E" and the level with one decimal and a '.' point, "M" (overload) above 140 dB.
 * Sensitivity sent by the program is not applied: the tone is given in dB SPL.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BralaZo.Stubs.MeterStandIn;

public sealed class Tone
{
    public const int FirstBandCode = 13;
    public const int LastBandCode = 43;

    private const double BandSlope = 40.0;
    private const double FloorLevel = 15.0;
    private const double OverloadLevel = 140.0;

    /// <summary>
    /// Frequency in Hz and level in dB of the tone and its harmonics.
    /// </summary>
    private readonly List<(double Frequency, double Level)> _components = new List<(double, double)>();

    public double Frequency { get; }
    public double Level { get; }
    public double Distortion { get; }

    /// <summary>
    /// Code of the band the tone falls in, e.g. 30 for 1000 Hz.
    /// </summary>
    public int Code => (int)Math.Round(10 * Math.Log10(Frequency));

    public Tone(double frequency, double level, double distortion)
    {
        Frequency = frequency;
        Level = level;
        Distortion = distortion;

        _components.Add((frequency, level));
        if (distortion > 0)
        {
            var harmonicLevel = level + 20 * Math.Log10(distortion / 100) - 10 * Math.Log10(2);
            _components.Add((2 * frequency, harmonicLevel));
            _components.Add((3 * frequency, harmonicLevel));
        }
    }

    public double BandLevel(int code)
    {
        var power = Power(FloorLevel);
        foreach (var (frequency, level) in _components)
        {
            var distance = Math.Abs(code - 10 * Math.Log10(frequency));
            power += Power(level - BandSlope * Math.Max(0, distance - 0.5));
        }

        return 10 * Math.Log10(power);
    }

    /// <summary>
    /// Broadband level, C-weighted when cWeighted, otherwise Z (unweighted).
    /// </summary>
    public double BroadbandLevel(bool cWeighted)
    {
        var power = _components.Sum(c => Power(c.Level + (cWeighted ? CWeighting(c.Frequency) : 0)));
        return 10 * Math.Log10(power);
    }

    public static string Reading(double level)
    {
        return (level > OverloadLevel ? "M" : "E") + level.ToString("0.0", CultureInfo.InvariantCulture);
    }

    public override string ToString()
    {
        return string.Format(CultureInfo.InvariantCulture, "tone {0} Hz, {1} dB, {2} % distortion", Frequency, Level, Distortion);
    }

    private static double CWeighting(double f)
    {
        var f2 = f * f;
        return 20 * Math.Log10(12194.0 * 12194.0 * f2 / ((f2 + 20.6 * 20.6) * (f2 + 12194.0 * 12194.0))) + 0.06;
    }

    private static double Power(double level)
    {
        return Math.Pow(10, level / 10);
    }
}
