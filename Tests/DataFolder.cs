/*
 * Gives each test a fresh user data folder made from the shipped defaults, as the start script
 * does on first start, and points %localappdata% at it.
 */
using System;
using System.IO;

namespace BralaZo.Tests
{
    internal static class DataFolder
    {
        /// <summary>
        /// Returns the new Valdevel\BralaZo folder.
        /// </summary>
        public static string Create()
        {
            var localAppData = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var folder = Path.Combine(localAppData, "Valdevel", "BralaZo");
            var shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProgramData");
            foreach (var file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(folder, file.Substring(shipped.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }

            Environment.SetEnvironmentVariable("localappdata", localAppData);
            return folder;
        }
    }
}
