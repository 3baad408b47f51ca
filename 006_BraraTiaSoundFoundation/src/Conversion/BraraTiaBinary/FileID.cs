using System;

using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    /// <summary>
    /// ID to identify the file.
    /// </summary>
    public class FileID : ICloneable
    {
        /// <summary>
        /// Separator of file ID.
        /// </summary>
        public const char Separator = '|';

        #region - Fields
        /// <summary>
        /// Each part defaults to empty, so Value only joins the parts that are set.
        /// </summary>
        string source = string.Empty;
        string format = string.Empty;
        string sound = string.Empty;
        #endregion

        /// <summary>
        /// Initialize a new instance of FileID class.
        /// </summary>
        /// <remarks>
        /// Initializes empty file ID.
        /// </remarks>
        public FileID()
        {
        }

        /// <summary>
        /// Initialize a new instance of FileID class with file ID.
        /// </summary>
        /// <param name="value">ID to identify the file.</param>
        public FileID(string value)
        {
            Ensure.Argument.NotNull(value);
            // Split always returns at least one element, so a value without a separator falls into
            // case 1; four or more parts match no case and leave every part empty.
            string[] values = value.Split(Separator);
            switch(values.Length)
            {
                case 2:
					source = values[0];
					format = values[1];
					break;
				case 1:
					source = values[0];
					break;
				case 3:
					source = values[0];
					format = values[1];
					sound = values[2];
					break;
            }
        }

        /// <summary>
        /// Get file id value.
        /// </summary>
        public string Value
        {
            get
            {
                // Empty parts are left out along with their separator; source "a", format "b" and
                // empty sound give "a|b".
                string result = source;
				if (format.Length > 0)
				{
					result += Separator + format;
				}

				if (sound.Length > 0)
				{
					result += Separator + sound;
				}

				return result;
            }
        }
        
        /// <summary>
        /// Get or set source part of file ID.
        /// </summary>
        public string Source
        {
            get { return this.source; }
            set { this.source = value; }
        }

        /// <summary>
        /// Get or set format part of file ID.
        /// </summary>
        public string Format
        {
            get { return this.format; }
            set { this.format = value; }
        }

        /// <summary>
        /// Get or set sound part of file ID.
        /// </summary>
        public string Sound
        {
            get { return this.sound; }
            set { this.sound = value; }
        }

        /// <summary>
        /// Convert FileID to string.
        /// </summary>
        /// <returns>FileID string.</returns>
        public override string ToString()
        {
            return this.Value;
        }

        #region ICloneable メンバ

        /// <summary>
        /// Get a copy of this instance
        /// </summary>
        /// <returns>A copy of this instance.</returns>
        public FileID Clone()
        {
            // Goes through the explicit interface member, so both Clone forms share one copy
            // routine.
            return (this as ICloneable).Clone() as FileID;
        }

        object ICloneable.Clone()
        {
            // A shallow copy is enough because the only fields are strings, which are immutable.
            return MemberwiseClone();
        }

        #endregion
    }
}
