/*
 * Groups the components that belong to one output target, together with an optional external file
 * path. A non-empty path marks the file as external.
 */
using System.Collections.Generic;

using BraraTia.ToolDevelopmentKit;
using BraraTia.SoundFoundation.Projects;
using System.Collections.ObjectModel;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    public class ComponentFile
    {
        /// <summary>
        /// Each component is its own key, so adding the same component twice throws
        /// ArgumentException and lookups can be made by component.
        /// </summary>
        private class ComponentList : KeyedCollection <Component, Component >
        {
            protected override Component GetKeyForItem(Component item)
            {
                return item;
            }
        }

        private IOutput outputTarget_;

        private ComponentList components_ = new ComponentList();

        /// <summary>
        /// Starts empty, so IsExternal is false until a path is assigned. Assigning an empty string
        /// makes it false again.
        /// </summary>
        private string externalFilePath_ = string.Empty;

        public ComponentFile(IOutput outputTarget)
        {
            Ensure.Argument.NotNull(outputTarget);

            outputTarget_ = outputTarget;
        }

        public IOutput OutputTarget
        {
            get { return outputTarget_; }
        }

        public IList<Component> Components
        {
            get { return components_; }
        }

        public string ExternalFilePath
        {
            get { return externalFilePath_; }
            set { externalFilePath_ = value; }
        }

        public bool IsExternal
        {
            get { return (externalFilePath_.Length > 0); }
        }
    }
}
