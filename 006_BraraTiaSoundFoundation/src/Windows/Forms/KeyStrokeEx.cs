/*
 * Extension methods that format KeyStroke values as shortcut text by converting each one to a
 * Windows Forms Keys value and passing it to KeysEx.
 */
using System.Windows.Forms;
using BraraTia.SoundFoundation.Commands;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public static class KeyStrokeEx
    {
        /// <summary>
        /// Strokes are joined with ", "; an empty array gives an empty string.
        /// </summary>
        public static string ToShortcutKeyText(this KeyStroke[] keys)
        {
            string value = string.Empty;

            foreach (var key in keys)
            {
                if (value.Length > 0)
                {
                    value += ", ";
                }

                value += key.ToShortcutKeyText();
            }

            return value;
        }

        public static string ToShortcutKeyText(this KeyStroke key)
        {
            return KeysEx.ToShortcutKeyText(key.ToKeys());
        }

        public static Keys ToKeys(this KeyStroke keyStroke)
        {
            return (Keys)(keyStroke.Modifiers | keyStroke.Key);
        }
    }
}
