/*
 * Declares an XML document that can be cloned and set, and is made up of a named root element and
 * a list of content pieces.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace BraraTia.ToolDevelopmentKit.Xml.Complex
{
    public interface IXmlComplexDocument : ICloneable , INotifyPropertyChanged , ISettable
    {
        string RootElementName {
            get; set;
        }

        IList<IXmlContent> Contents {
            get; set;
        }
    }
}
