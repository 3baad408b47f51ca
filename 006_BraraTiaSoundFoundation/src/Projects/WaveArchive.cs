/*
 * A sound set item with a load type held in its parameter dictionary under the key
 * "WaveArchiveLoadType". The property reads and writes that entry through GetValue and SetValue.
 */
namespace BraraTia.SoundFoundation.Projects
{
    using BraraTia.ToolDevelopmentKit;

    /// <summary>
    /// Defines the Wave Archive object.
    /// </summary>
    public class WaveArchive : SoundSetItem
    {
        #region Property

        /// <summary>
        /// Load type for Wave Archive resource.
        /// </summary>
        public WaveArchiveLoadType LoadType { get { return this.GetValue<WaveArchiveLoadType>("WaveArchiveLoadType"); } set { this.SetValue<WaveArchiveLoadType>("WaveArchiveLoadType", value); } }

        #endregion

        #region InitializeParameters

        protected override void InitializeParameters()
        {
            base.InitializeParameters();

            // The base parameters are registered first. This key must match the string LoadType
            // uses, or the property will not find its entry.
            this.Parameters.AddValue("WaveArchiveLoadType", new WaveArchiveLoadTypeParameterValue());
        }

        #endregion

        #region Constructor

        public WaveArchive() { }

        #endregion
    }
}
