/*
 * Pauses and resumes repainting of a Windows Forms control through the Win32 redraw message,
 * lists every nested child control, and removes child controls with their resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BralaZo.Common.Extensions;

public static class ControlExtensions
{
    private const int WM_SETREDRAW = 11;

    [DllImport("user32.dll", EntryPoint = "SendMessage")]
    internal static extern int SendMessage(IntPtr hWnd, int wMsg, bool wParam, int lParam);

    /// <summary>
    /// Must be paired with ResumeDrawing, or the control stays unpainted.
    /// </summary>
    public static void SuspendDrawing(this Control control)
    {
        SendMessage(control.Handle, WM_SETREDRAW, false, 0);
    }

    public static void ResumeDrawing(this Control control)
    {
        SendMessage(control.Handle, WM_SETREDRAW, true, 0);
        // Forces a repaint, since changes made while drawing was suspended were not drawn.
        control.Refresh();
    }

    public static IEnumerable<Control> GetAllControls(this Control control)
    {
        // All direct children come first, then the descendants of each child in turn.
        return control.Controls.Cast<Control>().Concat(control.Controls.Cast<Control>().SelectMany(c => c.GetAllControls()));
    }

    /// <summary>
    /// Removes every child control and disposes it, which Controls.Clear alone does not.
    /// </summary>
    public static void ClearAndDisposeControls(this Control control)
    {
        var children = control.Controls.Cast<Control>().ToList();
        control.Controls.Clear();
        children.ForEach(c => c.Dispose());
    }
}
