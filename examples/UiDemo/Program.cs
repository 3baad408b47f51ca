using System;
using System.Drawing;
using System.Windows.Forms;
using BraraTia.SoundFoundation.Windows.Forms;

namespace UiDemo
{
    /// <summary>
    /// Shows an NTabControl with three pages above a DockingFormContainer holding a docked and a
    /// floating page. "UiDemo.exe --screenshot out.png" saves the screen once shown and exits.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Form form = new DemoForm();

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

            Controls.Add(tabs);
            Controls.Add(container);
        }
    }
}
