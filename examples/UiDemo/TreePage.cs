using System.Windows.Forms;
using BraraTia.SoundFoundation.Operations;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundFoundation.Windows.Forms;

namespace UiDemo
{
    /// <summary>
    /// A tab page with the project tree: the project, its sound sets and their items in a TreeCtrl. A caption
    /// edits the component's name (F2 / double-click), dragging moves items, both as undoable operations.
    /// </summary>
    class TreePage : NTabPage
    {
        /// <summary>Captions edit the component name.</summary>
        class NameTreeAdapter : ComponentTreeAdapter
        {
            public override string NameConvert(string name)
            {
                return name == "Caption" ? "Name" : name;
            }
        }

        public readonly TreeCtrl Tree = new TreeCtrl { Dock = DockStyle.Fill };

        public TreePage(SoundProjectService service, OperationHistory history) : base("Project tree")
        {
            ComponentTreeItem root = Item(service.Project);
            foreach (SoundSetDocument document in service.SoundSetDocuments)
            {
                root.Children.Add(Item(document.SoundSet));
            }
            var adapter = new NameTreeAdapter { OperationHistory = history };
            root.Adapter = adapter;
            adapter.Items.Add(root);
            Tree.ItemsSource = adapter;
            Controls.Add(Tree);
        }

        /// <summary>A tree item for the component and, below it, its children (built before the adapter is set,
        /// so building records no operations).</summary>
        static ComponentTreeItem Item(Component component)
        {
            var item = new ComponentTreeItem(component);
            item.Container = item.Expander = item.Expanded = component.Children.Count > 0;
            foreach (Component child in component.Children)
            {
                item.Children.Add(Item(child));
            }
            return item;
        }
    }
}
