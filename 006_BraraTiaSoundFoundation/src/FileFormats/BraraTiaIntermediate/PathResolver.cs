/*
 * Converts paths between full form and form relative to BasePath. A null or empty BasePath turns
 * both methods into pass-throughs returning their argument unchanged.
 */
using Tdk = BraraTia.ToolDevelopmentKit;
using System.IO;
using BraraTia.SoundFoundation.Core.IO;

namespace BraraTia.SoundFoundation.FileFormats.BraraTiaIntermediate
{
    class PathResolver
    {
        string basePath = null;

        public string BasePath
        {
            get { return this.basePath; }
            set { this.basePath = value; }
        }

        /// <summary>
        /// Path.Combine returns relativePath unchanged when it is already rooted, and GetFullPath
        /// then normalizes the result, for example removing ".." segments.
        /// </summary>
        public string GetFullPath( string relativePath )
        {
            if ( BasePath != null && BasePath.Length > 0 )
            {
                return Path.GetFullPath( Path.Combine( this.basePath, relativePath ) );
            }

            return relativePath;
        }

        /// <summary>
        /// Delegates to PathEx.MakeRelative with the base path as the second argument.
        /// </summary>
        public string GetRelativePath( string path )
        {
            if ( BasePath != null && BasePath.Length > 0 )
            {
                return PathEx.MakeRelative( path, this.basePath );
            }

            return path;
        }
    }
}
