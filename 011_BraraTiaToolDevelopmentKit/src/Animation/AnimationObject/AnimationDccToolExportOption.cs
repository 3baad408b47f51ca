/*
 * Holds export settings for an animation: a start and end frame, a magnification factor, a source
 * path and nested bake settings. It is a plain settings object with no logic beyond its
 * constructor, which starts it with a fresh AnimationBakeOption.
 */
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    public class AnimationDccToolExportOption : GenericMetaDataValue
    {
        public AnimationDccToolExportOption()
        {
            // A newly created option therefore has a non-null BakeOption, although the setter can
            // still replace it with any value.
            BakeOption = new AnimationBakeOption();
        }

        public int StartFrame
        {
            get
            {
                return mStartFrame;
            }
            set
            {
                mStartFrame = value;
            }
        }

        public int EndFrame
        {
            get
            {
                return mEndFrame;
            }
            set
            {
                mEndFrame = value;
            }
        }

        public float Magnify
        {
            get
            {
                return mMagnify;
            }
            set
            {
                mMagnify = value;
            }
        }

        public string SourcePath
        {
            get
            {
                return mSourcePath;
            }
            set
            {
                mSourcePath = value;
            }
        }

        public AnimationBakeOption BakeOption
        {
            get
            {
                return mBakeOption;
            }
            set
            {
                mBakeOption = value;
            }
        }

        /// <summary>
        /// Unset fields keep their defaults: both frames 0, magnification 0 and a null source path.
        /// </summary>
        private int mStartFrame;
        private int mEndFrame;
        private float mMagnify;
        private string mSourcePath;
        private AnimationBakeOption mBakeOption;

        /// <summary>
        /// Bake settings: a flag for baking everything and a frame precision chosen from the enum
        /// below.
        /// </summary>
        public class AnimationBakeOption
        {
            public enum FramePrecisionType
            { 
                _1_1,
                _1_2,
                _1_5,
                _1_10
            }
            public bool IsBakeAllEnabled
            {
                get{return mIsBakeAllEnabled;}
                set{mIsBakeAllEnabled = value;}
            }

            public FramePrecisionType FramePrecision
            {
                get{return mFramePrecision;}
                set{mFramePrecision = value;}
            }
            
            /// <summary>
            /// A new bake option starts with bake-all disabled and precision _1_1.
            /// </summary>
            private bool mIsBakeAllEnabled = false;
            private FramePrecisionType mFramePrecision = FramePrecisionType._1_1;
        }
    }
}
