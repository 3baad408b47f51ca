/*
 * Dispatches a component to the processor registered for its runtime type. A subclass preloads
 * file path validators for five sound component types, and a plain class carries the project
 * conversion settings. Processors are registered with AddProcessor and later looked up in Run.
 */
using System;
using System.Collections.Generic;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    internal class ComponentProcessorSelector
    {
        public void AddProcessor(Type targetType, IComponentProcessor processor)
        {
            Ensure.Argument.NotNull(targetType);
            Ensure.Argument.NotNull(processor);

            // Dictionary.Add throws ArgumentException when a type is already registered, so each
            // type maps to exactly one processor.
            dictionary.Add(targetType, processor);
        }

        public void Run(ConversionContext context, Component component)
        {
            Ensure.Argument.NotNull(context);
            Ensure.Argument.NotNull(component);

            // The lookup uses the exact runtime type, so a subclass of a registered type finds no
            // processor unless it is registered itself.
            Type targetType = component.GetType();

            if (!dictionary.ContainsKey(targetType))
            {
                // A component with no registered processor is skipped silently rather than treated
                // as an error.
                return;
            }

            dictionary[targetType].Run(context, component);
        }

        private Dictionary<Type, IComponentProcessor> dictionary = new Dictionary<Type, IComponentProcessor>();
    }

    internal class FilePathValidatorSelector : ComponentProcessorSelector
    {
        public FilePathValidatorSelector()
        {
            AddProcessor(typeof(StreamSound), new StreamSoundFilePathValidator());
            // Wave sounds, sequence sounds and banks share the generic validator typed as
            // Component. Stream sounds and velocity regions use validators that supply related
            // components.
            AddProcessor(typeof(WaveSound), new FilePathValidator<Component>());
            AddProcessor(typeof(SequenceSound), new FilePathValidator<Component>());
            AddProcessor(typeof(SoundSetBank), new FilePathValidator<Component>());
            AddProcessor(typeof(VelocityRegion), new VelocityRegionFilePathValidator());
        }
    }

    public class SoundProjectConversionSettings
    {
        public SoundProjectConversionSettings()
        {
            // The defaults allow one conversion at a time, do not ignore pre- or post-convert
            // commands, do not exclude the string table, and do not warn about unreferenced items.
            this.ParallelConversionCountMax = 1;
            this.IsPreConvertCommandsIgnored = false;
            this.IsPostConvertCommandsIgnored = false;
            this.ExcludeStringTable = false;
            this.DoWarnUnReferencedItems = false;
        }

        public UInt32 ParallelConversionCountMax { get; set; }

        public bool IsPreConvertCommandsIgnored { get; set; }

        public bool IsPostConvertCommandsIgnored { get; set; }

        public bool ExcludeStringTable { get; set; }

        public bool DoWarnUnReferencedItems { get; set; }
    }
}
