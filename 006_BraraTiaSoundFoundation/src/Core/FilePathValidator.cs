/*
 * Checks whether a string is an absolute drive-letter file path or a valid file name, returning a
 * ValidationResult that holds a resource message instead of throwing. ValidateFilePath runs its
 * checks in order and returns the first failure, reusing ValidateFileName for the last path
 * segment; a null argument is the only case that throws.
 */
using System;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using BraraTia.SoundFoundation.Resources;

namespace BraraTia.SoundFoundation.Core
{
    public static class FilePathValidator
    {
        public static ValidationResult ValidateFilePath(string filePath)
        {
            if (filePath == null)
                throw new ArgumentNullException("filePath");

            // Invalid path characters are rejected before Path.GetFileName is called on the same
            // string.
            if (filePath.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                return new ValidationResult(false, MessageResource.Message_IncludeInvalidFilePathChars);
            }

            // Only the text after the last separator is checked against the stricter file-name
            // character set; for "C:\dir\a?.wav" that is "a?.wav".
            var tmpResult = ValidateFileName(Path.GetFileName(filePath));
            if (tmpResult.IsValid == false)
            {
                return tmpResult;
            }

            // A colon is allowed only once, so "C:\a:b" fails even though it starts with a drive
            // letter.
            if (filePath.ToCharArray().Where(a => a == ':').Count() > 1)
            {
                return new ValidationResult(false, MessageResource.Message_InvalidFilePath);
            }
            // The path must start with a letter, a colon and a backslash, so relative paths, UNC
            // paths and "C:" without a backslash all fail here.
            if (new Regex(@"^[a-zA-Z]:\\.*").IsMatch(filePath) == false)
            {
                return new ValidationResult(false, MessageResource.Message_InvalidFilePath);
            }

            return ValidationResult.NoError;
        }

        public static ValidationResult ValidateFileName(string fileName)
        {
            if (fileName == null)
                throw new ArgumentNullException("fileName");

            if (fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                return new ValidationResult(false, MessageResource.Message_IncludeInvalidFileNameChars);
            }

            return ValidationResult.NoError;
        }
    }
}
