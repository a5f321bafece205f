/*
 * Runs the converter's command-line entry point in-process, with an argument array and a
 * StringWriter for its messages, then checks the exit code, the printed text and the files written
 * next to the source. Each test copies a fresh two-frame TRC 2.1 trace into its own folder under
 * the current directory, so sources are given as relative paths. Tests that change a stored
 * preference or the PATH put the old value back in a finally block. The shutdown test puts a
 * script named shutdown.exe first on the PATH, and that script records the arguments it receives.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Peak.Converter;
using Xunit;

// The tests share the user preferences in the registry, the PATH and Windows Forms: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Peak.Tests
{
    public class CommandLineTests
    {
        /// <summary>
        /// Copies a small TRC 2.1 trace into a new folder given relative to the current directory,
        /// as command-line sources do not start with '/'.
        /// </summary>
        private static string RelativeTrace()
        {
            string folder = Path.Combine("cl-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, "trace.trc");
            File.Copy(TestTraces.WriteTrc21("trace.trc", "1.500 DT 1 0123 Rx - 2 11 22", "2.750 DT 2 18FF0001 Rx - 1 33"), path);
            return path;
        }

        private static int Run(out string output, params string[] args)
        {
            StringWriter writer = new StringWriter();
            // RunCommandLine writes its messages to the given writer instead of the console; the
            // tests read them back through output and check the returned exit code, 0 after a
            // conversion and 1 after a refused option.
            int result = Program.RunCommandLine(args, writer);
            output = writer.ToString();
            return result;
        }

        [Fact]
        public void ConvertsTrcToCsvWithSeparatorAndName()
        {
            string source = RelativeTrace();
            string output;

            Assert.Equal(0, Run(out output, source, "/TF=CSV", "/CS=,", "/TN=named"));

            // With /TN the target takes the given name plus the extension of /TF and goes into the
            // source's folder, so named.csv lands beside trace.trc.
            string target = Path.Combine(Path.GetDirectoryName(source), "named.csv");
            Assert.Contains("named.csv", output);
            // Row 1 of the trace with /CS=, gives number 1, time 1.500, bus 1, Rx, type DT, ID
            // 0123, reserved '-', DLC 2 and the bytes 11 22.
            Assert.Contains("1,1.500,1,Rx,DT,0123,-,2,11,22", File.ReadAllLines(target));
        }

        [Fact]
        public void ConvertsTrcToBtrAndSessionZeroBackToTrc()
        {
            string source = RelativeTrace();
            string folder = Path.GetDirectoryName(source);
            string output;

            Assert.Equal(0, Run(out output, source, "/TF=BTR"));
            // /SS=0 converts only session 0 of the BTR file and appends the session number to the
            // name, so /TN=back gives back_S0.trc.
            Assert.Equal(0, Run(out output, Path.Combine(folder, "trace.btr"), "/TF=TRC", "/SS=0", "/TN=back"));

            string[][] rows = TestTraces.ReadTrcRows(Path.Combine(folder, "back_S0.trc")).ToArray();
            // Column 4 of a TRC 2.1 row is the ID (columns N,O,T,B,I), so both frames must come
            // back, in their original order.
            Assert.Equal(new[] { "0123", "18FF0001" }, rows.Select(row => row[4]));
        }

        [Fact]
        public void RefusesBadOptionBeforeConverting()
        {
            string source = RelativeTrace();
            string output;

            // The second /TF is invalid, so the run fails even though the first /TF is valid.
            Assert.Equal(1, Run(out output, source, "/TF=CSV", "/TF=XYZ"));

            Assert.Contains("/TF=XYZ", output);
            // Only trace.trc is left in the folder, so the refusal happens before any target file
            // is created.
            Assert.Single(Directory.GetFiles(Path.GetDirectoryName(source)));
        }

        [Fact]
        public void MissingOptionTakesRegistryDefault()
        {
            UIPreferences preferences = new UIPreferences();
            string separator = preferences.CsvSeparatorCMD;
            string source = RelativeTrace();
            string output;
            try
            {
                // No /CS is passed below, so the separator comes from this stored command-line
                // preference; the finally block restores the old value even if the run fails.
                preferences.CsvSeparatorCMD = "|";
                Assert.Equal(0, Run(out output, source, "/TF=CSV"));
            }
            finally
            {
                preferences.CsvSeparatorCMD = separator;
            }

            // Without /TN the target keeps the source name and takes the .csv extension.
            Assert.Contains("1|1.500|1|Rx|DT|0123|-|2|11|22", File.ReadAllLines(Path.ChangeExtension(source, ".csv")));
        }

        [Fact]
        public void ShutdownOptionRunsShutdownFromPath()
        {
            string recorder = TestTraces.NewFolder();
            string called = Path.Combine(recorder, "called");
            // The script writes all its arguments into the file 'called'; chmod then makes it
            // executable.
            File.WriteAllText(Path.Combine(recorder, "shutdown.exe"), "#!/bin/sh\necho \"$@\" > " + called + "\n");
            Process.Start("chmod", "+x " + Path.Combine(recorder, "shutdown.exe")).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            string output;
            try
            {
                // With the recorder folder first on the PATH, the converter finds this script
                // before any other shutdown command.
                Environment.SetEnvironmentVariable("PATH", recorder + Path.PathSeparator + path);
                Assert.Equal(0, Run(out output, RelativeTrace(), "/TF=CSV", "/WS=True"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }

            // The script may run after Run returns, so the file is polled for up to 100 × 50 ms =
            // 5 s.
            for (int i = 0; i < 100 && !File.Exists(called); i++)
            {
                Thread.Sleep(50);
            }
            // /WS=True must end with shutdown being called with '-s -f -t 0'.
            Assert.Equal("-s -f -t 0", File.ReadAllText(called).Trim());
        }
    }
}
