using System;
using System.Xml;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Core.Parameters
{
    /// <summary>
    /// ParameterValueVariable をシリアライズしてから、
    /// 指定された XmlDocument に格納するクラスです。
    /// </summary>
    public class XmlParameterSerializer
        : XmlParameterSerializerBase
    {
        /// <summary>
        /// ParameterValueVariable をシリアライズしてから、指定された XmlDocument に
        /// 格納します。
        /// </summary>
        /// <param name="doc">親エレメントを含む XmlDocument。</param>
        /// <param name="dictionary">シリアライズする対象のパラメータ。</param>
        /// <param name="filter">指定した場合シリアライズする際に dictionary に含むフィルタです。Null の場合は無視されます。</param>
        /// <returns>生成されたエレメント。</returns>
        public XmlElement Execute(XmlDocument doc, IParameterDictionary dictionary, IParameterFilter filter)
        {
            XmlElement parentElement    = null;
            XmlElement xmlParamElement  = null;
            string key                  = null;
            IParameterValue value       = null;

            parentElement = doc.CreateElement(ElementNodeName);
            // Keys is a copied array, so the output order follows the dictionary's enumeration at
            // this moment.
            String[] keys = dictionary.Keys;

            for (int i = 0; i < keys.Length; ++i)
            {
                key     = keys[i];
                value   = dictionary[key];

                // Filtered-out keys write no element, but the value lookup above still runs for
                // them.
                if (filter != null)
                {
                    // 指定したアイテムが filter を通らない場合、更新を行わない
                    if (!filter.Filter(key))
                        continue;
                }

                xmlParamElement = CreateParameterElement(doc, key, value);
                parentElement.AppendChild(xmlParamElement);
            }

            return parentElement;
        }

        /// <summary>
        /// ParameterValueVariable をシリアライズしてから、指定された XmlDocument に
        /// 格納します。
        /// </summary>
        /// <param name="doc">親エレメントを含む XmlDocument。</param>
        /// <returns>生成されたエレメント。</returns>
        public XmlElement Execute(XmlDocument doc, IParameterDictionary dictionary, string[] keys)
        {
            XmlElement parentElement    = null;
            XmlElement paramElement     = null;
            string key                  = null;
            IParameterValue value       = null;

            parentElement = doc.CreateElement(ElementNodeName);

            // No filter here; every listed key is written in the given order, and a key the
            // dictionary lacks is written with whatever its indexer returns for it.
            for (int i = 0; i < keys.Length; ++i)
            {
                key     = keys[i];
                value   = dictionary[key];

                paramElement = CreateParameterElement(doc, key, value);
                parentElement.AppendChild(paramElement);
            }

            return parentElement;
        }

        /// <summary>
        /// ParameterValueVariable を保存する XmlElement を生成します。
        /// </summary>
        /// <param name="doc">親エレメントを含む XmlDocument。</param>
        /// <param name="key">取得した要素に名前を付ける Key 要素。</param>
        /// <param name="value">XmlElement の ValueAttr 属性に変換する ParameterValueVariable。</param>
        /// <returns>生成されたエレメント。</returns>
        public XmlElement CreateParameterElement(XmlDocument doc, string key, IParameterValue value)
        {
            XmlElement xmlElement   = null;
            string typeName         = null;

            typeName = GetParameterTypeString(value);

            // 作成した XmlElement に Key と取得して TypeString と Value を保存する。
            xmlElement = doc.CreateElement(ElementLeafName);
            xmlElement.SetAttribute("Name",      key);
            xmlElement.SetAttribute("Type",      typeName);
            // Loading calls Parse on this text, so ToString must produce text that the same value
            // type can parse back.
            xmlElement.SetAttribute("Value",     value.ToString());

            return xmlElement;
        }

        private string GetParameterTypeString(IParameterValue value)
        {
            Type type = value.GetType();

            // 指定した Value の型を生成するファクトリを探して、その Key を返します。
            foreach (var item in Factorys)
            {
                // Matching uses the exact runtime type, so a subclass of a registered type finds
                // no factory key. If several factories share a type, the first one enumerated
                // wins.
                if (type == item.Value.Type)
                {
                    return item.Key;
                }
            }
            return String.Empty;
        }
    }
}
