using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Peak.Converter;

namespace Peak.Tests
{
    /// <summary>
    /// Small trace files and conversion runs shared by the tests.
    /// </summary>
    public static class TestTraces
    {
        /// <summary>
        /// Start time written by WriteTrc21: 2023-03-15 12:00:00, days since 1899-12-30.
        /// </summary>
        public const double StartTime = 45000.5;

        /// <summary>
        /// Creates a new empty folder under the temp folder.
        /// </summary>
        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "peak-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Writes a TRC 2.1 file (columns N,O,T,B,I,d,R,L,D) into a new temp folder and returns its path.
        /// Each row is a data line without its number, e.g. "1.500 DT 1 0123 Rx - 2 11 22"
        /// (time in ms, kind, bus, ID, direction, reserved, DLC, data bytes); rows are numbered here.
        /// </summary>
        public static string WriteTrc21(string name, params string[] rows)
        {
            string path = Path.Combine(NewFolder(), name);
            List<string> lines = new List<string>
            {
                ";$FILEVERSION=2.1",
                ";$STARTTIME=" + StartTime.ToString(System.Globalization.CultureInfo.InvariantCulture),
                ";$COLUMNS=N,O,T,B,I,d,R,L,D",
                ";",
                ";---+-- ------+------ +- +- --+----- +- +- +--- +- -- -- -- -- -- -- --",
            };
            lines.AddRange(rows.Select((row, i) => string.Format("{0,7} {1}", i + 1, row)));
            File.WriteAllLines(path, lines);
            return path;
        }

        /// <summary>
        /// The data lines of a TRC file (lines not starting with ';'), split at blanks.
        /// </summary>
        public static List<string[]> ReadTrcRows(string path)
        {
            return File.ReadAllLines(path)
                .Where(line => line.Trim().Length > 0 && !line.StartsWith(";"))
                .Select(line => line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                .ToList();
        }

        /// <summary>
        /// Starts a converter (on toConvert, or on its own source when null) and waits up to 30 s for
        /// ConversionSucceeded or ConversionFailed, then for its thread to end. Returns null on
        /// success, else the failure text.
        /// </summary>
        public static string Run(BaseConverter converter, object toConvert = null)
        {
            string error = "timed out";
            ManualResetEvent done = new ManualResetEvent(false);
            converter.ConversionSucceeded += (s, e) => { error = null; done.Set(); };
            converter.ConversionFailed += (s, e) => { error = e.Information; done.Set(); };
            if (!converter.Start(toConvert))
                return error;
            done.WaitOne(TimeSpan.FromSeconds(30));
            // The converter closes its files after raising the event; wait for its thread to end.
            for (int i = 0; i < 300 && converter.IsRunning; i++)
                Thread.Sleep(10);
            return error;
        }
    }
}
