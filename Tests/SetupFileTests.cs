/*
 * Opening and saving setup files through BralaZoController: commands survive a round trip, and a
 * file that does not validate leaves the open setup in place.
 */
using System.Collections.Generic;
using System.IO;
using BralaZo.Business;
using BralaZo.Business.Exceptions;
using BralaZo.Common.Data;
using BralaZo.Common.Settings;
using BralaZo.IO.Serialization;
using Xunit;

namespace BralaZo.Tests
{
    public class SetupFileTests
    {
        /// <summary>
        /// Each xUnit test gets a new instance of this class and so its own folder with a random
        /// name under the temp path, keeping the files of one test apart from another's.
        /// </summary>
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        /// <summary>
        /// Serializes the setup with JsonFile and returns the FileName it reports after SaveAs,
        /// which is the path handed to LoadSetup.
        /// </summary>
        private string Write(AudiometerCalibration setup, string name)
        {
            var file = new JsonFile(typeof(AudiometerCalibration)) { Data = setup };
            file.SaveAs(Path.Combine(_folder, name));
            return file.FileName;
        }

        [Fact]
        public void SavedSetupOpensWithItsCommands()
        {
            var setup = Samples.Setup();
            // Replaces the Nor150 command list with one serial command, so each of its fields can
            // be checked after saving and loading again.
            setup.Commands[MeasuringDevice.Nor150] = new List<ICommand> { new SerialCommand { Command = "SW", Value = "1", Timeout = 200, IsCrucial = true } };
            var controller = new BralaZoController();
            controller.LoadSetup(Write(setup, "Booth.nas"));

            // The setup is changed inside the controller after the first load, so reading
            // "Customer" back shows that SaveSetup wrote the second file.
            controller.CurrentSetup.Info.Customer = "Customer";
            var saved = Path.Combine(_folder, "Booth.nam");
            controller.SaveSetup(saved);
            controller.LoadSetup(saved);

            // CurrentFileName holds the name without folder or extension: saving to Booth.nam
            // gives "Booth".
            Assert.Equal("Booth", controller.CurrentFileName);
            Assert.Equal("Customer", controller.CurrentSetup.Info.Customer);
            var command = Assert.IsType<SerialCommand>(Assert.Single(controller.CurrentSetup.GetCommands(MeasuringDevice.Nor150)));
            // The command's ToString joins Command and Value: "SW" and "1" give "SW1".
            Assert.Equal("SW1", command.ToString());
            Assert.Equal(200, command.Timeout);
            Assert.True(command.IsCrucial);
        }

        [Fact]
        public void BrokenSetupIsRolledBack()
        {
            var controller = new BralaZoController();
            controller.LoadSetup(Write(Samples.Setup(), "Good.nas"));
            var broken = Samples.Setup();
            // FileVersion 0 fails validation (ValidatorTests expects FilePropertyMissingException
            // for it), and LoadSetup reports that as FileOperationException.
            broken.FileVersion = 0;
            var brokenFile = Write(broken, "Broken.nas");

            Assert.Throws<FileOperationException>(() => controller.LoadSetup(brokenFile));
            // The name and FileVersion 1 from Good.nas show that the controller still holds the
            // setup loaded before the failure.
            Assert.Equal("Good", controller.CurrentFileName);
            Assert.Equal(1, controller.CurrentSetup.FileVersion);

            // A path with no file behind it fails the same way and also keeps Good.nas open.
            Assert.Throws<FileOperationException>(() => controller.LoadSetup(Path.Combine(_folder, "Missing.nas")));
            Assert.Equal("Good", controller.CurrentFileName);
        }
    }
}
