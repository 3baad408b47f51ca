/*
 * Holds the setup for XML parameter serialization. It keeps the element names for the container
 * and for each entry, and a dictionary that maps a kind name to a factory for its parameter value
 * class.
 */
using System;

namespace BraraTia.SoundFoundation.Core.Parameters
{
    public class XmlParameterSerializerBase
    {
        /// <summary>
        /// Built once in the constructor and returned as is by Factorys, so entries that callers
        /// add sit beside the eight built-in ones.
        /// </summary>
        private ParameterValueFactoryDictionary factorys;
        private string ElementNodeName_;
        private string ElementLeafName_;
        public XmlParameterSerializerBase()
        {
            this.ElementNodeName = "Parameters";
            this.ElementLeafName = "Parameter";
            this.factorys = new ParameterValueFactoryDictionary(); ;
            // Registers eight keys, each paired with a factory for one parameter value class.
            this.Factorys.Add("Text", new ParameterValueFactory<TextParameterValue>());
            this.Factorys.Add("FilePath", new ParameterValueFactory<FilePathParameterValue>());
            this.Factorys.Add("Integer", new ParameterValueFactory<IntParameterValue>());
            this.Factorys.Add("UInteger", new ParameterValueFactory<UIntParameterValue>());
            this.Factorys.Add("ULong", new ParameterValueFactory<ULongParameterValue>());
            this.Factorys.Add("Float", new ParameterValueFactory<FloatParameterValue>());
            this.Factorys.Add("Double", new ParameterValueFactory<DoubleParameterValue>());
            this.Factorys.Add("Boolean", new ParameterValueFactory<BoolParameterValue>());
        }
        public ParameterValueFactoryDictionary Factorys
        {
            get { return this.factorys; }
        }
        /// <summary>
        /// Defaults to Parameters, and ElementLeafName defaults to Parameter; both can be changed
        /// after construction.
        /// </summary>
        public string ElementNodeName
        {
            get { return this.ElementNodeName_; }
            set { this.ElementNodeName_ = value; }
        }
        public string ElementLeafName
        {
            get { return this.ElementLeafName_; }
            set { this.ElementLeafName_ = value; }
        }
    }
}
