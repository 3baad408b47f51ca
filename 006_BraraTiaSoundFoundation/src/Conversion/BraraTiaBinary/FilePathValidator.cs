/*
 * Reports an error for a component that has a FilePath parameter whose value is missing or not a
 * string, and leaves components without that parameter alone. It logs the problem rather than
 * throwing.
 */
using BraraTia.ToolDevelopmentKit;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundFoundation.Logs;
using BraraTia.SoundFoundation.Resources;
using BraraTia.SoundFoundation.Documents;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    class FilePathValidator<TComponent> : ComponentProcessor<ConversionContext, TComponent> where TComponent : Component
    {
        protected override void RunInternal(ConversionContext context, TComponent component)
        {
            Validate(context, component, new Component[] { component });
        }

        /// <summary>
        /// The stack is passed straight into the ErrorLine, so it decides which components the
        /// message names; RunInternal passes a stack holding only the checked component.
        /// </summary>
        protected void Validate(ConversionContext context, Component component, Component[] currentComponentStack)
        {
            if (!component.Parameters.ContainsKey("FilePath"))
            {
                return;
            }

            // The "as" cast turns a non-string value into null, so a parameter holding some other
            // type is reported the same way as an empty path.
            var filePath = component.Parameters["FilePath"].Value as string;
            if (string.IsNullOrEmpty(filePath))
            {
                context.Logger.AddLine(new ErrorLine(MessageResource.Message_InvalidFilePath, currentComponentStack));
            }
        }
    }
}
