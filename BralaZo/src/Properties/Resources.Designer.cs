/*
 * Strongly typed access to the button images in Resources.resx, which the build compiles into the
 * manifest resource BralaZo.Properties.Resources.resources. The images there are blank
 * placeholders.
 */
using System.Drawing;
using System.Resources;

namespace BralaZo.Properties
{
    internal static class Resources
    {
        private static readonly ResourceManager ResourceManager = new ResourceManager("BralaZo.Properties.Resources", typeof(Resources).Assembly);

        internal static Bitmap Checkmark_32 => (Bitmap) ResourceManager.GetObject(nameof(Checkmark_32));

        internal static Bitmap Delete_32 => (Bitmap) ResourceManager.GetObject(nameof(Delete_32));

        internal static Bitmap Incoming_Data_32 => (Bitmap) ResourceManager.GetObject(nameof(Incoming_Data_32));

        internal static Bitmap Pause_32 => (Bitmap) ResourceManager.GetObject(nameof(Pause_32));

        internal static Bitmap Play_32 => (Bitmap) ResourceManager.GetObject(nameof(Play_32));

        internal static Bitmap Refresh_32 => (Bitmap) ResourceManager.GetObject(nameof(Refresh_32));

        internal static Bitmap Search_32 => (Bitmap) ResourceManager.GetObject(nameof(Search_32));
    }
}
