/*
 * Event argument types for NWTabControl. The plain, cancel and swap variants extend the core
 * argument classes with the action that happened and the trigger that caused it. The drag variant
 * copies a WinForms DragEventArgs and adds the dragged tab, read from its data. Four matching
 * delegate types close the file.
 */
using System;
using System.Windows.Forms;

namespace BraraTia.SoundFoundation.Windows.Forms.Windowless
{
    /// <summary>
    /// A tab event of NWTabControl.Core: the tab, its index, what happened and what caused it.
    /// </summary>
    public class NWTabControlEventArgs : NWTabControl.CoreEventArgs
    {
        /// <summary>
        /// Set once in the constructor; the base class receives the tab and its index.
        /// </summary>
        private NWTabControl.Action _action;
        private NWTabControl.ActionTrigger _trigger;

        public NWTabControlEventArgs(NWTabControl.Tab tab, int tabIndex, NWTabControl.Action action, NWTabControl.ActionTrigger trigger)
            : base(tab, tabIndex)
        {
            _action = action;
            _trigger = trigger;
        }

        public NWTabControl.Action Action { get { return _action; } }

        public NWTabControl.ActionTrigger Trigger { get { return _trigger; } }
    }

    public class NWTabControlCancelEventArgs : NWTabControl.CoreCancelEventArgs
    {
        private NWTabControl.Action _action;
        private NWTabControl.ActionTrigger _trigger;

        /// <summary>
        /// Mirrors NWTabControlEventArgs field for field; only the base class differs.
        /// </summary>
        public NWTabControlCancelEventArgs(NWTabControl.Tab tab, int tabIndex, NWTabControl.Action action, NWTabControl.ActionTrigger trigger)
            : base(tab, tabIndex)
        {
            _action = action;
            _trigger = trigger;
        }

        public NWTabControl.Action Action { get { return _action; } }

        public NWTabControl.ActionTrigger Trigger { get { return _trigger; } }
    }

    public class NWTabControlSwapEventArgs : NWTabControl.CoreSwapEventArgs
    {
        private NWTabControl.ActionTrigger _trigger;

        public NWTabControlSwapEventArgs(NWTabControl.Tab tab1, int tab1Index, NWTabControl.Tab tab2, int tab2Index, NWTabControl.ActionTrigger trigger)
            : base(tab1, tab1Index, tab2, tab2Index)
        {
            _trigger = trigger;
        }

        /// <summary>
        /// Not stored: a swap event always reports Swapped, whatever its trigger.
        /// </summary>
        public NWTabControl.Action Action { get { return NWTabControl.Action.Swapped; } }

        public NWTabControl.ActionTrigger Trigger { get { return _trigger; } }
    }

    /// <summary>
    /// A drag over the tab strip. Tab is the dragged tab when the data carries one; Dragged
    /// handlers may replace it and set Effect.
    /// </summary>
    public class NWTabControlDragEventArgs : DragEventArgs
    {
        /// <summary>
        /// Copies the data, key state, position, allowed effect and current effect into a new
        /// object, so setting Effect here does not change the args passed in.
        /// </summary>
        public NWTabControlDragEventArgs(DragEventArgs e)
            : base(e.Data, e.KeyState, e.X, e.Y, e.AllowedEffect, e.Effect)
        {
            // With no data, Tab stays null; it is also null when the data holds no Tab.
            if (e.Data != null)
                Tab = e.Data.GetData(typeof(NWTabControl.Tab)) as NWTabControl.Tab;
        }

        public NWTabControl.Tab Tab { get; set; }
    }

    public delegate void NWTabControlEventHandler(object sender, NWTabControlEventArgs e);

    public delegate void NWTabControlCancelEventHandler(object sender, NWTabControlCancelEventArgs e);

    public delegate void NWTabControlSwapEventHandler(object sender, NWTabControlSwapEventArgs e);

    public delegate void NWTabControlDragEventHandler(object sender, NWTabControlDragEventArgs e);
}
