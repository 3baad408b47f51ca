/*
 * Compiles a sequence sound to binary by running the sequence text converter, then reads the
 * output back and stores each sound's start offset and track allocation flags on it. The
 * constructor picks the converter input: a text-type sound uses its own file path, and an SMF-type
 * sound uses the path of its ".Intermediate" output item, which must already exist.
 * ConverterExePath must be set before RunInternal. PreRunInternal reports whether the output item
 * is dirty. PostRunInternal parses the output and writes its results through the SequenceSoundEx
 * extension methods.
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
    public class SequenceSoundCompiler : ContentCompiler<ConversionContext>, IComponentCompiler
    {
        #region メンバ変数

        private string inputPath_;
        private IOutputItem outputItem_;
        private string converterExePath_;

        /// <summary>
        /// Each entry is cast to SequenceSound in DeployStartOffset and receives a start offset.
        /// </summary>
        private HashSet<Component> components_ = new HashSet<Component>();

        /// <summary>
        /// Related components only take part in log attribution through TargetComponents. They get
        /// no offsets.
        /// </summary>
        private HashSet<Component> relatedComponents_ = new HashSet<Component>();

        #endregion



        #region コンストラクタ

        public SequenceSoundCompiler(SequenceSound component, IOutputItem outputItem)
        {
            Ensure.Argument.NotNull(component);
            Ensure.Argument.NotNull(outputItem);

            components_.Add(component);

            outputItem_ = outputItem;

            // Any file type other than text or SMF is an internal error.
            switch (component.FileType)
            {
            case SequenceSoundFileType.Text:
                inputPath_ = component.FilePath;
                break;

            case SequenceSoundFileType.Smf:
                inputPath_ = GetIntermediatePath(component);
                break;

            default:
                throw new Exception("internal error : invalid sequence file type.");
            }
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

        #endregion


        #region 先祖からのオーバーライド

        protected override bool PreRunInternal(ConversionContext context)
        {
            return OutputTargetItem.IsDirty;
        }

        /// <summary>
        /// ConverterExePath is checked only for null here. An empty value reaches the converter's
        /// constructor.
        /// </summary>
        protected override void RunInternal(ConversionContext context)
        {
            if (ConverterExePath == null)
            {
                throw new Exception("internal error : converter exe path not initialized.");
            }

            var task = new SequenceSoundTextConverter(ConverterExePath)
            {
                InputPath = inputPath_,
                OutputPath = outputItem_.Path,
                TargetComponents = components_.Concat(relatedComponents_).ToArray(),

                LogPrefix = "[SEQ] "
            };

            task.Run(context);
        }

        protected override void PostRunInternal(ConversionContext context)
        {
            this.DeployStartOffset(context);
        }

        #endregion



        #region その他の関数

        /// <summary>
        /// Parses the compiled output once, then looks up each component's StartPosition label in
        /// it. A missing label raises KeyNotFoundException, which is turned into a
        /// ConversionException whose error line carries the formatted message and the component.
        /// </summary>
        private void DeployStartOffset(ConversionContext parent)
        {
            using (var stream = outputItem_.OpenRead())
            {
                var reader = parent.CreateBinaryReader(stream);

                var soundBinaryReader = new SequenceSoundBinaryReader();
                soundBinaryReader.Parse(reader);

                foreach (SequenceSound component in Components)
                {
                    SequenceSoundBinaryReader.StartPositionInfo info;
                    try
                    {
                        // Reads through the same reader that Parse used, so the stream stays open
                        // for the whole loop.
                        info = soundBinaryReader.GetStartPositionInfo(reader, component.StartPosition);
                    }
                    catch (KeyNotFoundException ex)
                    {
                        string message = MessageResource.Message_SequenceStartLabelNotFound;
                        message = string.Format(message, ex.Message);
                        throw new ConversionException(new ErrorLine(message, component));
                    }
                    component.SetStartOffset((uint)info.OffsetFromDataBlockBody);
                    component.SetAllocateTrackFlags(info.AllocateTrackFlags);
                }
            }
        }

        /// <summary>
        /// Any failure in the lookup, such as no output target or no ".Intermediate" item, becomes
        /// one internal error that keeps the cause as its inner exception.
        /// </summary>
        private static string GetIntermediatePath(SequenceSound component)
        {
            try
            {
                return component.GetOutputTarget().ItemDictionary[".Intermediate"].Path;
            }
            catch (Exception ex)
            {
                throw new Exception("internal error : intermediate output item not found.", ex);
            }
        }

        #endregion
    }
}
