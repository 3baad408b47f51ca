using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

namespace BraraTia.SoundFoundation.Legacies.FileFormat.Nw4rFileFormat
{
    /// <summary>
    /// A legacy XML file. The root element must carry the name of the file kind; each attribute
    /// sets the property of the same name, each child element fills the property of its name, and
    /// the children of a list element are its items, e.g.
    /// &lt;SoundSet&gt;&lt;BankList&gt;&lt;Bank Label="BANK_A" FilePath="a.rbnk"/&gt;&lt;/BankList&gt;&lt;/SoundSet&gt;.
    /// Unknown names are format errors.
    /// </summary>
    public abstract class Nw4rXmlFile
    {
        public string FilePath { get; set; }

        protected abstract string RootElementName { get; }

        public void Load(string filePath)
        {
            XmlDocument document = new XmlDocument();
            document.Load(filePath);

            if (document.DocumentElement.Name != this.RootElementName)
            {
                throw new FormatException(string.Format("'{0}' is not a {1} file.", filePath, this.RootElementName));
            }

            this.FilePath = filePath;
            Read(document.DocumentElement, this, Path.GetDirectoryName(Path.GetFullPath(filePath)));
        }

        private static void Read(XmlElement element, object target, string directory)
        {
            foreach (XmlAttribute attribute in element.Attributes)
            {
                LegacyValueBinder.Set(target, attribute.Name, attribute.Value);
            }

            IList list = target as IList;

            foreach (XmlNode node in element.ChildNodes)
            {
                XmlElement child = node as XmlElement;
                if (child == null) { continue; }

                // In a list, an element named as a property of the list's own class (such as an
                // envelope) fills that property; any other element is an item.
                PropertyInfo property = list == null
                    ? LegacyValueBinder.GetProperty(target, child.Name)
                    : target.GetType().GetProperty(child.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase | BindingFlags.DeclaredOnly);
                object item;
                if (property == null)
                {
                    item = Activator.CreateInstance(target.GetType().GetProperty("Item").PropertyType);
                    list.Add(item);
                }
                else
                {
                    item = property.GetValue(target, null);
                    if (item == null)
                    {
                        item = Activator.CreateInstance(property.PropertyType);
                        property.SetValue(target, item, null);
                    }
                }
                Read(child, item, directory);
            }

            // File paths in the file are relative to the folder of the file.
            Nw4rXmlItem fileItem = target as Nw4rXmlItem;
            if (fileItem != null && fileItem.FilePath != null)
            {
                fileItem.FullPath = Path.GetFullPath(Path.Combine(directory, fileItem.FilePath));
            }
        }
    }

    /// <summary>An item of a legacy file. FullPath is FilePath made absolute against the file's folder.</summary>
    public class Nw4rXmlItem
    {
        public Nw4rXmlItem()
        {
            this.Label = string.Empty;
            this.Enabled = true;
        }

        public string Label { get; set; }
        public string Comment { get; set; }
        public bool Enabled { get; set; }
        public int ColorIndex { get; set; }
        public string FilePath { get; set; }
        public string FullPath { get; internal set; }
    }

    /// <summary>An item of a legacy file that holds other items.</summary>
    public class Nw4rXmlItemList<T> : List<T>
    {
        public Nw4rXmlItemList()
        {
            this.Label = string.Empty;
            this.Enabled = true;
        }

        public string Label { get; set; }
        public string Comment { get; set; }
        public bool Enabled { get; set; }
        public int ColorIndex { get; set; }
    }

    public enum Nw4rXmlPanMode { Dual, Balance }

    public enum Nw4rXmlPanCurve { Sqrt, Sqrt0Db, Sqrt0DbClamp, SinCos, SinCos0Db, SinCos0DbClamp, Linear, Linear0Db, Linear0DbClamp }

    public enum Nw4rDecayCurve { Log, Linear }

    public class Nw4rAdsrEnvelope
    {
        public int Attack { get; set; }
        public int Decay { get; set; }
        public int Sustain { get; set; }
        public int Hold { get; set; }
        public int Release { get; set; }
    }

    public class Nw4rSound3DParam
    {
        public Nw4rDecayCurve DecayCurve { get; set; }
        public double DecayRatio { get; set; }
        public int DopplerFactor { get; set; }
        public bool VolumeCtrl { get; set; }
        public bool PanCtrl { get; set; }
        public bool SurroundPanCtrl { get; set; }
        public bool PriorityCtrl { get; set; }
        public bool FilterCtrl { get; set; }
    }

    /// <summary>Root element "SoundMakerProject"; SoundSets lists the sound set files.</summary>
    public class Nw4rSoundMakerProject : Nw4rXmlFile
    {
        private List<SoundSet> soundSets = new List<SoundSet>();

        protected override string RootElementName { get { return "SoundMakerProject"; } }

        public List<SoundSet> SoundSets { get { return this.soundSets; } }

        public class SoundSet
        {
            public string FilePath { get; set; }
        }
    }
}
