/*
 * Carries data for docking events: one class pairs a docking page with an index, the other a
 * docking form with an index, each set once in the constructor and exposed read-only.
 */
using System;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public class DockingPageEventArgs : EventArgs
    {
        private IDockingPage page;
        /// <summary>
        /// The constructor always overwrites this -1 initializer with the caller's index, so -1 is
        /// never observed.
        /// </summary>
        private int index = -1;

        public DockingPageEventArgs(IDockingPage page, int index)
        {
            this.page = page;
            this.index = index;
        }

        public IDockingPage Page
        {
            get { return page; }
        }

        public int Index
        {
            get { return index; }
        }
    }

    public class DockingFormEventArgs : EventArgs
    {
        private DockingForm form;
        /// <summary>
        /// As with the page class, the constructor always replaces this -1 with the passed index.
        /// </summary>
        private int index = -1;

        public DockingFormEventArgs(DockingForm form, int index)
        {
            this.form = form;
            this.index = index;
        }

        public DockingForm Form
        {
            get { return form; }
        }

        public int Index
        {
            get { return index; }
        }
    }
}
