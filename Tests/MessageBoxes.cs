/*
 * Answers the message boxes and other modal windows that code under test shows. Under Mono a
 * message box is a form in Application.OpenForms; a WinForms timer ticks inside its modal loop and
 * closes it with the chosen answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BralaZo.Tests
{
    internal static class MessageBoxes
    {
        /// <summary>
        /// Runs the action, answers every message box it shows with the given result and returns
        /// the captions of those boxes in order.
        /// </summary>
        public static List<string> Answer(DialogResult answer, Action action)
        {
            var captions = new List<string>();
            Answer(form => form.GetType().FullName.Contains("MessageBox"), box =>
            {
                captions.Add(box.Text);
                box.DialogResult = answer;
            }, action);
            return captions;
        }

        /// <summary>
        /// Runs the action and hands each open window that matches, once, to answer, which must
        /// close it. Returns how many were answered.
        /// </summary>
        public static int Answer(Func<Form, bool> which, Action<Form> answer, Action action)
        {
            var answered = new HashSet<Form>();
            using (var timer = new Timer { Interval = 20 })
            {
                timer.Tick += (sender, args) =>
                {
                    foreach (var form in Application.OpenForms.Cast<Form>().Where(f => which(f) && !answered.Contains(f)).ToList())
                    {
                        answered.Add(form);
                        answer(form);
                    }
                };
                timer.Start();
                action();
            }

            return answered.Count;
        }
    }
}
