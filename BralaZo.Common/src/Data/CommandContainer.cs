/*
 * Base for setup objects that carry command lists keyed by measuring device.
 */
using System.Collections.Generic;
using BralaZo.Common.Settings;

namespace BralaZo.Common.Data;

public abstract class CommandContainer
{
    public Dictionary<MeasuringDevice, List<ICommand>> Commands;

    public List<ICommand> GetCommands(MeasuringDevice deviceType)
    {
        if (!Commands.ContainsKey(deviceType))
            return new List<ICommand>();

        // Returns the stored list itself, so changes to it alter the container.
        return Commands[deviceType];
    }
}
