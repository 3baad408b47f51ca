/*
 * Holds one animation's settings (target group name, frame size, additive flag, loop mode, name)
 * as observable properties, together with the list of member animation data and two metadata
 * lists, user data and edit data. Most scalar setters return early when the value is unchanged, so
 * a change notification fires only on a real change. Copying goes through the protected
 * Set(IAnimationData): the copying constructor and Clone both reach it, and it assigns the scalars
 * through their setters and then clone-copies the three lists into this instance's own lists.
 * DccToolExportOption is not stored; it is looked up in the edit data on each read.
 */
using System.Collections.Generic;
using System.Linq;

using BraraTia.ToolDevelopmentKit.Collections;
using BraraTia.ToolDevelopmentKit.ComponentModel;

namespace BraraTia.ToolDevelopmentKit.Animation.AnimationObject
{
    public class AnimationData : ObservableObject, IAnimationData
    {
        #region Members

        public enum LoopModeType
        {
            OneTime = 0,
            Loop = 1,
        }

        /// <summary>
        /// Observable option object with one flag, IsFrameFormat. Clone makes a new instance
        /// through the private copying constructor, which copies the flag with Set, so a clone
        /// starts with the same flag value as its source.
        /// </summary>
        public class AnimationBinarizeOption : ObservableObject,
                System.ComponentModel.INotifyPropertyChanged,
                System.ICloneable,
                ISettable
        {
            public const int DefaultQuantizeQuality = 9;

            private bool _IsFrameFormat = false;

            public AnimationBinarizeOption()
            {
            }

            #region constructors

            /// <summary>
            /// Used only by Clone. Copying through Set means a null source fails the argument check
            /// here as well.
            /// </summary>
            private AnimationBinarizeOption(AnimationData.AnimationBinarizeOption source)
            {
                Set(source);
            }

            #endregion

            #region properties

            public bool IsFrameFormat
            {
                get
                {
                    return _IsFrameFormat;
                }

                set
                {
                    // Returning here keeps PropertyChanged from firing when the same value is
                    // assigned again.
                    if (_IsFrameFormat == value)
                    {
                        return;
                    }

                    _IsFrameFormat = value;
                    this.OnPropertyChanged(() => this.IsFrameFormat);
                }
            }

            #endregion

            #region Implementation of ICloneable

            /// <summary>
            /// シャロー コピーを作成する
            /// </summary>
            /// <returns>シャロー コピー</returns>
            public object Clone()
            {
                return new AnimationData.AnimationBinarizeOption(this);
            }

            #endregion

            #region Implementation of ISettable

            /// <summary>
            /// 指定したインスタンスからフィールドの値を設定する
            /// </summary>
            /// <param name="source">代入元のインスタンス</param>
            public void Set(object source)
            {
                // A source of any other type becomes null through the as-cast and then fails the
                // NotNull check in the protected overload.
                this.Set(source as AnimationBinarizeOption);
            }

            #endregion

            #region Private/Protected methods

            protected void Set(AnimationBinarizeOption source)
            {
                Ensure.Argument.NotNull(source);
                // Assigning through the property, not the field, raises the change notification
                // when the copied flag differs.
                this.IsFrameFormat = source.IsFrameFormat;
            }

            #endregion
        }

        #endregion

        #region Fields

        /// <summary>
        /// Both metadata lists start empty and are filled in place by Set through CloneCopy. The
        /// setters below can swap in a different list instance.
        /// </summary>
        private IList<IMetaData> _UserData = new ObservableList<IMetaData>();
        private IList<IMetaData> _EditData = new ObservableInstanceList<IMetaData>();

        /// <summary>
        /// Readonly, so the instance is never replaced. Callers and Set change only its contents.
        /// </summary>
        private readonly IList<IMemberAnimationData> _MemberAnimationDataSet;

        private string _Name;
        private string _TargetAnimationGroupName;
        private float _FrameSize;
        private bool _IsAdditiveAnimation;
        private LoopModeType _LoopMode;
        private AnimationBinarizeOption _BinarizeOption;

        #endregion Fields

        #region Constructors

        public AnimationData()
        {
            // Created in the parameterless constructor, which the copying constructor chains to,
            // so the list exists before Set copies into it.
            _MemberAnimationDataSet = new ObservableInstanceList<IMemberAnimationData>();
        }

        /// <summary>
        /// Runs this() first, so the member list exists, then copies every setting and list from
        /// source through Set.
        /// </summary>
        public AnimationData(IAnimationData source) : this()
        {
            Set(source);
        }

        #endregion Constructors

        #region Properties

        public IList<IMetaData> UserData
        {
            get
            {
                return _UserData;
            }
            set
            {
                // Unlike the scalar setters, there is no equality check, so assigning even the
                // same list raises the notification.
                _UserData = value;
                OnPropertyChanged(() => this.UserData);
            }
        }

        public IList<IMetaData> EditData
        {
            get
            {
                return _EditData;
            }
            set
            {
                _EditData = value;
                OnPropertyChanged(() => this.EditData);
            }
        }

        /// <summary>
        /// Each read scans EditData for the first entry whose Key is "DccToolExportOption" and
        /// returns its Value. It returns null when there is no such entry, and a cast exception is
        /// thrown if that entry is not GenericMetaData or its Value is of another type.
        /// </summary>
        public AnimationDccToolExportOption DccToolExportOption
        {
            get
            {
                var editData = this.EditData;
                GenericMetaData genericData = null;
                genericData = (GenericMetaData)editData.FirstOrDefault(
                    metaData => metaData.Key == "DccToolExportOption");

                if (genericData != null)
                {
                    return (AnimationDccToolExportOption)genericData.Value;
                }

                return null;
            }
        }

        public virtual string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                // String equality compares by value, so assigning an equal string raises no
                // notification.
                if (_Name == value)
                {
                    return;
                }
                _Name = value;
                OnPropertyChanged(() => this.Name);
            }
        }

        public string TargetAnimationGroupName
        {
            get
            {
                return _TargetAnimationGroupName;
            }
            set
            {
                if (_TargetAnimationGroupName == value)
                {
                    return;
                }

                _TargetAnimationGroupName = value;
                OnPropertyChanged(() => this.TargetAnimationGroupName);
            }
        }

        public float FrameSize
        {
            get
            {
                return _FrameSize;
            }
            set
            {
                // Exact float comparison. Example: 30.0 then 30.0 raises nothing, while 30.0 then
                // 30.000001 raises a notification.
                if (_FrameSize == value)
                {
                    return;
                }

                _FrameSize = value;
                OnPropertyChanged(() => this.FrameSize);
            }
        }

        public bool IsAdditiveAnimation
        {
            get
            {
                return _IsAdditiveAnimation;
            }
            set
            {
                if (_IsAdditiveAnimation == value)
                {
                    return;
                }
                _IsAdditiveAnimation = value;
                OnPropertyChanged(() => this.IsAdditiveAnimation);
            }
        }

        public LoopModeType LoopMode
        {
            get
            {
                return _LoopMode;
            }
            set
            {
                if (_LoopMode == value)
                {
                    return;
                }
                _LoopMode = value;
                OnPropertyChanged(() => this.LoopMode);
            }
        }

        public IList<IMemberAnimationData> MemberAnimationDataSet
        {
            // Get-only: callers fill or edit this list, they cannot replace it.
            get { return _MemberAnimationDataSet; }
        }

        public AnimationBinarizeOption BinarizeOption
        {
            get
            {
                return _BinarizeOption;
            }
            // No change notification is raised here, and the field stays null until something
            // assigns it, since no constructor sets it.
            set
            {
                _BinarizeOption = value;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Builds a new AnimationData through the copying constructor, so the clone gets its lists
        /// through CloneCopy rather than sharing this instance's lists.
        /// </summary>
        public virtual object Clone()
        {
            return new AnimationData(this);
        }

        /// <summary>
        /// Any source that is not an IAnimationData becomes null and fails the argument check in
        /// the protected overload.
        /// </summary>
        public virtual void Set(object source)
        {
            Set(source as IAnimationData);
        }

        /// <summary>
        /// Copies TargetAnimationGroupName, FrameSize, IsAdditiveAnimation and LoopMode through
        /// their setters, which notify only on change. It then clone-copies the member animation
        /// data, user data and edit data from source into this instance's existing lists.
        /// </summary>
        protected void Set(IAnimationData source)
        {
            Ensure.Argument.NotNull(source);

            this.TargetAnimationGroupName   = source.TargetAnimationGroupName;
            this.FrameSize                  = source.FrameSize;
            this.IsAdditiveAnimation        = source.IsAdditiveAnimation;
            this.LoopMode                   = source.LoopMode;

            source.MemberAnimationDataSet.CloneCopy(this.MemberAnimationDataSet);

            source.UserData.CloneCopy(this.UserData);

            source.EditData.CloneCopy(this.EditData);
        }

        #endregion Methods
    }
}
