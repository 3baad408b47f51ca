/*
 * Validates file paths for components that need related components as context. A stream sound
 * checks each child track, passing itself as the context. A velocity region is checked with its
 * grandparent as the context.
 */
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    internal sealed class StreamSoundFilePathValidator : FilePathValidator<StreamSound>
    {
        protected override void RunInternal(ConversionContext context, StreamSound component)
        {
            StreamSoundTrack track;
            // One single-element context array is built once and reused for every track.
            Component[] components = { component };

            foreach (Component child in component.Children)
            {
                // The cast assumes every child is a StreamSoundTrack; any other child type throws
                // InvalidCastException.
                track = (StreamSoundTrack)child;

                Validate(context, track, components);
            }
        }
    }

    internal sealed class VelocityRegionFilePathValidator : FilePathValidator<VelocityRegion>
    {
        protected override void RunInternal(ConversionContext context, VelocityRegion component)
        {
            // Parent and Parent.Parent must both be non-null, or this throws
            // NullReferenceException.
            Validate(context, component, new Component[] { component.Parent.Parent });
        }
    }
}
