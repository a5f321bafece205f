/*
 * Drives the Windows Forms converter UI through its named controls, the way a user would, and
 * checks panels, lists, the progress bar, written files and stored preferences. Each window runs
 * on its own STA thread started by OnWindowThread, which waits at most 60 s and then rethrows on
 * the test thread anything the window code threw, including failed assertions. A modal dialog
 * blocks the code that clicked, so AnswerNextDialog must be armed before that click; its timer
 * then answers from inside the dialog's loop. Conversions started from the window are awaited by
 * pumping messages until the results list fills.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Peak.Converter;
using Peak.Trace;
using Peak.Trace.Information;
using Peak.Trace.PelnoNo;
using Peak.Trace.PelnoNoBinary;
using Xunit;

namespace Peak.Tests
{
    /// <summary>
    /// Drives the main window through its own controls, on a thread of its own with a time limit.
    /// The preferences the window and the options dialog write are put back after each test.
    /// </summary>
    public class MainFormTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so this snapshot is taken before every test
        /// and written back in Dispose.
        /// </summary>
        private readonly UIPreferences m_Saved = new UIPreferences();

        public void Dispose()
        {
            // Writes back the eight values a test can change through the window or the options
            // dialog; other preferences stay as the test left them.
            UIPreferences preferences = new UIPreferences();
            preferences.KeepStepSettings = m_Saved.KeepStepSettings;
            preferences.TopMost = m_Saved.TopMost;
            preferences.LastUsedSourceDirectory = m_Saved.LastUsedSourceDirectory;
            preferences.LastUsedTargetDirectory = m_Saved.LastUsedTargetDirectory;
            preferences.OverrideExistingFileUI = m_Saved.OverrideExistingFileUI;
            preferences.UseDateTimeAsNameUI = m_Saved.UseDateTimeAsNameUI;
            preferences.ShutdownWindowsUI = m_Saved.ShutdownWindowsUI;
            preferences.CsvSeparatorUI = m_Saved.CsvSeparatorUI;
        }

        /// <summary>
        /// Runs the given window code on a new STA thread and rethrows what it threw; fails after 60 s.
        /// </summary>
        internal static void OnWindowThread(Action body)
        {
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                try
                {
                    // Exceptions are caught here because an exception left unhandled on this
                    // thread would not reach the test runner and would end the process.
                    body();
                }
                catch (Exception e)
                {
                    error = e;
                }
            });
            // Windows Forms controls and dialogs need a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            // A background thread does not keep the test process alive if the window hangs past
            // the time limit.
            thread.IsBackground = true;
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromSeconds(60)), "The window test did not end within 60 s");
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>
        /// Shows a MainForm on a new thread, runs the test on it and closes it; fails after 60 s.
        /// </summary>
        private static void WithWindow(Action<MainForm> test)
        {
            OnWindowThread(() =>
            {
                using (MainForm form = new MainForm(new UIPreferences()))
                {
                    // Show is used instead of ShowDialog, so the test body runs at once on this
                    // thread while the form is open; the using block disposes the form after
                    // Close.
                    form.Show();
                    test(form);
                    form.Close();
                }
            });
        }

        private static T Find<T>(Form form, string name) where T : Control
        {
            // Searches all nested containers; Single throws when the name matches no control or
            // more than one, so a renamed control fails the test at once.
            return (T)form.Controls.Find(name, true).Single();
        }

        private static void Click(Form form, string name)
        {
            Find<Button>(form, name).PerformClick();
        }

        /// <summary>
        /// Answers the next modal dialog (OptionsForm, MessageBox) from a timer that ticks in the
        /// dialog's own message loop.
        /// </summary>
        private static void AnswerNextDialog(Action<Form> answer)
        {
            // A Windows Forms timer raises Tick on the thread running the message loop, which here
            // is the modal dialog's own loop, while the click that opened the dialog is still
            // blocked.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                // Until a visible modal form exists, each 100 ms tick does nothing and the timer
                // keeps running.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Modal && form.Visible);
                if (dialog != null)
                {
                    // The timer is disposed before answering, so it answers only one dialog.
                    timer.Dispose();
                    answer(dialog);
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Steps 2 and 3: the given format into the given folder and name, then Start; returns the
        /// results listed when the conversion has ended.
        /// </summary>
        private static string[] Convert(Form form, TraceFormat format, string folder, string name)
        {
            Find<ComboBox>(form, "cbbFormats").SelectedItem = format;
            Find<TextBox>(form, "txtTargetFolder").Text = folder;
            Find<TextBox>(form, "txtTargetName").Text = name;
            Click(form, "btnNext");
            Click(form, "btnStart");
            ListBox results = Find<ListBox>(form, "lstResults");
            Stopwatch watch = Stopwatch.StartNew();
            // The conversion runs while this thread waits, so DoEvents lets the form handle the
            // completion and fill the results list; the wait fails after 30 s.
            while (results.Items.Count == 0)
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(30), "The conversion did not end within 30 s");
                Application.DoEvents();
                Thread.Sleep(10);
            }
            // Each item is a line such as 'Created: ' followed by the full target path.
            return results.Items.Cast<string>().ToArray();
        }

        [Fact]
        public void ConvertsTrcToCsvThroughTheThreeSteps()
        {
            string source = TestTraces.WriteTrc21("source.trc", "1.500 DT 1 0123 Rx - 2 11 22", "2.750 DT 2 18FF0001 Rx - 1 33");
            string folder = TestTraces.NewFolder();

            WithWindow(form =>
            {
                Find<TextBox>(form, "txtSourceFile").Text = source;
                // Setting the path loads the source right away, so the label shows the TRC version
                // before Next is clicked.
                Assert.Equal("2.1", Find<Label>(form, "laSourceVersion").Text);
                Click(form, "btnNext");
                Assert.True(Find<Panel>(form, "pnlTarget").Visible);
                // The format list must hold exactly the formats TrcInfo allows, in the same order.
                Assert.Equal(TrcInfo.GetAllowedConvertions(), Find<ComboBox>(form, "cbbFormats").Items.Cast<TraceFormat>().ToArray());
                // The separator typed here must be used in the file and stored as the UI
                // preference; both are checked after the window closes.
                Find<TextBox>(form, "txtCsvSeparator").Text = ",";

                Assert.Equal(new[] { "Created: " + Path.Combine(folder, "converted.csv") }, Convert(form, TraceFormat.CSV, folder, "converted"));
                // After the run the bar is full and a new conversion can be started.
                Assert.Equal(100, Find<ProgressBar>(form, "prbProgress").Value);
                Assert.True(Find<Button>(form, "btnNewConversion").Enabled);
            });

            Assert.Contains("1,1.500,1,Rx,DT,0123,-,2,11,22", File.ReadAllLines(Path.Combine(folder, "converted.csv")));
            Assert.Equal(",", new UIPreferences().CsvSeparatorUI);
            Assert.Equal(folder, new UIPreferences().LastUsedTargetDirectory);
        }

        [Fact]
        public void BtrFileShowsOneSessionItemPerSessionAndConvertsTheChosenOne()
        {
            string trc = TestTraces.WriteTrc21("source.trc", "1.500 DT 1 0123 Rx - 2 11 22", "2.750 DT 2 18FF0001 Rx - 1 33");
            string folder = Path.GetDirectoryName(trc);
            // The BTR source is built without the window, through ConversionManager; an empty
            // string from Run means that worker succeeded.
            ConversionSessionData data = new ConversionSessionData();
            data.Source = new TraceFileInfo(trc);
            data.DestinationFormat = TraceFormat.BTR;
            data.DestinationDirectory = folder;
            data.DestinationFileName = "session";
            ConversionManager manager = new ConversionManager();
            foreach (ConversionWorker worker in manager.CreateWorkers(data))
                Assert.Equal(string.Empty, manager.Run(worker));
            string btr = Path.Combine(folder, "session.btr");
            // The sessions read straight from the file are the reference for the combo box items.
            BtrSessionEntry[] sessions = new BtrInfo(new TraceFileInfo(btr)).Sessions;

            WithWindow(form =>
            {
                ComboBox list = Find<ComboBox>(form, "cbbSessions");
                // Setting the path fills the session combo box from the BTR file.
                Find<TextBox>(form, "txtSourceFile").Text = btr;
                SessionComboBoxItem[] items = list.Items.Cast<SessionComboBoxItem>().ToArray();
                Assert.NotEmpty(items);
                Assert.Equal(sessions.Select(session => session.Index), items.Select(item => item.Session.Index));
                // ttSessions is a private field and is read through reflection; the tool tip on
                // the list must match the first item's tool tip.
                ToolTip toolTip = (ToolTip)typeof(MainForm).GetField("ttSessions", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                Assert.Equal(items[0].ToolTip, toolTip.GetToolTip(list));

                // Unchecking all sessions enables the list; its current item, session 0, is then
                // converted alone, and _S0 is added to the name.
                Find<CheckBox>(form, "chbAllSessions").Checked = false;
                Assert.True(list.Enabled);
                Click(form, "btnNext");
                Assert.Equal(new[] { "Created: " + Path.Combine(folder, "back_S0.trc") }, Convert(form, TraceFormat.TRC, folder, "back"));
            });

            // Both frames of the original TRC must come back in session 0, with their IDs in
            // column 4.
            Assert.Equal(new[] { "0123", "18FF0001" }, TestTraces.ReadTrcRows(Path.Combine(folder, "back_S0.trc")).Select(row => row[4]));
        }

        [Fact]
        public void SourceStepRefusesFilesThatAreNotTraces()
        {
            string folder = TestTraces.NewFolder();
            // One file has the wrong extension and the other has the right extension but no TRC
            // content; both must be refused.
            foreach (string name in new[] { "notes.txt", "junk.trc" })
            {
                string path = Path.Combine(folder, name);
                File.WriteAllText(path, "not a trace" + Environment.NewLine);

                // Each file gets a fresh window, so the first refusal cannot affect the second.
                WithWindow(form =>
                {
                    string caption = null;
                    Find<TextBox>(form, "txtSourceFile").Text = path;
                    // The answer is armed before the click because Next blocks until the refusal
                    // message is closed.
                    AnswerNextDialog(dialog => { caption = dialog.Text; dialog.Close(); });
                    Click(form, "btnNext");

                    // The message's caption is the main window's title, and the form stays on the
                    // source step.
                    Assert.Equal(form.Text, caption);
                    Assert.True(Find<Panel>(form, "pnlSource").Visible);
                    Assert.False(Find<Panel>(form, "pnlTarget").Visible);
                });
            }
        }

        [Fact]
        public void OptionsWriteChangedValuesOnOkAndKeepThemOnClose()
        {
            bool keep = m_Saved.KeepStepSettings;
            bool topMost = m_Saved.TopMost;

            WithWindow(form =>
            {
                AnswerNextDialog(dialog =>
                {
                    Find<CheckBox>(dialog, "chbKeepStepSettings").Checked = !keep;
                    // Cancel must discard the changed check box, so the stored value stays as it
                    // was.
                    Click(dialog, "btnCancel");
                });
                Click(form, "btnOptions");
                Assert.Equal(keep, new UIPreferences().KeepStepSettings);

                AnswerNextDialog(dialog =>
                {
                    Find<CheckBox>(dialog, "chbKeepStepSettings").Checked = !keep;
                    Find<CheckBox>(dialog, "chbTopMost").Checked = !topMost;
                    // OK stores both changes, and TopMost is applied to the open main window at
                    // once; Dispose puts the stored values back afterwards.
                    Click(dialog, "btnOK");
                });
                Click(form, "btnOptions");
                Assert.Equal(!keep, new UIPreferences().KeepStepSettings);
                Assert.Equal(!topMost, new UIPreferences().TopMost);
                Assert.Equal(!topMost, form.TopMost);
            });
        }

        [Fact]
        public void OptionsBuiltWithoutPreferencesTakeThemThroughThePropertyAndKeepTheFormatOnOk()
        {
            UIPreferences preferences = new UIPreferences();
            TraceFormat format = preferences.TargetFormat;

            OnWindowThread(() =>
            {
                // Calling Show instead of ShowDialog keeps the click below on this thread, with no
                // timer needed.
                using (OptionsForm options = new OptionsForm())
                {
                    options.Preferences = preferences;
                    options.Show();
                    Click(options, "btnOK");
                }
            });

            // Pressing OK without any changes must leave the stored target format as it was.
            Assert.Equal(format, new UIPreferences().TargetFormat);
        }
    }
}
