/*
 * Extension methods that convert Windows Forms Keys values to and from shortcut text through
 * KeysConverter with the invariant culture, and split a Keys value into a KeyStroke.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BraraTia.SoundFoundation.Commands;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    public static class KeysEx
    {
        public static string ToShortcutKeyText(this Keys[] keys)
        {
            // Several keys are joined with ", ", which ParseKeys can split again on the commas.
            string ret = string.Empty;
            foreach (Keys c in keys)
            {
                if (ret.Length > 0)
                {
                    ret += ", ";
                }
                ret += c.ToShortcutKeyText();
            }
            return ret;
        }


        public static string ToShortcutKeyText(this Keys key)
        {
            return (new KeysConverter()).ConvertToInvariantString(key);
        }


        public static KeyStroke[] ToKeyStroke(this Keys[] keys)
        {
            List<KeyStroke> ret = new List<KeyStroke>();

            foreach (Keys c in keys)
            {
                 ret.Add(c.ToKeyStroke());
            }
            return ret.ToArray();
        }

        public static KeyStroke ToKeyStroke(this Keys key)
        {
            // The low 16 bits of Keys hold the key code and the high bits the modifier flags, so
            // Ctrl+S gives the S code and the Control flag.
            return new KeyStroke((int)key & 0xffff, (int)key & ~0xffff);
        }


        public static Keys[] ParseKeys(string shortcutKeyText)
        {
            if (shortcutKeyText == null) { throw new ArgumentNullException("shortcutKeyText"); }

            Keys[] ret = new Keys[0];

            if (shortcutKeyText.Length == 0) { return new Keys[0]; }
            string[] shortcutKeys = shortcutKeyText.Split(',');

            if (shortcutKeys.Length == 0) { return new Keys[0]; }

            
            List<Keys> list = new List<Keys>();
            foreach (string s in shortcutKeys)
            {
                string keyText = s.Trim();

                Keys k = ParseKey(keyText);

                // If any entry parses to Keys.None the whole result is the empty array, not the
                // keys parsed so far.
                if (k == Keys.None) { return ret; }
                list.Add(k);
            }
            return list.ToArray();
        }

        public static Keys ParseKey(string keyStrokeText)
        {
            if (keyStrokeText == null) { throw new ArgumentNullException("keyStrokeText"); }

            return (Keys)(new KeysConverter()).ConvertFromString(keyStrokeText);
        }
        
    }
}
