using System;
using System.IO;

using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Core.Resources;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    /// <summary>
    /// Extension of SoundProjectDocument class.
    /// </summary>
    public static class SoundProjectDocumentEx
    {
        #region - Extension Methods
        /// <summary>
        /// Get depend file path.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns>The path to the depend file.</returns>
        public static string GetDependFilePath(this SoundFoundation.Projects.SoundProjectDocument document)
        {
            Ensure.Argument.NotNull(document);
            // The depend file sits in the intermediate output directory. Project "C:/p/game.proj"
            // with intermediate path "out" gives "C:/p/out/game.depend".
            return Path.Combine(document.GetIntermediateOutputPath(), document.GetDependFileName());
        }

        /// <summary>
        /// Get depend file name.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns>The file name of depend file.</returns>
        public static string GetDependFileName(this SoundFoundation.Projects.SoundProjectDocument document)
        {
            Ensure.Argument.NotNull(document);
            if(!(document.Resource is FileResource))
            {
                throw new Exception("internal error : document.ProjectDocument.Resources must be FileResource.");
            }

            // Only the last extension is replaced: "game.proj" becomes "game.depend", and a name
            // without an extension gets ".depend" appended.
            return Path.ChangeExtension(Path.GetFileName(document.Resource.Key), "depend");
        }

        /// <summary>
        /// Get the path to the intemediate output directory.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns>The path to the directory.</returns>
        public static string GetIntermediateOutputPath(this SoundFoundation.Projects.SoundProjectDocument document)
        {
            Ensure.Argument.NotNull(document);
            Ensure.Argument.NotNull(document.Project);

            // Combine returns a rooted intermediate path unchanged. GetFullPath resolves relative
            // segments such as "..".
            return Path.GetFullPath(Path.Combine(document.GetDirectoryPath(), document.Project.IntermediateOutputPath));
        }

        /// <summary>
        /// Get the directory path.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns>The path to the directory.</returns>
        public static string GetDirectoryPath(this SoundFoundation.Projects.SoundProjectDocument document)
        {
            Ensure.Argument.NotNull(document);
            if(!(document.Resource is FileResource))
            {
                throw new Exception("internal error : document.Resources must be FileResource.");
            }

            // The resource key is taken as the project file path.
            return Path.GetDirectoryName(document.Resource.Key);
        }
        #endregion
    }
}
