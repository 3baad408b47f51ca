using BraraTia.SoundFoundation.Core.Parameters;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;
using BraraTia.ToolDevelopmentKit.Collections;
using BraraTia.SoundFoundation.Core.Collections;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    /// <summary>
    /// This class provides utility methods of Component class.
    /// </summary>
    internal static class ComponentEx
    {
        #region Private

        /// <summary>
        /// Components are keyed by their "FilePath" parameter; a value that is not a string yields
        /// a null key.
        /// </summary>
        private class ItemList : KeyedListDecorator<string, Component>
        {
            public ItemList()
                : base(new NumberedListDecorator<Component>(new ObservableList<Component>()),
                       _getFilePath)
            { }

            private static string _getFilePath(Component component)
            {
                return component.Parameters["FilePath"].Value as string;
            }
        }

        #endregion

        /// <summary>
        /// Returns already created output target on construct conversion phase.
        /// If not created, an empty entry is registered and its value is returned.
        /// </summary>
        /// <param name="component">
        /// Target component.
        /// </param>
        /// <returns>
        /// A output target object.
        /// </returns>
        public static IOutput GetOutputTarget(this Component component)
        {
            Ensure.Argument.NotNull(component);

            // The first call registers an empty entry, so Get and Set share one parameter. The
            // entry stays on the component, and the result is null whenever the stored value is
            // not an IOutput.
            if (!component.Parameters.ContainsKey("OutputTarget@Temporary"))
            {
                component.Parameters.AddValue("OutputTarget@Temporary", new ObjectParameterValue<IOutput>());
            }

            return component.Parameters["OutputTarget@Temporary"].Value as IOutput;
        }

        /// <summary>
        /// Sets output target for the current component.
        /// This should be used only to store output target between
        /// construct phase and convert phase.
        /// </summary>
        /// <param name="component">
        /// Target component.
        /// </param>
        /// <param name="value">
        /// Output target.
        /// </param>
        public static void SetOutputTarget(this Component component, IOutput value)
        {
            Ensure.Argument.NotNull(component);

            // This must use the same key string as GetOutputTarget, or the two would read and
            // write separate entries. A null value is stored as given, which clears the target.
            if (!component.Parameters.ContainsKey("OutputTarget@Temporary"))
            {
                component.Parameters.AddValue("OutputTarget@Temporary", new ObjectParameterValue<IOutput>());
            }

            component.Parameters["OutputTarget@Temporary"].Value = value;
        }
    };
}
