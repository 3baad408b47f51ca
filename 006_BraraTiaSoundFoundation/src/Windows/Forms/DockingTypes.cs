using System;
using System.Drawing;
using System.Windows.Forms;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// Where a docking page lives: in the container's tab control or in its own floating form.
    /// </summary>
    public enum DockingPageState
    {
        Docked,
        Floating,
    }

    /// <summary>
    /// A page that can be embedded in a form and told whether it and its window are active.
    /// </summary>
    public interface IEmbeddedPage
    {
        bool Active { get; set; }

        bool WindowActive { get; set; }
    }

    /// <summary>
    /// A tab page of a DockingFormContainer that can be docked or floated.
    /// </summary>
    public interface IDockingPage : INTabPage, IEmbeddedPage
    {
        DockingFormContainer DockContainer { get; set; }

        DockingPageState DockState { get; set; }

        bool DockVisible { get; set; }

        Rectangle FloatingBounds { get; set; }

        bool Closable { get; }

        event EventHandler DockStateChanged;

        event EventHandler DockVisibleChanged;

        bool IsEnableDockingState(DockingPageState state);
    }

    /// <summary>
    /// Base form of the floating forms.
    /// </summary>
    public class NForm : Form
    {
    }

    public delegate void DockingPageEventHandler(object sender, DockingPageEventArgs e);

    public delegate void DockingFormEventHandler(object sender, DockingFormEventArgs e);
}
