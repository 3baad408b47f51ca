/*
 * Wraps a VelocityRegion component for the Windows Forms side. The constructor copies the region's
 * file path, encoding, original key and velocity bounds into local fields, which the getters
 * return, and subscribes to the region's parameter changes so those fields are re-read. Setters go
 * through private Update methods that change the cached field and then, when the region sits under
 * a key region whose parent is a ComponentSampleMapAdapter, pass the value to that adapter's
 * SetValue under a parameter name. The Minimum and Maximum setters also move the touching bound of
 * the neighbouring region in the parent's ComponentVelocityRegionCollection, so adjacent ranges
 * stay contiguous.
 */
using System.Text;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundFoundation.Core;
using BraraTia.SoundFoundation.Core.Parameters;

namespace BraraTia.SoundFoundation.Windows.Forms
{
    /// <summary>
    /// Represents the connection between the <see cref="System.Windows.Forms"/> world and the <see cref="BraraTia.SoundFoundation.Projects.Component"/> world.
    /// </summary>
    public class ComponentVelocityRegion : IVelocityRegion
    {
        /// <summary>
        /// The wrapped region; the getters below read the cached fields rather than this object.
        /// </summary>
        private VelocityRegion backing;
        private int velocityMin;
        private int velocityMax;
        private string filePath;
        private int originalKey;
        private WaveEncoding encode;
        private IKeyRegion parent;

        /// <summary>
        /// Caches the current values of the backing region, then subscribes to its
        /// ParameterValueChanged event.
        /// </summary>
        public ComponentVelocityRegion(VelocityRegion target)
        {
            backing = target;
            filePath = backing.FilePath;
            encode = backing.Encoding;
            originalKey = backing.OriginalKey;
            velocityMin = backing.VelocityMin;
            velocityMax = backing.VelocityMax;
            // Any parameter change on the region re-reads every cached field in
            // Parameters_ParameterValueChanged.
            backing.Parameters.ParameterValueChanged += new ParameterEventHandler(Parameters_ParameterValueChanged);
        }

        /// <summary>
        /// Gets or sets a parent of the <see cref="ComponentVelocityRegion"/> object.
        /// </summary>
        public IKeyRegion Parent
        {
            get { return parent; }
            set { parent = value; }
        }
      
       
        /// <summary>
        /// Gets or sets the component referenced by the <see cref="ComponentVelocityRegion"/> object.
        /// </summary>
        public Component Target
        {
            get { return backing; }
            // Only the reference changes here; the cached values and the event subscription made
            // in the constructor stay as they were, and a component that is not a VelocityRegion
            // throws InvalidCastException.
            set { backing = (VelocityRegion)value; }
        }

        /// <summary>
        /// Writes the minimum with no clamping to 0..127 and no change to the previous region's
        /// maximum, unlike Minimum.
        /// </summary>
        public int MinimumIntact
        {
            set { UpdateMinimum(value); }
        }


        /// <summary>
        /// Writes the maximum with no clamping and no change to the next region's minimum, unlike
        /// Maximum.
        /// </summary>
        public int MaximumIntact
        {
            set { UpdateMaximum(value); }
        }



        /// <summary>
        /// Gets or sets the minimum velocity of the <see cref="ComponentVelocityRegion"/> object.
        /// </summary>
        public int Minimum
        {
            get
            { return velocityMin; }

            set
            {
                const int velocityLimit = 127;

                int min = value;

                if (Parent != null && Parent.Children != null)
                {
                    ComponentVelocityRegionCollection sameLevelRegions = (ComponentVelocityRegionCollection)Parent.Children;
                    ComponentVelocityRegion prevVelocityRegion = sameLevelRegions.PrevChild(this);
                    // The neighbour moves only when the two ranges touch: with regions 0..63 and
                    // 64..127, setting this Minimum to 50 finds 63 == 64 - 1, so the previous
                    // Maximum becomes 49 and this Minimum 50.
                    if (prevVelocityRegion != null && prevVelocityRegion.Maximum == this.Minimum - 1)
                    {
                        int max = value - 1;
                        // A value of 0 would leave the neighbour at -1, so it is held at 0 and
                        // this region's minimum is pushed to 1.
                        if (max < 0)
                        {
                            max = 0;
                            min = max + 1;
                        }
                        // A value of 200 gives min 127 and neighbour max 126, keeping the two
                        // ranges adjacent.
                        if (min > velocityLimit)
                        {
                            min = velocityLimit;
                            max = min - 1;
                        }

                        prevVelocityRegion.UpdateMaximum(max);
                    }
                }

                // The same clamp applies when there is no touching neighbour, so the stored
                // minimum always lies in 0..127.
                if (min < 0) { min = 0; }
                if (min > velocityLimit) { min = velocityLimit; }
                UpdateMinimum(min);
            }
        }


        /// <summary>
        /// Gets or sets the maximum velocity of the <see cref="ComponentVelocityRegion"/> object.
        /// </summary>
        public int Maximum
        {
            get
            { return velocityMax; }
            set
            {
                const int velocityLimit = 127;

                int max = value;

                if (Parent != null && Parent.Children != null)
                {
                    ComponentVelocityRegionCollection sameLevelRegions = (ComponentVelocityRegionCollection)Parent.Children;
                    ComponentVelocityRegion nextVelocityRegion = sameLevelRegions.NextChild(this);
                    // Mirrors Minimum: with 0..63 and 64..127, setting Maximum to 70 finds 64 ==
                    // 63 + 1, so the next region's Minimum becomes 71.
                    if (nextVelocityRegion != null && nextVelocityRegion.Minimum == this.Maximum + 1)
                    {
                        int min = value + 1;
                        // Setting 127 would push the neighbour to 128, so it stops at 127 and this
                        // maximum drops to 126; a negative value gives max 0 and neighbour min 1.
                        if (min > velocityLimit)
                        {
                            min = velocityLimit;
                            max = min - 1;
                        }
                        if (max < 0)
                        {
                            max = 0;
                            min = max + 1;
                        }

                        nextVelocityRegion.UpdateMinimum(min);
                    }
                }

                if (max < 0) { max = 0; }
                if (max > velocityLimit) { max = velocityLimit; }
                UpdateMaximum(max);
            }
        }
        /// <summary>
        /// Gets or sets the file path of the <see cref="ComponentVelocityRegion"/> object.
        /// </summary>
        public string FilePath
        {
            get
            { return filePath; }
            set
            { UpdateFilePath(value); }
        }

        
        /// <summary>
        /// Gets or sets the original key of the <see cref="ComponentVelocityRegion"/> object.
        /// </summary>
        public int OriginalKey
        {
            get
            { return originalKey; }
            set
            { UpdateOriginalKey(value); }
        }


        /// <summary>
        /// Gets or sets the wave encoding of the <see cref="ComponentVelocityRegion"/> object.
        /// </summary>
        public WaveEncoding WaveEncoding
        {
            get
            { return encode; }
            set
            { UpdateWaveEncoding(value); }
        }



        /// <summary>
        /// UpdateMinimum writes the neighbour's bound directly, so that change is not clamped and
        /// does not move any further region.
        /// </summary>
        private void UpdateMinimum(int minimum)
        {
            velocityMin = minimum;
            if (Parent != null && Parent.Parent != null)
            {
                // The grandparent must be a ComponentSampleMapAdapter or this cast throws; without
                // a grandparent only the cached field changes.
                ComponentSampleMapAdapter sampleMap = (ComponentSampleMapAdapter)Parent.Parent;
                sampleMap.SetValue(Target, "VelocityMin", minimum);
            }
        }

        private void UpdateMaximum(int maximum)
        {
            velocityMax = maximum;
            if (Parent != null && Parent.Parent != null)
            {
                ComponentSampleMapAdapter sampleMap = (ComponentSampleMapAdapter)Parent.Parent;
                sampleMap.SetValue(Target, "VelocityMax", maximum);
            }
        }

        private void UpdateFilePath(string filePath)
        {
            this.filePath = filePath;
            if (Parent != null && Parent.Parent != null)
            {
                ComponentSampleMapAdapter sampleMap = (ComponentSampleMapAdapter)Parent.Parent;
                sampleMap.SetValue(Target, "FilePath", filePath);
            }
        }

        private void UpdateOriginalKey(int originalKey)
        {
            this.originalKey = originalKey;
            if (Parent != null && Parent.Parent != null)
            {
                ComponentSampleMapAdapter sampleMap = (ComponentSampleMapAdapter)Parent.Parent;
                sampleMap.SetValue(Target, "OriginalKey", originalKey);
            }
        }


        private void UpdateWaveEncoding(WaveEncoding encode)
        {
            this.encode = encode;
            if (Parent != null && Parent.Parent != null)
            {
                ComponentSampleMapAdapter sampleMap = (ComponentSampleMapAdapter)Parent.Parent;
                sampleMap.SetValue(Target, "WaveEncoding", encode);
            }
        }


        void Parameters_ParameterValueChanged(object sender, ParameterEventArgs e)
        {
            // All five fields are re-read whichever parameter changed, since the event handler
            // does not look at which one it was.
            filePath = backing.FilePath;
            encode = backing.Encoding;
            originalKey = backing.OriginalKey;
            velocityMin = backing.VelocityMin;
            velocityMax = backing.VelocityMax;

            if (Parent != null && Parent.Parent != null)
            {
                ComponentSampleMapAdapter sampleMap = (ComponentSampleMapAdapter)Parent.Parent;
                // The sample map is asked to refresh after the cache is up to date.
                sampleMap.Update();
            }
        }
    }
}
