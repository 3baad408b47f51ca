/*
 * Loads a YAML file into the root mapping of its first document and offers typed getters by key.
 * Each getter first calls checkKey, which logs a missing key to the console and returns false, and
 * the getter then returns a default (0, "", false, 0.0 or an all-zero Color) instead of throwing.
 * Values that are present are parsed from their ToString text, so malformed or out-of-range text
 * throws from Parse. getColorSet, getTemplateColor and getSoundContentSet read nested mappings or
 * suffixed keys built from one base key.
 */
using System;
using System.Yaml.Serialization;
using System.Collections.Generic;
using System.Windows.Media;
using static ThemeMaker.SoundTheme;


namespace ThemeMaker
{
    //yamlのバイナリリリース出力時に自動出力されたヘッダ付き
    //yamlファイルからテーマメーカにデータを読込するためのクラス
    class ThemeReader
    {
        private string yamlFilePath;
        private Dictionary<object, object> dict;

        //----------------------------------------------
        //コンストラクタ
        public ThemeReader(string yamlFilePath)
        {
            this.yamlFilePath = yamlFilePath;
            YamlSerializer ser = new YamlSerializer();

            // No expected types are passed. Only the first deserialized document is kept, and its
            // root must be a mapping or the cast throws InvalidCastException.
            object[] o = ser.DeserializeFromFile(yamlFilePath, new Type[0]);
            dict = (Dictionary<object, object>)o[0];
        }

        //----------------------------------------------
        //指定したkeyが有るかチェック
        //無い場合はfalseを返す
        public bool checkKey(string key)
        {
            if (!dict.ContainsKey(key))
            {
                Console.WriteLine("Yaml key not found [" + key + "]");
                return false;
            }

            return true;
        }

        //----------------------------------------------
        //指定したkeyが有るかチェック
        //無い場合はfalseを返す
        public bool checkKey(Dictionary<object, object> subDict, string key)
        {
            if (!subDict.ContainsKey(key))
            {
                Console.WriteLine("Yaml key not found [" + key + "]");
                return false;
            }
            return true;
        }

        //----------------------------------------------
        //１つ数値をget
        public uint getUint(string key)
        {
            if (checkKey(key))
            {
                // uint.Parse rejects negative text such as -1 with OverflowException.
                return uint.Parse(dict[key].ToString());
            }
            return (0);
        }

        public int getInt(string key)
        {
            if (checkKey(key))
            {
                return int.Parse(dict[key].ToString());
            }
            return (0);
        }

        public string getStr(string key)
        {
            if (checkKey(key))
            {
                // A key that is present with a null value, such as an empty YAML entry, also
                // yields "", the same as a missing key.
                object v = dict[key];
                if (v != null)
                {
                    return (v.ToString());
                }
                else
                {
                    return ("");
                }
            }

            return ("");
        }

        public byte getByte(string key)
        {
            if (checkKey(key))
            {
                // byte.Parse accepts only 0 to 255; text such as 300 throws OverflowException.
                return byte.Parse(getStr(key));
            }
            return (0);
        }

        public bool getBool(string key)
        {
            if (checkKey(key))
            {
                // bool.Parse accepts True or False in any case; text such as 1 throws
                // FormatException.
                return bool.Parse(getStr(key));
            }

            return (false);
        }

        public double getDouble(string key)
        {
            if (checkKey(key))
            {
                return double.Parse(getStr(key));
            }

            return (0.0);
        }

        //----------------------------------------------
        //色セットをget
        public Color getColorSet(string key)
        {
            Color c;
            // A default Color has all channels at 0, so a missing set yields transparent black.
            c = new Color();
            Dictionary<object, object> subDict;
            if (checkKey(key))
            {
                subDict = (Dictionary<object, object>)dict[key];
            }
            else
            {
                return (c);
            }

            if (checkKey(subDict, "r"))
            {
                c.R = byte.Parse(subDict["r"].ToString());
            }
            else
            {
                c.R = 0;
            }

            if (checkKey(subDict, "g"))
            {
                c.G = byte.Parse(subDict["g"].ToString());
            }
            else
            {
                c.G = 0;
            }

            if (checkKey(subDict, "b"))
            {
                c.B = byte.Parse(subDict["b"].ToString());
            }
            else
            {
                c.B = 0;
            }

            // Alpha is checked with ContainsKey rather than checkKey, so a missing a is not
            // logged. It then defaults to 255 (opaque), unlike the zero alpha of a missing set.
            if (subDict.ContainsKey("a"))
            {
                c.A = byte.Parse(subDict["a"].ToString());
            }
            else
            {
                c.A = 255;
            }

            return c;
        }

        //----------------------------------------------
        //テンプレートカラーセットをget
        public TemplateColor getTemplateColor(string key)
        {
            TemplateColor tempCol = new TemplateColor();

            // Keys are the base key plus a suffix: for key "Menu" this reads Menu_Dark, Menu_Main
            // and so on through Menu_ListIndex and Menu_Name.
            tempCol.DarkColor = getColorSet(key + "_Dark");
            tempCol.MainColor = getColorSet(key + "_Main");
            tempCol.LightColor = getColorSet(key + "_Light");
            tempCol.ShadowColor = getColorSet(key + "_Shadow");
            tempCol.GrowColor = getColorSet(key + "_Grow");
            tempCol.TextShadowColor = getColorSet(key + "_TextShadow");
            tempCol.TextMainColor = getColorSet(key + "_TextMain");
            tempCol.TextSelectColor = getColorSet(key + "_TextSelect");
            tempCol.ShadowA = getByte(key + "_ShadowA");
            tempCol.TextShadowPosition = getDouble(key + "_TextShadowPosition");
            
            tempCol.ID = getInt(key + "_ListIndex");
            // Name is assigned only when the key exists; otherwise TemplateColor keeps its own
            // default.
            if (checkKey(key + "_Name"))
            {
                tempCol.Name = getStr(key + "_Name");
            }

            return (tempCol);
        }

        // ---------------------------------------------
        // サウンドデータの取得
        public SoundContent getSoundContentSet(string key, string directoryName)
        {
            // These checkKey calls only log. A missing key still reaches the indexer below, which
            // throws KeyNotFoundException.
            checkKey(key);

            SoundContent sc = new SoundContent();
            Dictionary<object, object> subDict = (Dictionary<object, object>)dict[key];

            checkKey(subDict, "filePath");
            // ファイルバス
            object o = subDict["filePath"];
            // A null filePath leaves sc.filePath unset; otherwise the stored path is resolved
            // against directoryName.
            if (o != null)
            {
                sc.filePath = Util.getAbsoluteFilePath(o.ToString(), directoryName);
            }
            // 音量
            checkKey(subDict, "volume");
            sc.volume = uint.Parse(subDict["volume"].ToString());
            // 音声の置換(テーマファイル読込時にここのチェックはありません)
            checkKey(subDict, "isChange");
            sc.isChange = bool.Parse(subDict["isChange"].ToString());

            return sc;
        }
    }
}
