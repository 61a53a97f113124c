/*
 * Replaces a null string with the shared "-" display placeholder.
 */
namespace BralaZo.Common.Extensions;

public static class StringExtensions
{
    public static string ToDisplayString(this string? value)
    {
        return value ?? GlobalVariables.DefaultDisplayValue;
    }
}
