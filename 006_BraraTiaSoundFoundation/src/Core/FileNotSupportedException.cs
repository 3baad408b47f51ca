/*
 * Exception that carries the path of a file that could not be handled; the path constructor
 * rejects null, while the parameterless one leaves FilePath null.
 */
using System;

namespace BraraTia.SoundFoundation.Core
{
    public class FileNotSupportedException : Exception
    {
        private string _filePath;

        public FileNotSupportedException()
            : base(string.Empty) { }

        /// <summary>
        /// This constructor passes no message to the base class, so Message is the default text of
        /// Exception.
        /// </summary>
        public FileNotSupportedException(string filePath)
        { 
            if (filePath == null)
                throw new ArgumentNullException("filePath");

            this._filePath = filePath;
        }

        public string FilePath
        {
            get { return this._filePath; }
        }
    }
}
