/*
 * Checks whether a string may be used as a sound project item name, returning a ValidationResult
 * rather than throwing for a bad name, and exposes a regex that finds characters outside the
 * allowed set.
 */
using System.Text.RegularExpressions;

using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Resources;

namespace BraraTia.SoundFoundation.Projects
{
    /// <summary>
    /// 音響プロジェクトで使用できる名前の検査を行うクラスです
    /// </summary>
    public static class ItemNameValidator
    {
        /// <summary>
        /// 音響プロジェクトで使用できるアイテム名かどうか検査します。
        /// </summary>
        public static ValidationResult ValidateSoundProjectItemName(string name)
        {
            ToolDevelopmentKit.Ensure.Argument.NotNull(name);

            // A name must start with a letter or underscore and continue with letters, digits or
            // underscores: "_a1" passes, while "1a" and "a-b" fail.
            if(0 == name.Length || (!new Regex("^[a-zA-Z_][0-9a-zA-Z_]*$").IsMatch(name)))
                return new ValidationResult(false, MessageResource.Message_InvalidSoundProjectItemName);

            return ValidationResult.NoError;
        }

        /// <summary>
        /// 不正な文字を判定するための正規表現オブジェクトを取得します。
        /// </summary>
        public static readonly Regex InvalidCharsRegex = new Regex("[^0-9a-zA-Z_]");
    }
}
