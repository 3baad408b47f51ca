/*
 * A text parameter whose value check is handed to FilePathValidator.ValidateFilePath;
 * construction, the null checks and parsing come from TextParameterValue.
 */
namespace BraraTia.SoundFoundation.Core.Parameters
{
    public class FilePathParameterValue : TextParameterValue
    {
        public FilePathParameterValue()
            : base()
        {
        }

        public FilePathParameterValue(string value)
            : base(value)
        {
        }

        protected override ValidationResult ValidateInternal(string value)
        {
            return FilePathValidator.ValidateFilePath(value);
        }
    }
}
