/*
 * Kinds of measuring instrument, used as keys for the per-device command lists.
 */
namespace BralaZo.Common.Settings;

public enum MeasuringDevice
{
    Nor140,
    Nor145,
    Nor150
}
