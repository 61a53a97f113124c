/*
 * The rules that measured values rest on: deviation with corrections, distortion and actual
 * frequency from a band spectrum, and the linearity rules.
 */
using System.Collections.Generic;
using System.Linq;
using BralaZo.Business;
using BralaZo.Common.Data;
using BralaZo.Common.Measurement;
using Xunit;

namespace BralaZo.Tests
{
    /// <summary>
    /// Each test calls the static Calculations methods directly, on band spectra from Spectrum and
    /// linearity entries from Entry, with no window or data folder.
    /// </summary>
    public class CalculationsTests
    {
        /// <summary>
        /// Builds one FrequencyValue per (band code, level) pair, in the given order and always
        /// with status Ok; a test that needs another status replaces an entry afterwards.
        /// </summary>
        private static FrequencyValue[] Spectrum(params (int code, double level)[] bands)
        {
            return bands.Select(b => new FrequencyValue(new SoundPressureLevel(b.level, SoundPressureLevelStatus.Ok), new Frequency(b.code))).ToArray();
        }

        [Fact]
        public void DeviationAddsMicrophoneCorrectionAndRemovesCorrection()
        {
            // The result must be 94.6 − 94.0 − 0.3 + 0.2 = 0.5 to six decimals, so the third
            // argument is subtracted and the fourth added; the other way round would give 0.7.
            Assert.Equal(0.5, Calculations.CalculateDeviation(94.6, 94.0, 0.3, 0.2), 6);
            // Without corrections the raw difference is −0.13, yet −0.1 is expected to six
            // decimals, so the result comes back rounded to one decimal.
            Assert.Equal(-0.1, Calculations.CalculateDeviation(93.87, 94.0), 6);
        }

        [Fact]
        public void ActualFrequencyLeansToTheLouderNeighbourBand()
        {
            // Around the peak in band 30, the lower neighbour 29 is the louder one here (80
            // against 60 dB); the next spectrum swaps the two levels so the upper neighbour is
            // louder.
            var below = Calculations.CalculateActualFrequency(Spectrum((28, 40), (29, 80), (30, 90), (31, 60)));
            var above = Calculations.CalculateActualFrequency(Spectrum((28, 40), (29, 60), (30, 90), (31, 80)));

            Assert.True(below.IsValid && above.IsValid);
            Assert.InRange(below.Value.Value, 900, 999);
            Assert.InRange(above.Value.Value, 1001, 1120);
        }

        [Fact]
        public void ActualFrequencyIsInvalidWithoutAUsableNeighbour()
        {
            // With no band 29 the peak lacks its lower neighbour, and the result is invalid even
            // though band 31 is there.
            Assert.False(Calculations.CalculateActualFrequency(Spectrum((30, 90), (31, 60))).IsValid);

            var overloadedNeighbour = Spectrum((29, 60), (30, 90), (31, 60));
            // Band 31 is replaced by an Overload reading, which makes the otherwise complete
            // spectrum give an invalid result.
            overloadedNeighbour[2] = new FrequencyValue(new SoundPressureLevel(60, SoundPressureLevelStatus.Overload), new Frequency(31));
            Assert.False(Calculations.CalculateActualFrequency(overloadedNeighbour).IsValid);

            // The top band (20 kHz) leaning upwards, beyond the bands the tables cover.
            Assert.False(Calculations.CalculateActualFrequency(Spectrum((42, -1), (43, 50))).IsValid);
        }

        [Fact]
        public void DistortionComesFromTheHarmonicBands()
        {
            // 1 kHz tone at 90 dB, harmonics 2, 3 and 4 kHz (codes 33, 35, 36) at 50 dB each.
            var distortion = Calculations.CalculateDistortion(1000, Spectrum((30, 90), (33, 50), (35, 50), (36, 50)));
            // Each harmonic is 40 dB under the tone, an amplitude ratio of 0.01; three such ratios
            // combined as a root sum of squares give √3 × 1 % ≈ 1.73 %, inside this range.
            Assert.InRange(distortion.Value, 1.70, 1.74);

            // A missing harmonic band, or a fourth harmonic above the top band, gives no result.
            Assert.Null(Calculations.CalculateDistortion(1000, Spectrum((30, 90), (33, 50), (35, 50))));
            Assert.Null(Calculations.CalculateDistortion(8000, Spectrum((39, 90), (42, 50), (44, 50), (45, 50))));
        }

        /// <summary>
        /// Entry(75, 0.5) gives Name "75", Value 0.5 and MeasuredValue 75.5.
        /// </summary>
        private static LinearityData Entry(double level, double deviation)
        {
            return new LinearityData { Name = level.ToString("G"), Value = deviation, MeasuredValue = level + deviation };
        }

        [Fact]
        public void LinearityNeedsTheReferenceLevelAndOneUnbrokenRun()
        {
            var levels = new List<double> { 70, 75, 80, 85 };

            // The pair 75 and 80 passes; 70 with 80 leaves a gap at 75, and 70 with 75 lacks the
            // 80 entry, so both fail.
            Assert.True(Calculations.IsLinearityMeasurementOk(levels, new List<LinearityData> { Entry(75, 0.5), Entry(80, 0) }));
            Assert.False(Calculations.IsLinearityMeasurementOk(levels, new List<LinearityData> { Entry(70, 0.5), Entry(80, 0) }));
            Assert.False(Calculations.IsLinearityMeasurementOk(levels, new List<LinearityData> { Entry(70, 0.5), Entry(75, 0.5) }));
        }

        [Fact]
        public void LinearityDeviationLimits()
        {
            var levels = new List<double> { 70, 75, 80, 85 };

            // A 1.5 dB deviation at 75 fails where 1.1 passes, and 3.5 at 85 fails where 2.9
            // passes, so each limit lies between its pair.
            Assert.False(Calculations.IsLinearityMeasurementOk(levels, new List<LinearityData> { Entry(70, 0.2), Entry(75, 1.5), Entry(80, 0) }));
            Assert.False(Calculations.IsLinearityMeasurementOk(levels, new List<LinearityData> { Entry(80, 0), Entry(85, 3.5) }));
            Assert.True(Calculations.IsLinearityMeasurementOk(levels, new List<LinearityData> { Entry(70, 0.2), Entry(75, 1.1), Entry(80, 0), Entry(85, 2.9) }));
        }
    }
}
