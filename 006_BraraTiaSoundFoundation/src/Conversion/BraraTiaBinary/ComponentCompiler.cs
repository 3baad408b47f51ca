using System.Collections.Generic;
using System.Linq;
using System.IO;

using BraraTia.SoundFoundation.Logs;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
	/// <summary>
	/// Provides a basic component compiler.
	/// </summary>
	/// <typeparam name="TContext">Type of context.</typeparam>
	/// <typeparam name="TComponent">Type of component.</typeparam>
	internal abstract class ComponentCompiler<TContext, TComponent> : ContentCompiler<TContext>, IComponentCompiler
		where TContext : ConversionContext
		where TComponent : Component
	{
		private HashSet<Component> _components = new HashSet<Component>();
		private HashSet<Component> _relatedComponents = new HashSet<Component>();
		private IOutputItem _outputItem;

		/// <summary>
		/// Initializes a new instance of the <see cref="ComponentCompiler{TContext, TComponent}"/> class.
		/// </summary>
		/// <param name="component">A component to compile.</param>
		/// <param name="outputItem">A output item.</param>
		public ComponentCompiler(TComponent component, IOutputItem outputItem)
		{
			Ensure.Argument.NotNull(component);
			Ensure.Argument.NotNull(outputItem);

			// The constructor always adds one component, so First() in TargetComponent finds one
			// unless Components is cleared later.
			_components.Add(component);
			_outputItem = outputItem;
		}

		/// <summary>
		/// Gets the target components to compile.
		/// </summary>
		public ICollection<Component> Components
		{
			get { return _components; }
		}

		/// <summary>
		/// Gets the related components to compile.
		/// </summary>
		public ICollection<Component> RelatedComponents
		{
			get { return _relatedComponents; }
		}

		/// <summary>
		/// Gets the target output item.
		/// </summary>
		public IOutputItem OutputTargetItem
		{
			get { return _outputItem; }
		}

		/// <summary>
		/// Gets the target component to compile.
		/// </summary>
		protected Component TargetComponent
		{
			get { return _components.First(); }
		}

		/// <inheritdoc/>		
		protected sealed override bool PreRunInternal(TContext context)
		{
			return this.PreCompileInternal(context);
		}

		/// <inheritdoc/>
		protected sealed override void RunInternal(TContext context)
		{
			// The snapshot is taken before compiling. It includes the related components, so the
			// log and any I/O error name them all. Components added during CompileInternal are
			// left out.
			Component[] components = _components.Concat(_relatedComponents).ToArray();

			// OutputLog runs before compiling, so its output is written even if compilation fails.
			this.OutputLog(context, components);

			try
			{
				this.CompileInternal(context);
			}
			catch (IOException e)
			{
				context.Logger.AddLine(new ErrorLine(e.Message, components));
			}
		}

		/// <summary>Compiles the output target content.</summary>
		/// <param name="context">The context object.</param>
		protected abstract void CompileInternal(TContext context);

		/// <inheritdoc/>
		protected sealed override void PostRunInternal(TContext context)
		{
			this.PostCompileInternal(context);
		}

		/// <summary>
		/// This method is called before compiling the target content.
		/// </summary>
		/// <param name="context">The context object.</param>
		/// <returns>If true is returned, the target content is compiled.</returns>
		protected virtual bool PreCompileInternal(TContext context)
		{
			// Returning false skips compilation, so output that is not dirty is left as is. An
			// override replaces this check.
			return this.OutputTargetItem.IsDirty;
		}

		/// <summary>
		/// This method is called after compiling the target content.
		/// </summary>
		/// <param name="context">The context object.</param>
		protected virtual void PostCompileInternal(TContext context)
		{
		}

		/// <summary>
		/// This method is called before the <see cref="CompileInternal"/> method.
		/// </summary>
		protected virtual void OutputLog(TContext context, Component[] components)
		{
		}
	}
}
