/*
 * Per-device settings: microphone correction table name, calibration and hearing level settings,
 * filter and correction table selections, with a Clone for editing a copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BralaZo.Common.Settings;

public class DeviceSettings : ICloneable
{
    public string Name { get; set; }
    public string MicrophoneCorrectionTable { get; set; }
    public CalibrationSettings Calibration { get; set; }
    public HearingLevel HearingLevel { get; set; }
    public List<FilterSelection> Filters { get; set; }
    public List<CorrectionTableSelection> CorrectionTables { get; set; }

    public object Clone()
    {
        // Each nested object and list entry is copied through its own Clone, so all four must be
        // non-null; strings are shared, being immutable.
        return new DeviceSettings
        {
            Name = Name,
            MicrophoneCorrectionTable = MicrophoneCorrectionTable,
            Calibration = (CalibrationSettings)Calibration.Clone(),
            HearingLevel = (HearingLevel)HearingLevel.Clone(),
            Filters = new List<FilterSelection>(Filters.Select((f) => f.Clone()).Cast<FilterSelection>()),
            CorrectionTables = new List<CorrectionTableSelection>(CorrectionTables.Select((t) => t.Clone()).Cast<CorrectionTableSelection>())
        };
    }
}
