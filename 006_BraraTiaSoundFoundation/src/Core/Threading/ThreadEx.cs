/*
 * Sets a thread's UI culture depending on whether an "en" folder sits beside the executing
 * assembly. If the folder exists, the culture is English; otherwise it falls back to ja-JP.
 */
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace BraraTia.SoundFoundation.Core.Threading
{
    public static class ThreadEx
    {
        public static void InitializeCurrentUICulture(this Thread thread)
        {
            // The folder is looked for next to the assembly's own location, not next to the
            // working directory.
            var path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "en");

            if (!Directory.Exists(path))
            {
                // enが無いのに""を設定してしまうと、日本語にもなりません。
                thread.CurrentUICulture = new System.Globalization.CultureInfo("ja-JP");
            }
            else
            {
                thread.CurrentUICulture = new System.Globalization.CultureInfo("en");
            }
        }
    }
}
