/*
 * Starting the controller on settings that don't validate stops the start with the file's error.
 */
using BralaZo.Business;
using BralaZo.Business.Exceptions;
using Xunit;

namespace BralaZo.Tests
{
    public class ControllerTests
    {
        [Fact]
        public void BrokenSettingsStopInit()
        {
            var folder = DataFolder.Create();
            System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "Settings.json"), "{ \"FileVersion\": 0 }");

            Assert.Throws<FileOperationException>(() => new BralaZoController().Init());
        }
    }
}
