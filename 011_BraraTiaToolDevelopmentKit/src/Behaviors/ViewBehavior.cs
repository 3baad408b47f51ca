/*
 * Records which view is shown for each ViewModel. Setting Attach on a FrameworkElement hooks
 * DataContextChanged. The first time its DataContext becomes a ViewModel, that hook is removed,
 * the pair is stored in a static map, and the behavior subscribes to the ViewModel's RequestClose.
 * RequestClose then removes both the map entry and that subscription.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using BraraTia.ToolDevelopmentKit.ViewModels;

namespace BraraTia.ToolDevelopmentKit.Behaviors
{
    public static class ViewBehavior
    {
        /// <summary>
        /// Its value is not read; a change to either true or false runs OnAttached.
        /// </summary>
        public static readonly DependencyProperty AttachProperty =
            DependencyProperty.RegisterAttached(
                "Attach", typeof(bool), typeof(ViewBehavior), new PropertyMetadata(false, OnAttached));

        /// <summary>
        /// Static map keeps the view linked last to each ViewModel alive until that ViewModel raises
        /// RequestClose.
        /// </summary>
        private static Dictionary<ViewModel, FrameworkElement> _registeredViews =
            new Dictionary<ViewModel, FrameworkElement>();

        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static bool GetAttach(FrameworkElement element)
        {
            return (bool)element.GetValue(AttachProperty);
        }

        [AttachedPropertyBrowsableForType(typeof(FrameworkElement))]
        public static void SetAttach(FrameworkElement element, bool value)
        {
            element.SetValue(AttachProperty, value);
        }

        private static void OnAttached(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement source = sender as FrameworkElement;
            Ensure.Operation.ObjectNotNull(source);

            if (DesignerProperties.GetIsInDesignMode(source))
            {
                return;
            }
            source.DataContextChanged += OnDataContextChanged;
        }

        private static void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement view = sender as FrameworkElement;
            Ensure.Operation.ObjectNotNull(view);
            // Non-ViewModel contexts, including null, leave the hook in place, so a later
            // ViewModel can still register this view.
            if (!(view.DataContext is ViewModel))
            {
                return;
            }
            // Unhooked once a ViewModel arrives, so later DataContext changes on this view are not
            // tracked.
            view.DataContextChanged -= OnDataContextChanged;

            ViewModel viewModel = view.DataContext as ViewModel;
            // A ViewModel linked to a second view before it closes keeps its one RequestClose
            // subscription, and the second view takes its place in the map.
            if (!_registeredViews.ContainsKey(viewModel))
            {
                viewModel.RequestClose += ViewModelRequestClose;
            }
            _registeredViews[viewModel] = view;
        }

        static void ViewModelRequestClose(object sender, System.EventArgs e)
        {
            ViewModel vModel = sender as ViewModel;
            Ensure.Operation.ObjectNotNull(vModel);
            // Unsubscribing here ends tracking for this ViewModel; it is tracked again only if
            // another attached view receives it as DataContext.
            vModel.RequestClose -= ViewModelRequestClose;

            FrameworkElement view = _registeredViews[vModel];
            _registeredViews.Remove(vModel);
        }
    }
}
