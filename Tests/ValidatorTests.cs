/*
 * Validator's rules for setups and settings: a file that breaks one is refused with the
 * exception that names the problem.
 */
using System.Collections.Generic;
using BralaZo.Business;
using BralaZo.Business.Exceptions;
using BralaZo.Common.Data;
using BralaZo.Common.Settings;
using Xunit;

namespace BralaZo.Tests
{
    public class ValidatorTests
    {
        [Fact]
        public void SetupRules()
        {
            // The unchanged sample passes, so each exception below comes from the single change
            // made just before it.
            Validator.Validate(Samples.Setup());

            var setup = Samples.Setup();
            setup.FileVersion = 0;
            Assert.Throws<FilePropertyMissingException>(() => Validator.Validate(setup));

            setup = Samples.Setup();
            // A frequency of 1000.005 is refused as a duplicate of one already in the sample
            // rather than accepted as a new value.
            setup.Frequencies.Add(new FrequencyData { Value = 1000.005 });
            Assert.Throws<FilePropertyDuplicateValueException>(() => Validator.Validate(setup));

            setup = Samples.Setup();
            setup.Frequencies.Add(new FrequencyData { Value = 20000.5 });
            // A frequency of 20000.5 is refused as an invalid value, not as a duplicate.
            Assert.Throws<FilePropertyInvalidValueException>(() => Validator.Validate(setup));

            setup = Samples.Setup();
            // The sample's linearity levels already include 70, so adding it again counts as a
            // duplicate.
            setup.Linearity.Levels.Add(70);
            Assert.Throws<FilePropertyDuplicateValueException>(() => Validator.Validate(setup));

            setup = Samples.Setup();
            // An extra measurement whose active tone measurements list "Speech" is refused as an
            // invalid value.
            setup.AdditionalMeasurements.Add(new ExtraMeasurement { Name = "Speech", ActiveToneMeasurements = new List<string> { "Speech" } });
            Assert.Throws<FilePropertyInvalidValueException>(() => Validator.Validate(setup));
        }

        [Fact]
        public void DeviceRules()
        {
            var setup = Samples.Setup();
            // The channel measurement is left without FrequencyData and AdditionalData, which the
            // validator reports as missing properties.
            var tone = new ToneMeasurement { Name = "Tone", Commands = new Dictionary<MeasuringDevice, List<ICommand>>(), ChannelMeasurements = new List<ChannelMeasurement> { new ChannelMeasurement { Name = "Left" } } };
            setup.Devices.Add(new Device { Name = "Headphone", AttenuatorData = new List<Data>(), Commands = new Dictionary<MeasuringDevice, List<ICommand>>(), ToneMeasurements = new List<ToneMeasurement> { tone } });
            Assert.Throws<FilePropertyMissingException>(() => Validator.Validate(setup));

            // Empty lists are enough to pass: only an absent list counts as missing, not one with
            // no entries.
            tone.ChannelMeasurements[0].FrequencyData = new List<DataWithDistortion>();
            tone.ChannelMeasurements[0].AdditionalData = new List<Data>();
            Validator.Validate(setup);

            // A second device named "Headphone" is a duplicate even though it has no tone
            // measurements of its own.
            setup.Devices.Add(new Device { Name = "Headphone", AttenuatorData = new List<Data>(), Commands = new Dictionary<MeasuringDevice, List<ICommand>>(), ToneMeasurements = new List<ToneMeasurement>() });
            Assert.Throws<FilePropertyDuplicateValueException>(() => Validator.Validate(setup));
        }

        [Fact]
        public void SettingsRules()
        {
            // The sample settings pass, so each failure below comes from one changed value.
            Validator.Validate(Samples.Settings());

            var settings = Samples.Settings();
            // Filter.Off for speech is refused as an invalid value.
            settings.Speech.Filter = Filter.Off;
            Assert.Throws<FilePropertyInvalidValueException>(() => Validator.Validate(settings));

            settings = Samples.Settings();
            // A speech duration of 0 is refused as an invalid value.
            settings.Speech.Duration = 0;
            Assert.Throws<FilePropertyInvalidValueException>(() => Validator.Validate(settings));

            settings = Samples.Settings();
            // A linearity sensitivity of 16 is refused as an invalid value.
            settings.Linearity.Sensitivity = 16;
            Assert.Throws<FilePropertyInvalidValueException>(() => Validator.Validate(settings));

            settings = Samples.Settings();
            // A baud rate of 0 is refused as an invalid value.
            settings.Connection.Baudrate = 0;
            Assert.Throws<FilePropertyInvalidValueException>(() => Validator.Validate(settings));

            settings = Samples.Settings();
            // A null default setup path counts as missing, unlike the out-of-range values above,
            // which count as invalid.
            settings.Paths.DefaultSetup = null;
            Assert.Throws<FilePropertyMissingException>(() => Validator.Validate(settings));
        }
    }
}
