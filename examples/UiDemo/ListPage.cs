/*
 * Opens the project at the given path through a DocumentService with a factory and a reader for
 * each of the project, sound set and bank documents. It then fills the list with the siblings of
 * the project's first wave sound. DemoForm reads all three public fields. It passes Service to the
 * tree page and closes it when the form closes, shares History with that page, and invalidates
 * List after an undo.
 */
using System.Linq;
using System.Windows.Forms;
using BraraTia.SoundFoundation;
using BraraTia.SoundFoundation.Documents;
using BraraTia.SoundFoundation.Operations;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundFoundation.Windows.Forms;

namespace UiDemo
{
    /// <summary>
    /// A tab page listing the wave sounds of a project opened through DocumentService (007's readers) in a
    /// ListCtrl: columns come from a ComponentHeaderAdapter, cells are edited in place (F2), and every edit
    /// is an operation of History (the form undoes it on Ctrl+Z).
    /// </summary>
    class ListPage : NTabPage
    {
        public readonly ListCtrl List = new ListCtrl { Dock = DockStyle.Fill };
        public readonly OperationHistory History = new OperationHistory();
        public readonly SoundProjectService Service;

        public ListPage(string projectPath) : base("Wave sounds")
        {
            var traits = new DocumentServiceTraits();
            traits.DocumentFactorys.Add(new SoundProjectDocumentFactoryCtr());
            traits.DocumentFactorys.Add(new SoundSetDocumentFactoryCtr());
            traits.DocumentFactorys.Add(new BankDocumentFactoryCtr());
            traits.DocumentReaders.Add(new SoundProjectDocumentReaderCtr());
            traits.DocumentReaders.Add(new SoundSetDocumentReaderCtr());
            traits.DocumentReaders.Add(new BankDocumentReaderCtr());
            Service = new SoundProjectService(new DocumentService(traits), new SoundIntermediateOutputTraits()
            {
                SoundProjectDocumentTypeName = PlatformCtr.SoundProjectDocument,
                SoundSetDocumentTypeName = PlatformCtr.SoundSetDocument,
                BankDocumentTypeName = PlatformCtr.BankDocument,
            });
            // The project must be open before the list is built, since the rows come from
            // Service.WaveSounds below.
            Service.Open(projectPath);

            var header = new ComponentHeaderAdapter();
            header.Headers.Add(new ComponentHeaderItem("Name") { Text = "Name", Length = 140 });
            header.Headers.Add(new ComponentHeaderItem("Volume") { Text = "Volume", Length = 70 });
            header.Headers.Add(new ComponentHeaderItem("Pan") { Text = "Pan", Length = 70 });
            // Each column style's first argument is the name of a header item above; Name is
            // string text, while Volume and Pan are integers.
            List.ColumnStyles.Add(new ListColumnStyle("Name", "Text", typeof(string)));
            List.ColumnStyles.Add(new ListColumnStyle("Volume", "Integer", typeof(int)));
            List.ColumnStyles.Add(new ListColumnStyle("Pan", "Integer", typeof(int)));
            List.HeaderSource = header;

            // The adapter records edits in History, the instance DemoForm undoes on Ctrl+Z and
            // also hands to the tree page.
            var items = new ComponentListAdapter { OperationHistory = History };
            // With no wave sounds the list stays empty; otherwise it shows the children of the
            // first wave sound's parent only, so wave sounds under other parents are not listed.
            WaveSound first = Service.WaveSounds.FirstOrDefault();
            if (first != null)
            {
                items.AddItems(first.Parent.Children);
            }
            List.ItemsSource = items;
            Controls.Add(List);
        }
    }
}
