/*
 * Starting the controller as the program does: settings, tables and Vendor file from the shipped
 * defaults, the dongle check in demo mode, and the meter driver from the settings.
 */
using System.Windows.Forms;
using BralaZo.Business;
using BralaZo.Business.Exceptions;
using Xunit;

namespace BralaZo.Tests
{
    public class ControllerTests
    {
        [Fact]
        public void InitWarnsOfDemoModeAndLoadsEverything()
        {
            DataFolder.Create();
            var controller = new BralaZoController();

            var boxes = MessageBoxes.Answer(DialogResult.OK, controller.Init);

            Assert.Equal(new[] { "Software protection dongle not found" }, boxes);
            Assert.NotEmpty(controller.Settings.Devices);
            Assert.NotEmpty(controller.CorrectionTables);
            Assert.NotEmpty(controller.HearingLevelTables);
            Assert.NotEmpty(controller.VendorInfo);
            Assert.NotNull(controller.MeasurementController);
        }

        [Fact]
        public void BrokenSettingsStopInit()
        {
            var folder = DataFolder.Create();
            System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "Settings.json"), "{ \"FileVersion\": 0 }");

            Assert.Throws<FileOperationException>(() => new BralaZoController().Init());
        }
    }
}
