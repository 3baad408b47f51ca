/*
 * Turns a project component into a FileID whose source part is the component's FilePath parameter
 * made relative to a base directory. Create checks the component's type and hands it to the
 * overridable CreateInternal, whose default result comes from GetRelativeFilePath.
 */
using System;

using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Core.IO;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    class FileIDFactory<TComponent> : IObjectFactory<SoundFoundation.Projects.Component, FileID> where TComponent : SoundFoundation.Projects.Component
    {
        string basePath;

        public FileIDFactory(string basePath)
        {
            Ensure.Argument.NotNull(basePath);
            this.basePath = basePath;
        }

        /// <summary>
        /// Leaves basePath null, so GetRelativeFilePath throws for any instance built with this
        /// constructor.
        /// </summary>
        protected FileIDFactory()
        {
        }

        #region IObjectFactory メンバ

        public FileID Create(Projects.Component key)
        {
            Ensure.Argument.NotNull(key);
            // Rejects components of any other type before the cast below, so CreateInternal never
            // receives null from a failed as-cast.
            Ensure.Argument.True(key is TComponent);
            return this.CreateInternal(key as TComponent);
        }

        virtual protected FileID CreateInternal(TComponent component)
        {
            return GetRelativeFilePath(component);
        }

        protected FileID GetRelativeFilePath(SoundFoundation.Projects.Component component)
        {
            Ensure.Argument.NotNull(component);
            if(this.basePath == null)
            {
                // caution.
                // if you want to make a file id for the file path, 
                // you should implement the component class as IFilePath and override this.CreateInternal.
                throw new Exception("internal error : basePath must not be null.");
            }

            string filePath = component.Parameters.GetValue("FilePath").Value as string;
            // A null or empty FilePath gives an empty FileID instead of a relative path, because
            // splitting the empty string yields one empty part and Value comes out empty.
            return new FileID((filePath == null || filePath.Length == 0) 
                ? string.Empty : PathEx.MakeRelative(filePath, this.basePath));
        }

        #endregion
    }
}
