using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Peak.Trace;
using Peak.Trace.Information;

namespace Peak.Converter
{
    /// <summary>
    /// Start of the program: converts the trace files named on the command line, or opens the main window
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Main entry point of the program
        /// </summary>
        /// <param name="args">Source trace files and /Name=Value options</param>
        /// <returns>0 when every conversion succeeded, else 1</returns>
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Application.EnableVisualStyles();
                RunWindow(new UIPreferences());
                return 0;
            }
            return RunCommandLine(args, Console.Out);
        }

        /// <summary>
        /// The windowed start: the splash window when the preferences ask for it, then the main window,
        /// which searches for a new version once it is shown when the preferences ask for it
        /// </summary>
        /// <param name="preferences">The user preferences</param>
        internal static void RunWindow(UIPreferences preferences)
        {
            if (preferences.ShowSplash)
            {
                using (SplashForm splash = new SplashForm())
                {
                    splash.ShowDialog();
                }
            }
            using (MainForm form = new MainForm(preferences))
            {
                if (preferences.AutocheckForUpdates)
                {
                    form.Shown += (sender, e) => SearchForNewVersion(form);
                }
                Application.Run(form);
            }
        }

        /// <summary>
        /// Tells the user of a version newer than this one, with its download address, or that the
        /// search failed; tells nothing when no newer version is known
        /// </summary>
        /// <param name="owner">The window that owns the message</param>
        private static void SearchForNewVersion(Form owner)
        {
            string message;
            try
            {
                string downloadAddress;
                Version version = OnlineVersionLookup.GetVersion(out downloadAddress);
                if (version == null || version <= Assembly.GetExecutingAssembly().GetName().Version)
                {
                    return;
                }
                message = "Version " + version + " is available. Download it from " + downloadAddress;
            }
            catch (Exception ex)
            {
                message = "The search for a new version failed: " + ex.Message;
            }
            MessageBox.Show(owner, message, owner.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Converts the source trace files given on the command line, without a window.
        /// Options not given take the command-line defaults of the user preferences.
        /// </summary>
        /// <param name="args">Source trace files and /Name=Value options</param>
        /// <param name="output">Where the progress of the conversions is reported</param>
        /// <returns>0 when every conversion succeeded, else 1</returns>
        internal static int RunCommandLine(string[] args, TextWriter output)
        {
            UIPreferences preferences = new UIPreferences();
            Dictionary<ArgumentCmdShort, string> options = new Dictionary<ArgumentCmdShort, string>();
            List<string> sources = new List<string>();

            foreach (string argument in args)
            {
                if (!argument.StartsWith("/"))
                {
                    sources.Add(argument);
                    continue;
                }
                ArgumentValue option = new ArgumentValue(argument);
                if (!option.IsValid)
                {
                    output.WriteLine("Invalid option: " + argument);
                    return 1;
                }
                options[option.ShortArgument] = option.Value;
            }
            if (sources.Count == 0)
            {
                output.WriteLine("No source trace file given");
                return 1;
            }

            string value;
            TraceFormat format = options.TryGetValue(ArgumentCmdShort.TF, out value) ? (TraceFormat)Enum.Parse(typeof(TraceFormat), value) : preferences.TargetFormat;
            // The stored version belongs to the stored format; 0 stands for the format's current version
            double version = options.TryGetValue(ArgumentCmdShort.TV, out value) ? Double.Parse(value, CultureInfo.InvariantCulture)
                : options.ContainsKey(ArgumentCmdShort.TF) ? 0 : preferences.TargetVersion;
            string directory = options.TryGetValue(ArgumentCmdShort.TD, out value) ? value : preferences.TargetDirectory;
            string separator = options.TryGetValue(ArgumentCmdShort.CS, out value) ? value : preferences.CsvSeparatorCMD;
            bool useDateTime = options.TryGetValue(ArgumentCmdShort.DT, out value) ? Boolean.Parse(value) : preferences.UseDateTimeAsNameCMD;
            bool overrideExisting = options.TryGetValue(ArgumentCmdShort.OE, out value) ? Boolean.Parse(value) : preferences.OverrideExistingFileCMD;
            bool shutdown = options.TryGetValue(ArgumentCmdShort.WS, out value) ? Boolean.Parse(value) : preferences.ShutdownWindowsCMD;
            int[] sessions = options.TryGetValue(ArgumentCmdShort.SS, out value) ? Array.ConvertAll(value.Split(','), Int32.Parse) : null;

            ConversionManager manager = new ConversionManager();
            bool succeeded = true;
            foreach (string source in sources)
            {
                ConversionSessionData data = new ConversionSessionData();
                data.Source = new TraceFileInfo(source);
                data.DestinationFormat = format;
                data.TargetedVersion = version;
                data.DestinationDirectory = String.IsNullOrEmpty(directory) ? Path.GetDirectoryName(Path.GetFullPath(source)) : directory;
                data.DestinationFileNameWithoutExtension = source;
                if (options.TryGetValue(ArgumentCmdShort.TN, out value))
                {
                    data.DestinationFileName = value;
                }
                data.CsvSeparator = separator;
                data.UseDateTimeInFileName = useDateTime;
                data.OverrideExistingFile = overrideExisting;
                data.WindowsShutdown = shutdown;
                data.AllSessions = sessions == null;
                data.BtrSessionsIndexes = sessions;

                output.WriteLine("Converting " + source + " to " + format);
                ConversionWorker[] workers = manager.CreateWorkers(data);
                if (workers.Length == 0)
                {
                    output.WriteLine("  Failed: nothing to convert in this file");
                    succeeded = false;
                }
                foreach (ConversionWorker worker in workers)
                {
                    string error = manager.Run(worker);
                    if (error != String.Empty)
                    {
                        output.WriteLine("  Failed: " + error);
                        succeeded = false;
                        continue;
                    }
                    foreach (string file in worker.FilesCreated)
                    {
                        output.WriteLine("  Created " + Path.Combine(data.DestinationDirectory, file));
                    }
                    if (worker.ShowWarning)
                    {
                        output.WriteLine("  Warning: " + worker.WarningText);
                    }
                }
            }

            if (shutdown)
            {
                output.WriteLine("Shutting down the computer");
                WindowsPower.Shutdown();
            }
            return succeeded ? 0 : 1;
        }
    }
}
