/*
 * Loads a YAML file once into an untyped key-value map and serves typed reads from it. The
 * constructor must succeed before any getter is used, because every read goes through the shared
 * dict. Top-level getters return a zero, false or empty default for a missing key. Values inside a
 * color entry instead use the throwing checkKey overload for their required keys.
 */
using System.Collections.Generic;
using System.Yaml.Serialization;

namespace ThemeBinaryConverter
{
    public class YamlData
    {
        string yamlFilePath;
        Dictionary<object, object> dict;

        public YamlData (string yamlFilePath)
	    {
            this.yamlFilePath = yamlFilePath;

            YamlSerializer serializer = new YamlSerializer();
            // Only the first YAML document is used; an empty result makes objects[0] throw, and a
            // first document that is not a mapping fails the cast.
            object[] objects = serializer.DeserializeFromFile(yamlFilePath);
            dict = (Dictionary<object, object>)objects[0];
	    }

        /// <summary>
        /// 引数で与えられたキーをdictから探す。無ければfalseを返す。
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool checkKey(string key)
        {
            if (!dict.ContainsKey(key)) { return false; }
            return true;
        }

        public void checkKey(Dictionary<object,object> subDict, string key)
        {
            // 無ければ明示的に例外を発生させる
            if (!subDict.ContainsKey(key)) { throw new System.Collections.Generic.KeyNotFoundException("Yaml key not found [" + key + "]"); }
        }

        public uint getUint(string key)
        {
            // Values are parsed from their ToString text, so text that does not fit the type, such
            // as -1, raises an exception rather than returning 0.
            if (checkKey(key)) { return uint.Parse(dict[key].ToString()); }
            return 0;
        }

        public float getFloat(string key)
        {
            if (checkKey(key)) { return float.Parse(dict[key].ToString()); }
            return 0f;
        }

        /// <summary>
        /// An empty value (as ThemeWriter writes an unset path) gives "", the same as a missing key.
        /// </summary>
        public string getStr(string key)
        {
            if (checkKey(key) && dict[key] != null) { return dict[key].ToString(); }
            return "";
        }

        public byte getByte(string key)
        {
            if (checkKey(key)) { return byte.Parse(getStr(key)); }
            return 0x00;
        }

        public bool getBool(string key)
        {
            if (checkKey(key)) { return bool.Parse(getStr(key)); }
            return false;
        }

        public TColor getColorSet(string key)
        {
            // 色の情報自体無ければ全部0にして返却する / alpha情報が無ければ設定せずに返却
            if (checkKey(key))
            {
                TColor col = new TColor();
                Dictionary<object, object> colorDict = (Dictionary<object, object>)dict[key];
                checkKey(colorDict, "r");
                // r, g and b are required and must each be 0–255 as byte.Parse demands; for
                // example {r: 255, g: 128, b: 0} yields those three bytes, with a left at the
                // TColor default.
                col.r = byte.Parse(colorDict["r"].ToString());
                checkKey(colorDict, "g");
                col.g = byte.Parse(colorDict["g"].ToString());
                checkKey(colorDict, "b");
                col.b = byte.Parse(colorDict["b"].ToString());

                if (colorDict.ContainsKey("a"))
                {
                    col.a = byte.Parse(colorDict["a"].ToString());
                }
                return col;
            }
            return new TColor();
        }
    }
}
