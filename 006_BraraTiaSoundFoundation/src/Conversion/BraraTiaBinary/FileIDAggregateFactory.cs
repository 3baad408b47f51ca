using System;
using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    /// <summary>
    /// Makes the FileID of a component by its runtime type: the source file made relative to
    /// basePath for components that have one (a wave also by its encoding, since each encoding
    /// gives its own binary), otherwise the type and the name of the component.
    /// </summary>
    internal class FileIDAggregateFactory : KeyedObjectAggregateFactory<Type, Component, FileID>
    {
        public FileIDAggregateFactory(string basePath)
        {
            Ensure.Argument.NotNull(basePath);

            this.Factories.Add(typeof(WaveSound), new WaveFileIDFactory<WaveSound>(basePath));
            this.Factories.Add(typeof(VelocityRegion), new WaveFileIDFactory<VelocityRegion>(basePath));
            this.Factories.Add(typeof(SequenceSound), new FileIDFactory<SequenceSound>(basePath));
            this.Factories.Add(typeof(SoundSetBank), new FileIDFactory<SoundSetBank>(basePath));
        }

        protected override FileID CreateDefaultValue(Component param)
        {
            return new FileID() { Source = param.Name, Format = param.GetType().Name };
        }

        private class WaveFileIDFactory<TComponent> : FileIDFactory<TComponent>
            where TComponent : Component
        {
            public WaveFileIDFactory(string basePath)
                : base(basePath)
            {
            }

            protected override FileID CreateInternal(TComponent component)
            {
                FileID fileID = this.GetRelativeFilePath(component);
                fileID.Format = component.Parameters["WaveEncoding"].Value.ToString();
                return fileID;
            }
        }
    }
}
