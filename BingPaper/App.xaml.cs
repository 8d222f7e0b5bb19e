using System.Collections.Specialized;
using System.Windows;

namespace norvetor.BingPaper
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        /// <summary>
        /// The command-line switches by name (names compare without case; a name not given reads
        /// as null). "/name:value" and "/name value" give the value, "/name" alone gives "true".
        /// </summary>
        public static StringDictionary CommandLineArgs { get; private set; }

        /// <summary>
        /// Fills <see cref="CommandLineArgs"/> before the main window is made.
        /// </summary>
        private void ApplicationStartup(object sender, StartupEventArgs e)
        {
            CommandLineArgs = new StringDictionary();

            for (int i = 0; i < e.Args.Length; i++)
            {
                if (!e.Args[i].StartsWith("/")) continue;

                string name = e.Args[i].Substring(1);
                string value = "true";
                // Only the first colon splits, so "/filepath:C:\Pics" keeps its drive.
                int colon = name.IndexOf(':');
                if (colon >= 0)
                {
                    value = name.Substring(colon + 1);
                    name = name.Substring(0, colon);
                }
                else if (i + 1 < e.Args.Length && !e.Args[i + 1].StartsWith("/"))
                {
                    value = e.Args[++i];
                }

                CommandLineArgs[name] = value;
            }
        }
    }
}
