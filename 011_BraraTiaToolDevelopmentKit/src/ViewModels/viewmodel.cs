/*
 * Base class for view models. CloseCommand and Close both run the OnClose hook and then raise
 * RequestClose, so a view can close itself when asked. A debug-only check reports property names
 * the object lacks.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;

using BraraTia.ToolDevelopmentKit.Commands;
using BraraTia.ToolDevelopmentKit.ComponentModel;

namespace BraraTia.ToolDevelopmentKit.ViewModels
{
	[SuppressMessage("Microsoft.Naming", "CA1710", Justification = "The name is self-explanatory.")]
	public abstract class ViewModel : ObservableObject, IWeakEventListener
	{
		protected ViewModel()
		{
			_closeCommand = new DelegateCommand(Close);
		}

		public event EventHandler RequestClose;

		public ICommand CloseCommand
		{
			get
			{
				return _closeCommand;
			}
		}

		protected virtual bool ThrowOnInvalidPropertyName
		{
			get;
			private set;
		}

		/// <summary>
		/// Because of Conditional("DEBUG"), calls to this method are removed from other builds.
		/// TypeDescriptor looks at the runtime type, so properties declared by subclasses are found
		/// too.
		/// </summary>
		[Conditional("DEBUG")]
		[DebuggerStepThrough]
		public void VerifyPropertyName(string propertyName)
		{
			// 伺那偉属性が存在するかどうかを検証。

			if (TypeDescriptor.GetProperties(this)[propertyName] == null)
			{
				string message = "Invalid property name: " + propertyName;

				if (ThrowOnInvalidPropertyName)
				{
					throw new Exception(message);
				}
			}
		}

		/// <summary>
		/// Returns false, which reports the event as not handled; subclasses override this to
		/// handle the weak events they subscribe to.
		/// </summary>
		public virtual bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			return false;
		}

		public void Close()
		{
			OnClose();
			OnRequestClose();
		}

		protected virtual void OnRequestClose()
		{
			// The handler is copied to a local first, so an unsubscribe between the null check and
			// the call cannot leave a null delegate.
			EventHandler handler = RequestClose;

			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		protected virtual void OnClose()
		{
		}

		readonly ICommand _closeCommand;
	}
}
