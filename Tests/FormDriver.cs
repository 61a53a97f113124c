/*
 * Drives the main window as a user does, in place of mouse and keyboard: starts it on a fresh data
 * folder, calls its private handlers and methods by reflection, and answers the modal dialogs
 * (settings, about, table name, folder picker) that a handler opens.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BralaZo.Business;

namespace BralaZo.Tests
{
    internal static class FormDriver
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Starts the program's main window on a fresh data folder (the demo-mode warning answered)
        /// and returns that folder.
        /// </summary>
        public static MainForm Start(out string folder)
        {
            folder = DataFolder.Create();
            return Open();
        }

        /// <summary>
        /// Starts the main window on the data folder %localappdata% points at now, such as a meter
        /// stand-in's.
        /// </summary>
        public static MainForm Open()
        {
            MainForm form = null;
            MessageBoxes.Answer(DialogResult.OK, () => form = new MainForm());
            return form;
        }

        public static BralaZoController Controller(this MainForm form) => form.Get<BralaZoController>("_controller");

        public static T Get<T>(this object target, string field) => (T)target.GetType().GetField(field, Members).GetValue(target);

        public static void Set(this object target, string field, object value) => target.GetType().GetField(field, Members).SetValue(target, value);

        /// <summary>
        /// Calls a private method; exceptions come out unwrapped.
        /// </summary>
        public static object Call(this object target, string method, params object[] args)
        {
            try
            {
                return target.GetType().GetMethods(Members).Single(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>
        /// Calls an event handler such as btnSave_Click as a click does.
        /// </summary>
        public static void Handle(this object target, string handler) => target.Call(handler, target, EventArgs.Empty);

        /// <summary>
        /// Runs the action and hands every window titled caption that it shows to answer, which
        /// must close it. Returns how many were shown.
        /// </summary>
        public static int AnswerDialog(string caption, Action<Form> answer, Action action) =>
            MessageBoxes.Answer(f => f.Text == caption && f.Visible, answer, action);
    }
}
