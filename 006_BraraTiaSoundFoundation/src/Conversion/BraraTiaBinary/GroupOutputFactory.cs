/*
 * Gives each group whose output type is not None a new FileOutput holding one FileOutputItem under
 * an empty-string key, sets it as the group's output target, and registers it with the archive
 * context.
 */
using BraraTia.SoundFoundation.Projects;
using System;
using BraraTia.SoundFoundation.AudioFiles.Units.Streams;
using BraraTia.SoundFoundation.FileFormats.Filters;
using BraraTia.SoundFoundation.FileFormats.Processors;
using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary;
using BraraTia.SoundFoundation.Queries;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    internal class GroupOutputFactory : ComponentProcessor<SoundArchiveContext, Group>
    {
        protected sealed override void RunInternal(SoundArchiveContext context, Group component)
        {
            // Groups with output type None get no output target and no file registered.
            if (component.OutputType == GroupOutputType.None)
            {
                return;
            }

            var output = new FileOutput();
            output.ItemDictionary.Add(String.Empty, new FileOutputItem());

            component.SetOutputTarget(output);
            context.AddFile(component, output);
        }
    }
}
