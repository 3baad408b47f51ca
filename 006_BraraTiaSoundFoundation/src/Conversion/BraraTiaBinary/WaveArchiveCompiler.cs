/*
 * Compiles a wave archive component into one binary output item. CompileInternal opens that item
 * for writing and passes a context-made writer to Compile. Compile reads the empty-keyed item of
 * each member output, builds the archive with the context's signature, turns it into a DOM tree
 * and writes that tree.
 */
using System.Collections.Generic;

using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary;
using BraraTia.SoundFoundation.Binarization;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    /// <summary>
    /// Compiler of wavearchive binarized data.
    /// </summary>
    class WaveArchiveCompiler : ComponentCompiler<SoundArchiveContext, SoundFoundation.Projects.WaveArchive>
    {
        /// <summary>
        /// Initializes a new instance of WaveArchiveCompiler class.
        /// </summary>
        /// <param name="component">The component to compile.</param>
        /// <param name="outputItem">The output item of compiled results.</param>
        public WaveArchiveCompiler(SoundFoundation.Projects.WaveArchive component, IOutputItem outputItem)
            : base(component, outputItem)
        {   
        }

        protected override void CompileInternal(SoundArchiveContext context)
        {
            // The using block disposes the write stream once Compile returns or throws.
            using(System.IO.Stream writeItem = this.OutputTargetItem.OpenWrite())
            {
                this.Compile(context, context.CreateBinaryWriter(writeItem));
            }
        }

        protected override void OutputLog(SoundArchiveContext context, SoundFoundation.Projects.Component[] components)
        {
            // Only the first component's name is logged, so the array must hold at least one
            // component.
            context.Logger.AddLine(new Logs.InformationLine(string.Format("[WARC] {0} > {1}", components[0].Name, System.IO.Path.GetFileName(this.OutputTargetItem.Path))));
        }

        void Compile(SoundArchiveContext context, System.IO.BinaryWriter writer)
        {
            // Streams are collected so the finally block can close every one already opened, even
            // when a later OpenRead or the build throws.
            List<System.IO.Stream> inputStreams = new List<System.IO.Stream>();
            try
            {
                // prepare bynary.
                foreach(IOutput output in (this.TargetComponent as SoundFoundation.Projects.WaveArchive).GetItemOutputTargets())
                {
                    // Each member output must hold an item under the empty-string key, or the
                    // indexer throws KeyNotFoundException.
                    inputStreams.Add(output.ItemDictionary[string.Empty].OpenRead());
                }

                // build.
                WaveArchiveFileBuilder builder = new WaveArchiveFileBuilder(context.Traits.SignatureInfo.WaveArchiveSignature);
                // The input streams reach the builder in the order GetItemOutputTargets returned
                // the outputs.
                WaveArchiveBinary binaryData = builder.Build(inputStreams);

                // dom
                SoundFoundation.Binarization.DomElement dom = new DomBuilder().Build(binaryData);
                DomWriter domWriter = new DomWriter(writer);
                // The DOM is written through the BinaryWriter onto the output stream, which stays
                // open until CompileInternal's using block ends.
                domWriter.Run(new DomObjectWriter(), dom);
            }
            finally
            {
                // closing.
                foreach(System.IO.Stream stream in inputStreams)
                {
                    // Only the input streams are closed here; the output stream belongs to
                    // CompileInternal.
                    stream.Close();
                }
            }
        }
    }
}
