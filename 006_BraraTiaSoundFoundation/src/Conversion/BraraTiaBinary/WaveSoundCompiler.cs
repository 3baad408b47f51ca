/*
 * Writes a wave sound set to a binary file, built against a wave archive supplied at construction.
 * CompileInternal opens the output, and Build turns the set and archive into a WaveSoundBinary and
 * serializes it through the DOM writer. Any failure deletes the partial output before rethrowing.
 */
using System.IO;
using BraraTia.SoundFoundation.Binarization;
using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary;
using BraraTia.SoundFoundation.Logs;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    /// <summary>.wsdスクリプト向けのコンパイラです。</summary>
    internal class WaveSoundCompiler : ComponentCompiler<SoundArchiveContext, WaveSoundSet>
    {
        /// <summary>
        /// Used both to build the binary and in the log line; the constructor rejects null.
        /// </summary>
        private WaveArchive _waveArchive;

        /// <summary>インスタンスを生成します。</summary>
        /// <param name="component">実行対象</param>
        /// <param name="waveArchive">波形アーカイブ</param>
        /// <param name="outputItem">出力ターゲット</param>
        public WaveSoundCompiler(WaveSoundSet component, WaveArchive waveArchive, IOutputItem outputItem) : base(component, outputItem)
        {
            Ensure.Argument.NotNull(waveArchive);
            _waveArchive = waveArchive;
        }

        /// <summary>
        /// .wsdのコンパイルを実行します。
        /// </summary>
        /// <param name="context">コンパイル環境</param>
        protected override void CompileInternal(SoundArchiveContext context)
        {
            try
            {
                using (Stream output = OutputTargetItem.OpenWrite())
                {
                    Build(context, context.CreateBinaryWriter(output));
                }
            }
            catch
            {
                try
                {
                    // File.Delete does not throw when the file is absent, so no existence check is
                    // made. Any other deletion error is swallowed so the original exception
                    // propagates.
                    File.Delete(OutputTargetItem.Path);
                }
                catch
                {
                }

                throw;
            }
        }

        /// <summary>ログを出力します。</summary>
        protected override void OutputLog(SoundArchiveContext context, Component[] components)
        {
            // Logs the set's name, the archive's name and the output file name.
            context.Logger.AddLine(new InformationLine(string.Format("[WSD] {0} ({1}) > {2}", components[0].Name, _waveArchive.Name, Path.GetFileName(OutputTargetItem.Path))));
        }

        private void Build(SoundArchiveContext context, BinaryWriter writer)
        {
            // The builder takes the target set cast to WaveSoundSet, together with the archive
            // held since construction.
            WaveSoundBinary fileBinary = new WaveSoundFileBuilder(context.Traits.SignatureInfo.WaveSoundSignature).Build(TargetComponent as WaveSoundSet, _waveArchive);
            {
                DomElement fileElement = new DomBuilder().Build(fileBinary);
                
                DomWriter fileWriter = new DomWriter(writer);
                fileWriter.Run(new DomObjectWriter(), fileElement);   
            }
        }
    }
}
