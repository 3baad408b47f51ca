/*
 * Registers a compiler for a StreamSound: it reads the sound's output target, takes the output
 * item stored there under the empty-string key, and adds a StreamSoundCompiler built from the
 * sound and that item to the context under the same key.
 */
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
  internal class StreamSoundCompilerFactory : ComponentProcessor<ComponentContext, StreamSound>
  {
    protected sealed override void RunInternal(ComponentContext context, StreamSound component)
    {
      IOutput output = component.GetOutputTarget();
      context.AddCompiler(output, string.Empty, this.MakeComponentCompiler(component, this.GetNWBOutputItem(output)));
    }

    private IComponentCompiler MakeComponentCompiler(StreamSound streamSound, IOutputItem nwbItem)
    {
      return new StreamSoundCompiler(streamSound, nwbItem);
    }

    private IOutputItem GetNWBOutputItem(IOutput output)
    {
      return output.ItemDictionary[string.Empty];
    }
  }
}
