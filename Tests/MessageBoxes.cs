/*
 * Answers the message boxes that code under test shows. Under Mono a message box is a form in
 * Application.OpenForms; a WinForms timer ticks inside its modal loop and closes it with the
 * chosen answer.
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
            using (var timer = new Timer { Interval = 20 })
            {
                timer.Tick += (sender, args) =>
                {
                    foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().FullName.Contains("MessageBox")).ToList())
                    {
                        captions.Add(box.Text);
                        box.DialogResult = answer;
                    }
                };
                timer.Start();
                action();
            }

            return captions;
        }
    }
}
