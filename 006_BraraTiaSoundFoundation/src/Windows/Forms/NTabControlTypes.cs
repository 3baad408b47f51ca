using System;
using BraraTia.SoundFoundation.Windows.Forms.Windowless;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// A page of an NTabControl.
    /// </summary>
    public interface INTabPage : NWTabControl.ITabPage
    {
    }

    /// <summary>
    /// Tab placement. The minimized styles lie in 100..105, where pages stay hidden (NTabPage),
    /// and run MinimizedTopTab..MinimizedRightTab (DockingFormContainerTabControl.Minimized).
    /// </summary>
    public enum NTabControlStyle
    {
        NormalTopTab = 0,
        NormalBottomTab = 1,
        NormalLeftTab = 2,
        NormalRightTab = 3,
        NormalMinimizableTopTab = 4,
        NormalMinimizableBottomTab = 5,
        MinimizedTopTab = 100,
        MinimizedBottomTab = 101,
        MinimizedLeftTab = 102,
        MinimizedRightTab = 103,
    }

    /// <summary>
    /// The members of NWTabControl.Action, in the same order (the event args cast one to the other).
    /// </summary>
    public enum NTabControlAction
    {
        Inserted,
        Removed,
        Swapped,
        Closing,
        Closed,
        Selecting,
        Selected,
        Deselecting,
        Deselected,
        ContextMenuShown,
    }

    public delegate void NTabControlEventHandler(object sender, NTabControlEventArgs e);

    public delegate void NTabControlCancelEventHandler(object sender, NTabControlCancelEventArgs e);

    public delegate void NTabControlSwapEventHandler(object sender, NTabControlSwapEventArgs e);

    public delegate void NTabControlDragEventHandler(object sender, NTabControlDragEventArgs e);
}
