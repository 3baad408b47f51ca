/*
 * Compiles one Bank component into a binary bank file and, when an include output is given, a text
 * file of instrument defines. The constructor stores the bank, the wave archive it is built with,
 * and both output items. PreRunInternal returns whether the main output item is dirty. RunInternal
 * logs the bank and target file name, opens the main output and calls Build. Build creates the
 * bank binary once, writes it through a DOM, and then writes the include file from the same
 * binary's instrument set. An IOException from either write is logged as an error against the bank
 * instead of being thrown.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BraraTia.SoundFoundation.Binarization;
using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary;
using BraraTia.SoundFoundation.FileFormats.BraraTiaBinary.BankElements;
using BraraTia.SoundFoundation.Logs;
using BraraTia.SoundFoundation.Projects;
using BraraTia.ToolDevelopmentKit;

namespace BraraTia.SoundFoundation.Conversion.BraraTiaBinary
{
    class BankCompiler
        : ContentCompiler<ComponentContext>
        , IComponentCompiler
    {
        // コンパイル対象のコンポーネント
        private HashSet<Component> m_Components = new HashSet<Component>();

        // バンクコンポーネントが参照する関連コンポーネント。
        private HashSet<Component> m_RelatedComponents = new HashSet<Component>();

        // ウエーブアーカイブコンポーネント
        private WaveArchive m_WaveArchive;

        // 出力先
        private IOutputItem m_OutputItem;
        /// <summary>
        /// Optional, and the constructor does not check it: when null, Build stops after the bank
        /// file and writes no include file.
        /// </summary>
        private IOutputItem m_IncludeOutputItem;

        public BankCompiler(Bank component, WaveArchive waveArchive, IOutputItem outputItem, IOutputItem includeOutputItem)
        {
            Ensure.Argument.NotNull(component);
            Ensure.Argument.NotNull(waveArchive);
            Ensure.Argument.NotNull(outputItem);

            // コンポーネント情報のセットアップ
            m_Components.Add(component);

            m_WaveArchive = waveArchive;

            // 出力情報のセットアップ
            m_OutputItem = outputItem;
            m_IncludeOutputItem = includeOutputItem;
        }

        /// <summary>
        /// Returns the set itself, not a copy. It starts with only the bank given to the
        /// constructor.
        /// </summary>
        public ICollection<Component> Components        { get { return m_Components; } }
        /// <summary>
        /// Starts empty, and nothing in this class adds to it.
        /// </summary>
        public ICollection<Component> RelatedComponents { get { return m_RelatedComponents; } }

        public IOutputItem OutputTargetItem { get { return m_OutputItem; } }

        private Bank TargetComponent
        {
            // Depends on the bank added in the constructor being the first element. The as-cast
            // yields null if that element is not a Bank.
            get { return m_Components.First() as Bank; }
        }

        protected override bool PreRunInternal(ComponentContext context)
        {
            return this.OutputTargetItem.IsDirty;
        }

        protected override void RunInternal(ComponentContext context)
        {
            Ensure.Argument.NotNull(context);

            context.Logger.AddLine(new InformationLine(string.Format("[BANK] {0} > {1}", TargetComponent.Name, Path.GetFileName(m_OutputItem.Path))));

            try
            {
                using (var stream = OutputTargetItem.OpenWrite())
                {
                    // The writer wraps the open stream, and the using disposes the stream only
                    // after Build returns, which is after the include file has also been written.
                    this.Build(context, context.CreateBinaryWriter(stream));
                }
            }
            catch (IOException e)
            {
                // Only IOException is caught. The error line is attached to the compiled
                // components so the log entry points at the bank.
                context.Logger.AddLine(new ErrorLine(e.Message, Components.ToArray()));
            }
        }

        private void Build(ComponentContext context, BinaryWriter output)
        {
            // The bank binary is built once and used twice: first for the DOM written to the main
            // output, then for the instrument list in the include file.
            var bankBinary = new BankFileBuilder(context.Traits.SignatureInfo.BankSignature).Build(TargetComponent, m_WaveArchive);
            var dom  = new DomBuilder().Build(bankBinary);
            new DomWriter(output).Run(new DomObjectWriter(), dom);

            if (m_IncludeOutputItem == null)
                return;

            using (var includeFileStream = m_IncludeOutputItem.OpenWrite())
            {
                this.WriteInclude(context.CreateBinaryWriter(includeFileStream), bankBinary.InfoBlock.Body.InstrumentSet.Items);
            }
        }

        private void WriteInclude(BinaryWriter output, IEnumerable<InstrumentInfo> instrumentInfoSet)
        {
            foreach (var instrumentInfo in instrumentInfoSet)
            {
                // Disabled instruments and unnamed instruments are skipped, since a define needs
                // an identifier. For example, an enabled instrument named PIANO with program
                // number 3 produces "#define PIANO", a tab, "3" and a newline.
                if (!instrumentInfo.IsEnabled)
                    continue;
                if (string.IsNullOrEmpty(instrumentInfo.Name))
                    continue;
                var str = string.Format("#define {0}\t{1}\n", instrumentInfo.Name, instrumentInfo.ProgramNo);
                // Writing a char array writes the characters alone, without the length prefix that
                // BinaryWriter.Write(string) would add.
                output.Write(str.ToCharArray());
            }
        }
    }
}
