/*
 * Group is a sound set item with two stored parameters: an output type, and a data size that
 * starts at -1.
 */
using BraraTia.SoundFoundation.Core;


namespace BraraTia.SoundFoundation.Projects
{
    public class Group
        : SoundSetItem
    {
        public const string ParameterNameOfDataSize = "DataSize";


        public GroupOutputType OutputType
        {
            get { return GetValue<GroupOutputType>("GroupOutputType"); }
            set { SetValue("GroupOutputType", value); }
        }


        public int DataSize
        {
            get { return this.GetIntValue(ParameterNameOfDataSize); }
            set { this.SetIntValue(ParameterNameOfDataSize, value); }
        }

        /// <summary>
        /// The base parameters are set up first; then the output-type value is registered under the
        /// same name that the OutputType property reads and writes.
        /// </summary>
        protected override void InitializeParameters()
        {
            base.InitializeParameters();
            Parameters.AddValue("GroupOutputType", new GroupOutputTypeParameterValue());
            SetInstanceIntValue(ParameterNameOfDataSize, -1);
        }
    }
}
