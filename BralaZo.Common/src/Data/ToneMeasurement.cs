/*
 * A named tone measurement holding channel measurements and commands; ToString gives the name.
 */
using System.Collections.Generic;

namespace BralaZo.Common.Data;

public class ToneMeasurement : CommandContainer
{
    public string Name { get; set; }

    public List<ChannelMeasurement> ChannelMeasurements { get; set; }

    public override string ToString()
    {
        return Name;
    }
}
