/*
 * Links a target component and file path to a bound component. Bind copies the entry's name onto
 * the bound component and creates a CompnentNameSynchronizer, and Unbind disposes it.
 */
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Projects
{
    public class ComponentEntry : IComponentBinding
    {
        #region - Properties

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public string TargetFilePath
        {
            get { return this.targetFilePath; }
            set { this.targetFilePath = value; }
        }

        public Component TargetComponent { get { return this.targetComponent; } }

        /// <summary>
        /// Null until Bind has run, and null again after Unbind.
        /// </summary>
        public Component BindedComponent { get { return this.synchronizer == null ? null : this.synchronizer.Component; } }

        #endregion

        #region - Methods

        public ComponentEntry(string targetFilePath, Component targetComponent)
        {
            if (targetFilePath == null)
            {
                throw new System.ArgumentNullException("targetFilePath");
            }
            if (targetComponent == null)
            {
                throw new System.ArgumentNullException("targetComponent");
            }
            this.targetFilePath = targetFilePath;
            this.targetComponent = targetComponent;
        }

        public void Bind(Component component)
        {
            if (component == null)
            {
                throw new System.ArgumentNullException("component");
            }
            // The name is copied before the synchronizer is created, so the bound component starts
            // with the entry's name.
            component.Name = this.Name;
            this.synchronizer = new CompnentNameSynchronizer(this, component);
        }

        public void Unbind()
        {
            // Unbind with nothing bound does nothing, so calling it twice is harmless.
            if (this.synchronizer == null)
            {
                return;
            }
            this.synchronizer.Dispose();
            this.synchronizer = null;
        }

        #endregion

        #region - Records

        /// <summary>
        /// Name starts as an empty string rather than null, so calling Bind before any name is set
        /// gives the component an empty name.
        /// </summary>
        private string name = string.Empty;
        private string targetFilePath;
        private Component targetComponent;
        private CompnentNameSynchronizer synchronizer;

        #endregion
    }
}
