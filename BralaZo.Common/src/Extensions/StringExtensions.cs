/*
 * Replaces a null string with the shared "-" display placeholder, and opens a document path in the
 * program the desktop associates with it.
 */
using System;
using System.Diagnostics;

namespace BralaZo.Common.Extensions;

public static class StringExtensions
{
    public static string ToDisplayString(this string? value)
    {
        return value ?? GlobalVariables.DefaultDisplayValue;
    }

    /// <summary>
    /// Mono opens no document through the shell, so on Unix the path goes to the desktop's opener,
    /// xdg-open, with forward slashes, as it knows no backslash paths.
    /// </summary>
    public static void OpenDocument(this string path)
    {
        if (Environment.OSVersion.Platform == PlatformID.Unix)
            Process.Start("xdg-open", "\"" + path.Replace('\\', '/') + "\"");
        else
            Process.Start(path);
    }
}
