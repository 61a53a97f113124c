/*
 * Wraps one unit of queued device work: the delegate the worker thread runs, and whether the work
 * survives when auto-fetch is switched off.
 */
using System;

namespace BralaZo.Business
{
    /// <summary>
    ///     Bralazo action class.
    /// </summary>
    public class NorAction
    {
        public Action Action { get; }

        /// <summary>
        /// Important actions are kept when the queue drops pending fetch work.
        /// </summary>
        public bool IsImportant { get; }

        /// <summary>
        ///     Initializes a new instance of the <see cref="BralaZo.Business.NorAction" /> class.
        /// </summary>
        /// <param name="action">Action.</param>
        /// <param name="isImportant">Is important.</param>
        public NorAction(Action action, bool isImportant = false)
        {
            Action = action;
            IsImportant = isImportant;
        }
    }
}
