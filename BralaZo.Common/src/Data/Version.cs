/*
 * The version number that every stored file carries; Validator names its property in errors.
 */
namespace BralaZo.Common.Data;

public class Version
{
    public int FileVersion { get; set; }
}
