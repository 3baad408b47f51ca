using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using BraraTia.SoundFoundation.Windows.Forms;

namespace UiDemo
{
    /// <summary>
    /// Shows an NTabControl with three pages above a DockingFormContainer holding a docked and a
    /// floating page. "UiDemo.exe --screenshot out.png" saves the screen once shown and exits.
    /// "--bank file.cbnk" adds a page with the key/velocity region map of the bank's first instrument.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            DemoForm form = new DemoForm();
            if (args.Length >= 2 && args[0] == "--project")
            {
                string tab = args.Length >= 4 && args[2] == "--tab" ? args[3] : "Wave sounds";
                form.AddListPage(args[1], tab);
                args = args.Skip(args.Length >= 4 && args[2] == "--tab" ? 4 : 2).ToArray();
            }
            if (args.Length >= 2 && args[0] == "--bank")
            {
                form.AddSampleMapPage(args[1]);
                args = args.Skip(2).ToArray();
            }

            if (args.Length == 2 && args[0] == "--screenshot")
            {
                Timer timer = new Timer { Interval = 1500 };
                timer.Tick += delegate
                {
                    timer.Stop();
                    Rectangle screen = Screen.PrimaryScreen.Bounds;
                    using (Bitmap bitmap = new Bitmap(screen.Width, screen.Height))
                    {
                        using (Graphics g = Graphics.FromImage(bitmap))
                            g.CopyFromScreen(Point.Empty, Point.Empty, screen.Size);
                        bitmap.Save(args[1]);
                    }
                    Console.WriteLine("saved " + args[1]);
                    form.Close();
                };
                form.Shown += delegate { timer.Start(); };
            }

            Application.Run(form);
        }
    }

    class DemoPage : DockingPage
    {
        public DemoPage(string id, string text) : base(id)
        {
            Text = text;
            Controls.Add(new Label { Text = text + " content", AutoSize = true, Location = new Point(8, 8) });
        }
    }

    class DemoForm : Form
    {
        private NTabControl tabs;

        /// <summary>Adds the "Wave sounds" and "Project tree" pages of the project and shows the tab named tab.</summary>
        public void AddListPage(string projectPath, string tab)
        {
            ListPage page = new ListPage(projectPath);
            tabs.TabPages.Add(page);
            TreePage tree = new TreePage(page.Service, page.History);
            tabs.TabPages.Add(tree);
            // The project is closed while the controls still live, with the tree detached first.
            FormClosing += delegate { tree.Tree.ItemsSource = null; page.Service.Close(); };
            // Ctrl+Z undoes the last edit or move of either page.
            KeyPreview = true;
            KeyDown += (sender, e) =>
            {
                if (e.Control && e.KeyCode == Keys.Z && page.History.Undo()) { page.List.Invalidate(); tree.Tree.UpdateInfos(); }
            };
            Shown += delegate { foreach (NTabPage p in tabs.TabPages) { if (p.Text == tab) { tabs.SelectedTab = p; } } };
        }

        public void AddSampleMapPage(string bankPath)
        {
            SampleMapPage page = new SampleMapPage(bankPath);
            tabs.TabPages.Add(page);
            tabs.SelectedTab = page;
            Size = new Size(900, 600);
        }

        public DemoForm()
        {
            Text = "UiDemo";
            Size = new Size(520, 400);
            StartPosition = FormStartPosition.Manual;
            Location = new Point(10, 10);

            NTabControl tabs = new NTabControl { Dock = DockStyle.Fill };
            foreach (string name in new[] { "Sounds", "Banks", "Waves" })
            {
                NTabPage page = new NTabPage(name);
                page.Controls.Add(new Label { Text = name + " page", AutoSize = true, Location = new Point(8, 8) });
                tabs.TabPages.Add(page);
            }

            DockingFormContainer container = new DockingFormContainer { Dock = DockStyle.Bottom, Height = 150 };
            IDockingPage docked = new DemoPage("docked", "Docked");
            IDockingPage floating = new DemoPage("floating", "Floating");
            floating.DockState = DockingPageState.Floating;
            container.Pages.Add(docked);
            container.Pages.Add(floating);
            docked.DockVisible = true;
            floating.DockVisible = true;

            // Mono moves the floating form to its default place while showing it, after it is
            // visible, and DockingForm records that move as the page's FloatingBounds; so the
            // form is put beside this one once both are shown.
            Shown += delegate { ((Control)floating).FindForm().Location = new Point(Right + 10, Top); };
            this.tabs = tabs;
            Controls.Add(tabs);
            Controls.Add(container);
        }
    }
}
