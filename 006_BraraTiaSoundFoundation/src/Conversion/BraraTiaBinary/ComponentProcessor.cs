using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
  /// <summary>
  /// Provides an Component processor that processes specific conversion context and component.
  /// </summary>
  /// <typeparam name="TContext">A type of conversion context.</typeparam>
  /// <typeparam name="TComponent">A type of target component.</typeparam>
  internal abstract class ComponentProcessor<TContext, TComponent> : IComponentProcessor
    where TContext : ConversionContext
    where TComponent : Component
  {
    /// <summary>
    /// Checks the runtime types before casting, so RunInternal never receives a context or
    /// component of the wrong type.
    /// </summary>
    public void Run(ConversionContext context, Component component)
    {
      Ensure.Argument.NotNull(context);
      Ensure.Argument.True(context is TContext);
      // A null component fails this check, because "is" is false for null.
      Ensure.Argument.True(component is TComponent);

      this.RunInternal(context as TContext, component as TComponent);
    }

    protected abstract void RunInternal(TContext context, TComponent component);
  }
}
