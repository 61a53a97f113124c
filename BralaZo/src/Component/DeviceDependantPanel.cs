/*
 * Panel that holds the measuring devices it is displayed for.
 */
using System.Windows.Forms;
using BralaZo.Common.Settings;

namespace BralaZo.Component
{
  public class DeviceDependantPanel : Panel
  {
    public MeasuringDevice[] DevicesThisIsDisplayedFor { get; set; }
  }
}
