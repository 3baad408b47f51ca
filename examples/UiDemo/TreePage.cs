using System.Windows.Forms;
using BraraTia.SoundFoundation.Operations;
using BraraTia.SoundFoundation.Projects;
using BraraTia.SoundFoundation.Windows.Forms;

namespace UiDemo
{
    /// <summary>
    /// A tab page with the project tree: the project, its sound sets and their items in a TreeCtrl. A caption
    /// edits the component's name (Enter, a double-click, or a second click on a selected caption), dragging
    /// moves items, both as undoable operations.
    /// </summary>
    class TreePage : NTabPage
    {
        /// <summary>Captions edit the component name; an item with children can be expanded.</summary>
        class NameTreeAdapter : ComponentTreeAdapter
        {
            public override string NameConvert(string name)
            {
                return name == "Caption" ? "Name" : name;
            }

            protected override ComponentTreeItem CreateTreeItem(Component component)
            {
                ComponentTreeItem item = base.CreateTreeItem(component);
                item.Container = item.Expander = component.Children.Count > 0;
                return item;
            }
        }

        public readonly TreeCtrl Tree = new TreeCtrl { Dock = DockStyle.Fill };

        /// <summary>The project is the root item; the adapter builds each sound set's subtree, as it does for
        /// a component added later, so building records no operations.</summary>
        public TreePage(SoundProjectService service, OperationHistory history) : base("Project tree")
        {
            var adapter = new NameTreeAdapter { OperationHistory = history };
            adapter.Items.Add(new ComponentTreeItem(service.Project) { Container = true, Expander = true, Expanded = true });
            foreach (Component soundSet in service.Project.Children)
            {
                adapter.AddItem(soundSet);
            }
            Tree.ItemsSource = adapter;
            Controls.Add(Tree);
        }
    }
}
