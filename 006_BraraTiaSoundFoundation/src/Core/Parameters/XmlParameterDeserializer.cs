/*
 * Reads the child elements of a matching XML element and loads them into a parameter dictionary.
 * Each child supplies Name, Type and Value attributes. An unknown name gets a new value from the
 * factory registered under Type, and then the Value text is parsed into the entry. An existing
 * entry keeps its instance and only receives the parsed text.
 */
using System;
using System.Xml;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Core.Parameters
{
    /// <summary>
    /// Xml から ParameterValueVariable のインスタンスを生成するクラスです。
    /// </summary>
    public class XmlParameterDeserializer
        : XmlParameterSerializerBase
    {
        /// <summary>
        /// xmlCardinalElement の子 Parameter エレメントから ParameterValueVariable のインスタンスを生成し、dictionary に格納します。
        /// </summary>
        /// <param name="xmlCardinalElement">対象のエレメント。</param>
        /// <param name="dictionary">生成したインスタンスを格納するディクショナリ。</param>
        /// <param name="filter">指定した場合デシリアライズする際に dictionary に含むフィルタです。Null の場合は無視されます。</param>
        public void Execute(XmlElement xmlCardinalElement, IParameterDictionary dictionary, IParameterFilter filter)
        {
            XmlElement xmlParamEl   = null;
            string key              = null;
            string typeName         = null;
            string value            = null;
            // A root element with another name is ignored, and the dictionary is left untouched.
            if (xmlCardinalElement.Name == ElementNodeName)
            {
                foreach (XmlNode node in xmlCardinalElement.SelectNodes(ElementLeafName))
                {
                    xmlParamEl = (XmlElement) node;

                    // A child element missing any of the three attributes is skipped without
                    // error.
                    if (xmlParamEl.HasAttribute("Name") &&
                        xmlParamEl.HasAttribute("Type") &&
                        xmlParamEl.HasAttribute("Value"))
                    {
                        if (filter != null)
                        {
                            // The name is read early only so the filter can reject the item before
                            // any dictionary work.
                            key = xmlParamEl.GetAttribute("Name");

                            // 指定したアイテムが filter を通らない場合、更新を行わない
                            if (!filter.Filter(key))
                                continue;
                        }

                        // Any exception while creating, adding or parsing one entry is swallowed,
                        // and the loop moves on to the next element. Entries handled earlier stay
                        // loaded.
                        try
                        {
                            key =       xmlParamEl.GetAttribute("Name");
                            typeName =  xmlParamEl.GetAttribute("Type");
                            value =     xmlParamEl.GetAttribute("Value");

                            if (!dictionary.ContainsKey(key))
                                dictionary.AddValue(key, GetParameterValue(typeName));

                            dictionary[key].Parse(value);
                        }
                        catch
                        {
                            // ignoring.
                        }
                    }
                }
            }
        }

        private IParameterValue GetParameterValue(string typeName)
        {
            IParameterValueFactory parameterValueFactory = null;
            // The assignment inside the condition fetches the factory for typeName. A null factory
            // makes this method return null instead of a new value.
            if ((parameterValueFactory = Factorys[typeName]) != null)
                return parameterValueFactory.Create();
            else
                return null;
        }

    }
}
