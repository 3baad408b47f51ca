/*
 * Declares one content piece that is held as an XML string, can be cloned and can export itself to
 * an XmlWriter.
 */
using System;
using System.ComponentModel;
using System.Xml;

namespace BraraTia.ToolDevelopmentKit.Xml.Complex
{
    public interface IXmlContent : ICloneable , INotifyPropertyChanged , ISettable
    {
        string Xml {
            get; set;
        }

        void Export( XmlWriter writer );
    }
}
