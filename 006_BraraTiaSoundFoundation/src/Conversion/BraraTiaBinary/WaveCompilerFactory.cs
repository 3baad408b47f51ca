/*
 * Registers one WaveCompiler for any component type, under the empty key of the component's output
 * target. The compiler writes to that target's empty-key item, which must exist. Other processors
 * that read empty-key compilers, such as the linkers, find it by that key.
 */
using System;
using BraraTia.SoundFoundation.Projects;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    class WaveCompilerFactory<TComponent>: ComponentProcessor<ComponentContext, TComponent> where TComponent: Component
    {
        protected sealed override void RunInternal(ComponentContext context, TComponent component)
        {
            var target = component.GetOutputTarget();
            var output = this.GetOutputItem(target);

            context.AddCompiler(target, String.Empty, this.CreateCompiler(component, output));
        }

        private IComponentCompiler CreateCompiler(TComponent component, IOutputItem output)
        {
            return new WaveCompiler<TComponent>(component, output);
        }

        private IOutputItem GetOutputItem(IOutput output)
        {
            return output.ItemDictionary[String.Empty];
        }
    }
}
