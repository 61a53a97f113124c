/*
 * Static helpers that turn sound level meter readings into calibration results: rounded level
 * deviations, harmonic distortion from a band spectrum, the tone frequency estimated from the
 * strongest band and its neighbours, transducer sensitivity, and linearity pass/fail checks.
 * Distortion and frequency estimation begin the same way. They sort the spectrum by frequency and
 * take the loudest band with Ok status as the fundamental. Frequency estimation then picks one of
 * two coefficient table sets, depending on which neighbour band is louder. No state is kept
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BralaZo.Common;
using BralaZo.Common.Data;
using BralaZo.Common.Extensions;
using BralaZo.Common.Measurement;


namespace BralaZo.Business
{
    public static class Calculations
    {
        /// <summary>
        /// Adds the microphone correction and removes the general correction before comparing with
        /// the target; e.g. 94.6 + 0.2 - 0.3 - 94.0 gives 0.5. Math.Round's default to-even rule
        /// applies at midpoints.
        /// </summary>
        public static double CalculateDeviation(
            double soundPressureLevel,
            double targetLevel,
            double correction,
            double microphoneCorrection)
        {
            return Math.Round(soundPressureLevel + microphoneCorrection - correction - targetLevel, 1);
        }

        /// <summary>
        /// Plain difference to one decimal, e.g. 93.87 against 94.0 gives -0.1.
        /// </summary>
        public static double CalculateDeviation(double soundPressureLevel, double targetLevel)
        {
            return Math.Round(soundPressureLevel - targetLevel, 1);
        }

        /// <summary>
        /// Like the four-argument form but without microphone correction; e.g. 94.5 - 94.0 - 0.2
        /// gives 0.3.
        /// </summary>
        public static double CalculateDeviation(double soundPressureLevel, double targetLevel, double correction)
        {
            return Math.Round(soundPressureLevel - targetLevel - correction, 1);
        }

        /// <summary>
        /// Returns distortion as a percentage. Returns null when no band has Ok status, when the
        /// fourth harmonic's band code is above 43, or when any band for harmonics 2 to 4 is
        /// missing, invalid or has no value.
        /// </summary>
        public static double? CalculateDistortion(double actualFrequency, FrequencyValue[] spectrumLevels)
        {
            // Compensation in dB subtracted from the level of harmonic n, where n multiplies the
            // measured tone frequency actualFrequency.
            double CdtComp(int harmonicIndex)
            {
                var specFreq = harmonicIndex * actualFrequency;
                // The first term is 10·log10 of the harmonic frequency, minus its rounded value.
                // The exponent is therefore the offset from the nearest whole tenth-decade step
                // and lies between -0.5 and 0.5; for 2000 it is 33.0103 - 33 = 0.0103.
                var exponent = Math.Log(specFreq) / Math.Log(Math.Pow(10, 0.1)) -
                               Math.Round(Math.Log10(specFreq) * 10);
                // Even polynomial in the offset, so an exact step gets 0.02 dB and an offset of
                // 0.0103 gets about 0.0204 dB.
                return 0.02 + (4 * Math.Pow(exponent, 2)) + (-37.82 * Math.Pow(exponent, 4)) + (49.12 * Math.Pow(exponent, 6));
            }

            // OrderBy produces a new array, so the caller's array keeps its order. Because the
            // array is sorted, the strict comparison below keeps the lowest-frequency band when
            // levels tie.
            spectrumLevels = spectrumLevels.OrderBy(l => l.Frequency.Value).ToArray();

            FrequencyValue fMax = null;
            foreach (var level in spectrumLevels)
            {
                // Only bands with Ok status can become the fundamental.
                if (level.Value.Status == SoundPressureLevelStatus.Ok && (fMax == null || fMax.Value.Value < level.Value.Value))
                {
                    fMax = level;
                }
            }

            if (fMax == null)
            {
                return null;
            }

            // Harmonic bands are found by code, computed from two, three and four times the
            // fundamental band's nominal frequency; actualFrequency is used only for the
            // compensation.
            var harmonics = new[]
            {
                new Frequency(fMax.Frequency.Value*2).Code,
                new Frequency(fMax.Frequency.Value*3).Code,
                new Frequency(fMax.Frequency.Value*4).Code
            };

            if (harmonics[2] > 43)
            {
                return null;
            }

            // A harmonic code with no matching band in the spectrum yields null here.
            var freqLevels =
                harmonics.Select(c => spectrumLevels.FirstOrDefault(f => f.Frequency.Code == c)?.Value).ToArray();

            // One unusable harmonic band makes the whole result null rather than a partial sum.
            if (freqLevels.Any(spl => spl == null || spl.Status == SoundPressureLevelStatus.Invalid || spl.Value == null))
            {
                return null;
            }

            // Sums the powers of harmonics 2, 3 and 4, each reduced by its compensation first;
            // index starts at 2 to match the first harmonic in the array.
            double harmonicSum = 0;
            var index = 2;
            foreach (var freqLevel in freqLevels)
            {
                var harmComp = CdtComp(index++);
                var subLevel = freqLevel.Value.Value - harmComp;
                harmonicSum += DelogarithmDbValue(subLevel);
            }

            // The reference is the total power of every valid band, fundamental and harmonics
            // included, not the fundamental band alone.
            var totalSum = spectrumLevels
                .Where(f => f.Value.Status != SoundPressureLevelStatus.Invalid
                            && f.Value.Value != null)
                .Sum(f => DelogarithmDbValue(f.Value.Value.Value));

            // Square root of the power ratio, in percent to four decimals. Example: a 90 dB
            // fundamental with three 50 dB harmonics gives 3e5 over about 1.0003e9, so about
            // 1.7318 %.
            return Math.Round(Math.Sqrt(harmonicSum / totalSum) * 100, 4);
        }

        /// <summary>
        /// Converts a dB level to a power ratio, e.g. 30 dB gives 1000.
        /// </summary>
        private static double DelogarithmDbValue(double value)
        {
            return (Math.Pow(10, value / 10));
        }

        /// <summary>
        /// Bone-conductor values are mirrored around 20·log10(5) + 80 (about 93.98), so 50 becomes
        /// about 43.98; other values are returned unchanged.
        /// </summary>
        public static double CalculateSensitivity(double sensitivity, bool isBoneConductor)
        {
            if (isBoneConductor)
            {
                sensitivity = 20 * Math.Log10(5) + 80 - sensitivity;
            }

            return sensitivity;
        }

        /// <summary>
        /// Passes only if three things hold: an entry for the 80 level exists, the measured levels
        /// form one unbroken run in the order of levels, and every entry except the 80 one meets
        /// IsLinearityDeviationOk. Entries are matched by comparing Name with each level's display
        /// string, so both must be formatted the same way.
        /// </summary>
        public static bool IsLinearityMeasurementOk(List<double> levels, List<LinearityData> measuredData)
        {
            // Null when no entry is named after the 80 level, which fails the whole check.
            var diffLevel = measuredData
                .FirstOrDefault(d => d.Name.Equals(GlobalVariables.LinearityCorrectionBase.ToDisplayString()))
                ?.MeasuredValue - GlobalVariables.LinearityCorrectionBase;

            if (diffLevel == null)
            {
                return false;
            }

            // Rejects a second run of measured levels. With levels 70, 75, 80, 85, entries for 75
            // and 80 pass. Entries for 70 and 80 fail at 80, because 75 was skipped after one
            // level had already been counted.
            int measuredLevels = 0;
            bool wasPreviousLevelMeasured = false;
            foreach (var level in levels)
            {
                bool isLevelMeasured = measuredData.Any(d => d.Name.Equals(level.ToDisplayString()));
                if (isLevelMeasured && !wasPreviousLevelMeasured && measuredLevels > 0)
                {
                    return false;
                }

                wasPreviousLevelMeasured = isLevelMeasured;
                if (isLevelMeasured)
                {
                    measuredLevels++;
                }
            }

            // Deviation must be less than 1
            LinearityData prevLinearityData = null;
            // The 80 entry resets the comparison. Entries before it are compared consecutively,
            // the first entry after it has no predecessor, and the 80 entry's own value is never
            // checked.
            foreach (var level in levels)
            {
                var linearityData = measuredData.FirstOrDefault(d => d.Name.Equals(level.ToDisplayString()));
                if (linearityData != null)
                {
                    if ( linearityData.Name.Equals(GlobalVariables.LinearityCorrectionBase.ToDisplayString()))
                    {
                        prevLinearityData = null;
                    }
                    else
                    {
                        // Checks each entry's Value, not its MeasuredValue, against the last
                        // non-80 entry seen since the latest reset.
                        if (!IsLinearityDeviationOk(linearityData.Value, prevLinearityData?.Value))
                        {
                            return false;
                        }
                        prevLinearityData = linearityData;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Fails when the value exceeds 3 in magnitude or differs from the previous value by more
        /// than 1. Example: 2.5 after 1.2 fails (difference 1.3), while 2.5 with no previous value
        /// passes.
        /// </summary>
        public static bool IsLinearityDeviationOk(double value, double? prevValue)
        {
            if (Math.Abs(value) > 3)
            {
                return false;
            }

            return !prevValue.HasValue || Math.Abs(prevValue.Value - value) <= 1; 
        }

        /// <summary>
        /// Estimates the tone frequency from the loudest Ok band and how far its louder neighbour
        /// lies below it. The result is marked invalid when the peak is outside 20 to 20000, is the
        /// lowest band, has a neighbour without Ok status, or is the 20000 band (code 43) with an
        /// upper neighbour at least as loud, which set A has no entry for.
        /// </summary>
        public static MeasuredFrequency CalculateActualFrequency(FrequencyValue[] spectrumLevels)
        {
            spectrumLevels = spectrumLevels.OrderBy(l => l.Frequency.Value).ToArray();

            FrequencyValue fMax = null;
            foreach (var level in spectrumLevels)
            {
                if (level.Value.Status == SoundPressureLevelStatus.Ok && (fMax == null || fMax.Value.Value < level.Value.Value))
                {
                    fMax = level;
                }
            }

            if (fMax == null || fMax.Frequency < 20 || fMax.Frequency > 20000)
            {
                return new MeasuredFrequency(null, false);
            }

            var index = Array.IndexOf(spectrumLevels, fMax);

            // The lowest band has no lower neighbour to compare with.
            if (index == 0)
            {
                return new MeasuredFrequency(null, false);
            }

            // The highest band has no upper neighbour, so one at level 0 with Ok status is
            // assumed; the lower neighbour then picks the table set unless its level is 0 or
            // below.
            var lvlNext = index == spectrumLevels.Length - 1
                ? new SoundPressureLevel(0, SoundPressureLevelStatus.Ok)
                : spectrumLevels[index + 1].Value;
            
            var lvlPrevious = spectrumLevels[index - 1].Value;

            if (lvlNext.Status != SoundPressureLevelStatus.Ok || lvlPrevious.Status != SoundPressureLevelStatus.Ok)
            {
                return new MeasuredFrequency(null, false);
            }

            var main = fMax.Value.Value.Value;
            var fundamentalFrequency = (double)fMax.Frequency;
            var next = lvlNext.Value.Value;
            var prev = lvlPrevious.Value.Value;

            if (next >= prev && fMax.Frequency.Code - 13 >= FormulaAa.Length)
            {
                return new MeasuredFrequency(null, false);
            }

            double value;
            double a;
            double b;
            double c;
            double d;

            // The louder neighbour chooses the table set, and ties use set A; value is the level
            // drop in dB from the peak to that neighbour.
            if (next >= prev)
            {
                value = main - next;
                // Tables are indexed by band code minus 13, so code 13 reads the first entry.
                a = FormulaAa[fMax.Frequency.Code - 13];
                b = FormulaAb[fMax.Frequency.Code - 13];
                c = FormulaAc[fMax.Frequency.Code - 13];
                d = FormulaAd[fMax.Frequency.Code - 13];
            }
            else
            {
                value = main - prev;
                a = FormulaBa[fMax.Frequency.Code - 13];
                b = FormulaBb[fMax.Frequency.Code - 13];
                c = FormulaBc[fMax.Frequency.Code - 13];
                d = FormulaBd[fMax.Frequency.Code - 13];
            }

            // A cubic in the level drop scales the band frequency; with the first set A entries
            // and a drop of 10, the factor is about 1.0739.
            var actualFrequency =
                (fundamentalFrequency * (a + (b * value) + (c * Math.Pow(value, 2)) + (d * Math.Pow(value, 3))));

            // Rounded to two decimals and marked valid.
            return new MeasuredFrequency(Math.Round(actualFrequency, 2), true);
        }

        /// <summary>
        /// Coefficients a to d of set A, used when the upper neighbour is at least as loud as the
        /// lower one; one entry per band code from 13 to 42.
        /// </summary>
        private static readonly double[] FormulaAa =
        {
            1.121684111, 1.121684111, 1.121734334, 1.121698308, 1.121739857, 1.121620295, 1.121678269, 1.12165527,
            1.121838104, 1.121734724, 1.121708664, 1.121657381, 1.122015929, 1.121734003, 1.121650928, 1.121516548,
            1.121469558, 1.122301248, 1.121516548, 1.121563549, 1.122074673, 1.121791357, 1.121473881, 1.12223286,
            1.121480269, 1.121520177, 1.122514956, 1.121480269, 1.121857259, 1.12124815
        };

        private static readonly double[] FormulaAb =
        {
            -0.003101154, -0.003101154, -0.00311497, -0.003142809, -0.003067179, -0.003210559, -0.003178788, -0.003268775,
            -0.003022192, -0.003165043, -0.003276374, -0.003315119, -0.002829042, -0.002980563, -0.003159738, -0.00322333,
            -0.003337326, -0.002806526, -0.00322333, -0.003215124, -0.002823634, -0.003235904, -0.003196162, -0.002909981,
            -0.003220504, -0.003379077, -0.003020918, -0.003220504, -0.003254786, -0.00350884
        };

        private static readonly double[] FormulaAc =
        {
            -0.000181777, -0.000181777, -0.000187061, -0.000178102, -0.000193285, -0.00017052, -0.000181796, -0.000178715,
            -0.000162205, -0.000154716, -0.000157611, -0.000187014, -0.000182296, -0.000174766, -0.000162908, -0.000166744,
            -0.000204252, -0.000204199, -0.000166744, -0.000219315, -0.000198481, -0.000169438, -0.000206423, -0.000192852,
            -0.000167151, -0.000183138, -0.000183855, -0.000167151, -0.000201073, -0.000258048
        };

        private static readonly double[] FormulaAd =
        {
            1.43933e-06, 1.43933e-06, 1.74087e-06, 1.26583e-06, 1.81115e-06, 9.39558e-07, 1.30953e-06, 1.27123e-06,
            1.43155e-06, 1.15843e-06, 1.09144e-06, 1.81732e-06, 2.02504e-06, 1.86794e-06, 1.46659e-06, 1.21724e-06,
            2.43196e-06, 2.56078e-06, 1.21724e-06, 2.86916e-06, 2.34211e-06, 1.35351e-06, 2.13571e-06, 2.26177e-06,
            1.3522e-06, 1.43704e-06, 2.04791e-06, 1.3522e-06, 2.22454e-06, 3.41166e-06
        };

        /// <summary>
        /// Coefficients of set B, used when the lower neighbour is louder; indexed the same way as
        /// set A.
        /// </summary>
        private static readonly double[] FormulaBa =
        {
            0.891490327, 0.891491414, 0.891490295, 0.891459892, 0.891491948, 0.891491604, 0.89135472, 0.891513879, 0.891483796,
            0.891471964, 0.891406564, 0.891362626, 0.89156027, 0.89153356, 0.891358806, 0.891444609, 0.891195728, 0.891310557,
            0.892537638, 0.891195851, 0.891337486, 0.892353403, 0.891446114, 0.891336171, 0.892397697, 0.891195851, 0.891336171,
            0.892320975, 0.891241617, 0.89159822, 0.891328855
        };

        private static readonly double[] FormulaBb =
        {
            0.002553834, 0.002552923, 0.002554008, 0.002517708, 0.002595476, 0.002596053, 0.002729313, 0.002661248, 0.002532137,
            0.002501794, 0.002451906, 0.002438551, 0.002495115, 0.002625279, 0.002512962, 0.002533401, 0.002478979, 0.002385352,
            0.00265426, 0.002478752, 0.002412039, 0.002671433, 0.002473479, 0.002413355, 0.002657743, 0.002478752, 0.002413355,
            0.002646692, 0.002595453, 0.002511414, 0.002439577
        };

        private static readonly double[] FormulaBc =
        {
            0.000134939, 0.000135108, 0.000134922, 0.000144963, 0.00013005, 0.000129973, 0.00011748, 0.000115811, 0.000130721,
            0.000128297, 0.000168, 0.00016821, 0.000147066, 0.000123234, 0.000159992, 0.000151523, 0.000160243, 0.000165913,
            6.36991e-05, 0.000160271, 0.00015839, 6.88821e-05, 0.000150978, 0.000158199, 7.38096e-05, 0.000160271, 0.000158199,
            8.20366e-05, 0.00014638, 0.000143834, 0.000125958
        };

        private static readonly double[] FormulaBd =
        {
            6.31222e-07, 6.27595e-07, 6.32019e-07, 1.24208e-07, 6.55415e-07, 6.57896e-07, 8.78604e-07, 1.09438e-06, 4.72506e-07,
            4.5923e-07, 6.30051e-08, -4.0286e-07, -3.57579e-07, -2.83746e-06, 5.7985e-07, 6.71763e-07, -1.96383e-07, -1.34781e-06,
            -1.46112e-06, -1.97389e-07, -9.67182e-07, -1.60023e-06, 2.70007e-07, -9.62923e-07, -1.70879e-06, -1.97389e-07,
            -9.62923e-07, -1.91831e-06, 1.96724e-07, -5.21944e-07, -1.46702e-06
        };
    }
}
