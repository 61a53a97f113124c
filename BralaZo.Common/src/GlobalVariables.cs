/*
 * Constants shared across the program: display placeholder, file versions, file names and
 * extensions, and formatting and comparison settings.
 */
namespace BralaZo.Common;

public static class GlobalVariables
{
    public const string DefaultDisplayValue = "-";
    public const int SetupFileVersion = 1;
    public const int SettingsFileVersion = 1;
    /// <summary>
    /// Contains an unexpanded %localappdata% token that must go through environment variable
    /// expansion before use.
    /// </summary>
    public const string ProgramDataFolderPath = @"%localappdata%\Valdevel\BralaZo\";    
    public const string SetupExtension = ".nas"; 
    public const string MeasurementExtension = ".nam";
    public const string ValueTableExtension = ".nat";
    public const string DefaultTemplateDirectory = "Templates";
    public const string ManualFileName = "BralaZo_Manual.pdf";
    public const string VendorInfoFileName = "Vendor";
    public const string SettingsFileName = "Settings.json";
    public const string ErrorLogFileName = "Error.log";
    /// <summary>
    /// Used by the IsEqual overloads as an exclusive bound.
    /// </summary>
    public const double FloatingPointComparisonTolerance = 0.01;
    public const double LinearityCorrectionBase = 80.0;
    public const string DoubleFormat = "G";
}
