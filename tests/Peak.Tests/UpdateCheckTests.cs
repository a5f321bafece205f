/*
 * Tests the online version look-up and the windowed start against a local HttpListener on port
 * 8766. StartServer opens the listener and ServeOnce answers one request on a background task
 * while the code under test fetches version.txt. LookUp pairs the two and waits for the server
 * task after the look-up returns. StartWindowed runs Program.RunWindow on a window thread and
 * polls the open forms with a timer, recording the splash, any modal message box and the main
 * window before closing them.
 */
using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Peak.Converter;
using Xunit;

namespace Peak.Tests
{
    /// <summary>
    /// The version look-up against a server on 127.0.0.1 (the address of this project's App.config),
    /// and the windowed start's splash and update check.
    /// </summary>
    public class UpdateCheckTests
    {
        /// <summary>
        /// Listens where the update check looks.
        /// </summary>
        private static HttpListener StartServer()
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:8766/");
            listener.Start();
            return listener;
        }

        /// <summary>
        /// Serves the given version.txt to the next request.
        /// </summary>
        private static Task ServeOnce(HttpListener listener, string versionText)
        {
            return Task.Run(() =>
            {
                // GetContext blocks until a request arrives, so the task ends only after the
                // look-up has connected. The path assert runs on the task thread, so a failure
                // shows up only when the task is waited on.
                HttpListenerContext context = listener.GetContext();
                Assert.Equal("/version.txt", context.Request.Url.AbsolutePath);
                byte[] body = Encoding.ASCII.GetBytes(versionText);
                context.Response.OutputStream.Write(body, 0, body.Length);
                // Closing the response ends the body, so the client's read can complete.
                context.Response.Close();
            });
        }

        /// <summary>
        /// Serves the given version.txt to one request and looks the version up.
        /// </summary>
        private static Version LookUp(HttpListener listener, string versionText, out string downloadAddress)
        {
            Task server = ServeOnce(listener, versionText);
            Version version = OnlineVersionLookup.GetVersion(out downloadAddress);
            // Waiting here rethrows any assertion failure from the server task, wrapped in an
            // AggregateException, and makes sure the request has been answered before the next
            // LookUp call on the same listener.
            server.Wait();
            return version;
        }

        [Fact]
        public void GetVersionReadsVersionAndAddressAndGivesNullForAMalformedFile()
        {
            using (HttpListener listener = StartServer())
            {
                string address;

                Assert.Equal(new Version(2, 1), LookUp(listener, "version=2.1\nhistoryURL=http://127.0.0.1:8766/new.html\n", out address));
                Assert.Equal("http://127.0.0.1:8766/new.html", address);

                // The first line lacks "version=", and the test expects null for that.
                Assert.Null(LookUp(listener, "2.1\nhistoryURL=http://127.0.0.1:8766/new.html\n", out address));
                // The history address uses ftp rather than http, and the test expects null with
                // the out address left empty.
                Assert.Null(LookUp(listener, "version=2.1\nhistoryURL=ftp://127.0.0.1/new.zip\n", out address));
                Assert.Equal(string.Empty, address);
            }
        }

        /// <summary>
        /// The windowed start with the given preferences, on a thread of its own with a time limit.
        /// Records whether the splash was shown, the message box's text (null when none came) and
        /// whether the main window was shown under it, then closes the main window.
        /// </summary>
        private static void StartWindowed(bool showSplash, out bool splashShown, out string message, out bool mainShownWithMessage)
        {
            // saved is read before the run so that its ShowSplash and AutocheckForUpdates can be
            // copied back in the finally block, even when the run throws.
            UIPreferences saved = new UIPreferences();
            bool splash = false;
            bool mainShown = false;
            string text = null;

            try
            {
                MainFormTests.OnWindowThread(() =>
                {
                    // Counts ticks in which the main window is shown with no message yet. At the
                    // tenth tick, about one second at 100 ms each, the run ends on the assumption
                    // that no message is coming.
                    int ticksWithMain = 0;
                    System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
                    timer.Tick += (sender, e) =>
                    {
                        Form[] forms = Application.OpenForms.Cast<Form>().ToArray();
                        // The flag is or-ed, so a splash seen on any tick stays recorded after the
                        // splash closes.
                        splash |= forms.OfType<SplashForm>().Any(form => form.Visible);
                        // The splash is excluded, so only another visible modal form counts as the
                        // message box.
                        Form dialog = forms.FirstOrDefault(form => form.Modal && form.Visible && !(form is SplashForm));
                        MainForm main = forms.OfType<MainForm>().SingleOrDefault(form => form.Visible);
                        if (dialog != null)
                        {
                            // Mono's message box keeps its text in msgbox_text
                            text = (string)dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                            // Records whether the main window was visible at the moment the
                            // message box was found.
                            mainShown = main != null;
                            dialog.Close();
                        }
                        else if (main != null && (text != null || ++ticksWithMain == 10))
                        {
                            // Disposing the timer first stops further ticks. Closing the main
                            // window then lets RunWindow return and the window thread end.
                            timer.Dispose();
                            main.Close();
                        }
                    };
                    timer.Start();
                    Program.RunWindow(new UIPreferences { ShowSplash = showSplash, AutocheckForUpdates = true });
                });
            }
            finally
            {
                UIPreferences preferences = new UIPreferences();
                preferences.ShowSplash = saved.ShowSplash;
                preferences.AutocheckForUpdates = saved.AutocheckForUpdates;
            }
            // The out values are set from locals that the timer handler captured, and they are
            // assigned only after the window thread has finished.
            splashShown = splash;
            message = text;
            mainShownWithMessage = mainShown;
        }

        [Fact]
        public void WindowedStartShowsTheSplashThenTellsOfAFailedCheckAndKeepsTheMainWindow()
        {
            bool splashShown, mainShown;
            string message;
            // No server is started here, so the update check cannot connect, and the test expects
            // a failure message with the main window still shown.
            StartWindowed(true, out splashShown, out message, out mainShown);

            Assert.True(splashShown);
            Assert.StartsWith("The search for a new version failed: ", message);
            Assert.True(mainShown);
        }

        [Fact]
        public void WindowedStartTellsOfANewerVersionOnlyAndWithItsAddress()
        {
            bool splashShown, mainShown;
            string message;
            using (HttpListener listener = StartServer())
            {
                // The test expects a message for 2.1 and none for 2.0.0.0. Each pass serves
                // exactly one request.
                foreach (string version in new[] { "2.1", "2.0.0.0" })
                {
                    Task server = ServeOnce(listener, "version=" + version + "\nhistoryURL=http://127.0.0.1:8766/new.html\n");
                    StartWindowed(false, out splashShown, out message, out mainShown);
                    // Wait returns false if no request reached the server within ten seconds.
                    Assert.True(server.Wait(TimeSpan.FromSeconds(10)));

                    Assert.False(splashShown);
                    Assert.Equal(version == "2.1" ? "Version 2.1 is available. Download it from http://127.0.0.1:8766/new.html" : null, message);
                }
            }
        }
    }
}
