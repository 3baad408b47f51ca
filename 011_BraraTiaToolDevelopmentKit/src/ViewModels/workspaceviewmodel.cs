/*
 * Adds disposal and a collection of command bindings to the view model base. Subclasses register
 * bindings that a view can attach, and release their resources by overriding OnDispose.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

namespace BraraTia.ToolDevelopmentKit.ViewModels
{
	[SuppressMessage("Microsoft.Naming", "CA1710", Justification = "The name is self-explanatory.")]
	public abstract class WorkspaceViewModel : ViewModel, IDisposable
	{
		protected WorkspaceViewModel()
		{
			_commandBindings = new CommandBindingCollection();
		}

		~WorkspaceViewModel()
		{
			Dispose(false);
		}

		public CommandBindingCollection CommandBindings
		{
			get
			{
				return _commandBindings;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// OnDispose runs only for an explicit Dispose call, never from the finalizer. _disposed
		/// makes any later call return at once.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (_disposed)
			{
				return;
			}

			if (disposing)
			{
				OnDispose();
			}

			_disposed = true;
		}

		protected virtual void OnDispose()
		{
		}

		protected void RegisterCommandBinding(ICommand command, ExecutedRoutedEventHandler executed)
		{
			RegisterCommandBinding(command, executed, null);
		}

		/// <summary>
		/// canExecute may be null, and the two-argument overload passes exactly that.
		/// </summary>
		protected void RegisterCommandBinding(ICommand command, ExecutedRoutedEventHandler executed, CanExecuteRoutedEventHandler canExecute)
		{
			CommandBindings.Add(new CommandBinding(command, executed, canExecute));
		}

		readonly CommandBindingCollection _commandBindings;
		bool _disposed;
	}
}
