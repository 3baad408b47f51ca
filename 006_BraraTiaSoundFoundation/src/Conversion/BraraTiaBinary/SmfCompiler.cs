/*
 * Converts one SMF-type sequence sound by running an external SMF converter on the sound's own
 * file path. The constructor rejects any other file type and sets the time base to 48.
 * ConverterExePath must be set before RunInternal. PreRunInternal reports the output item's dirty
 * flag. The converter's messages are attached to both the compiled and the related components.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using BraraTia.ToolDevelopmentKit;
using BraraTia.SoundFoundation.Logs;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary;
using BraraTia.SoundFoundation.Resources;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    public sealed class SmfCompiler : ContentCompiler<ConversionContext>, IComponentCompiler
    {
        #region メンバ変数

        private IOutputItem outputItem_;
        private string converterExePath_;
        private int timeBase_;

        private HashSet<Component> components_ = new HashSet<Component>();
        private HashSet<Component> relatedComponents_ = new HashSet<Component>();

        #endregion



        #region コンストラクタ

        public SmfCompiler(SequenceSound component, IOutputItem outputItem)
        {
            Ensure.Argument.NotNull(component);
            Ensure.Argument.NotNull(outputItem);

            if (component.FileType != SequenceSoundFileType.Smf)
            {
                throw new Exception("internal error : sequence sound file type must be smf.");
            }

            components_.Add(component);

            outputItem_ = outputItem;

            // This matches the value SmfConverter uses when the time base is 0.
            this.TimeBase = 48;
        }

        #endregion



        #region プロパティ

        public ICollection<Component> Components
        {
            get { return components_; }
        }

        public ICollection<Component> RelatedComponents
        {
            get { return relatedComponents_; }
        }

        public IOutputItem OutputTargetItem
        {
            get { return outputItem_; }
        }

        public string ConverterExePath
        {
            get { return converterExePath_; }
            set { converterExePath_ = value; }
        }

        public int TimeBase
        {
            get { return timeBase_; }
            set { timeBase_ = value; }
        }

        #endregion

        #region 内部プロパティ

        /// <summary>
        /// With only the constructor's sound in the set, First returns that sound. The cast to
        /// SequenceSound in RunInternal relies on this.
        /// </summary>
        private Component TargetComponent
        {
            get { return components_.First(); }
        }

        #endregion

        #region 先祖からのオーバーライド

        protected override bool PreRunInternal(ConversionContext context)
        {
            return OutputTargetItem.IsDirty;
        }

        protected override void RunInternal(ConversionContext context)
        {
            // Checked only for null. SmfConverter's constructor also rejects an empty path.
            if (ConverterExePath == null)
            {
                throw new Exception("internal error : converter exe path not initialized.");
            }

            // The input is the sound's original file, not an intermediate path.
            var task = new SmfConverter(ConverterExePath)
            {
                InputPath = (this.TargetComponent as SequenceSound).FilePath,
                OutputPath = outputItem_.Path,
                TimeBase = TimeBase,
                TargetComponents = components_.Concat(relatedComponents_).ToArray(),

                LogPrefix = "[SEQ] "
            };

            task.Run(context);
        }

        #endregion
    }
}
