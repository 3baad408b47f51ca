/*
 * Keyed base for array metadata whose equality and hash depend only on Key.
 */
using System;
using System.Xml.Serialization;

namespace BraraTia.ToolDevelopmentKit.Xml
{
    public class ArrayMetaDataXml
    {
        string _key;

        public override bool Equals(object other)
        {
            // Null or unrelated types give false; any two subclasses with matching keys, such as a
            // color array and a float array with the same key, are equal.
            ArrayMetaDataXml otherEntry = other as ArrayMetaDataXml;
            if (otherEntry == null)
                return false;
            return string.Equals(this.Key, otherEntry.Key);
        }

        public override int GetHashCode()
        {
            return HashCalculationUtility.TryGetHashCode(this.Key);
        }

        public virtual string Key
        {
            get { return _key; }
            set
            {
                _key = value;
            }
        }
    }
}
