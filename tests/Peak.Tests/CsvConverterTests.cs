/*
 * Checks CSV output and input in three cases: an LTRC LIN trace converted to CSV, a single CSV
 * remote-frame line parsed by CsvMessage, and a target name prefixed with the trace's start date
 * and time. TestTraces.Run waits for the converter and returns null on success, so Assert.Null is
 * the success check.
 */
using System;
using System.IO;
using System.Linq;
using Peak.Converter;
using Peak.Trace.Csv;
using Peak.Trace.Information;
using Peak.Trace.PelnoNo;
using Peak.Trace.PLin;
using Xunit;

namespace Peak.Tests
{
    public class CsvConverterTests
    {
        [Fact]
        public void LtrcToCsvHeaderNamesDirectionAndTimesAreInMilliseconds()
        {
            string ltrc = Path.Combine(TestTraces.NewFolder(), "lin.ltrc");
            File.WriteAllLines(ltrc, new[]
            {
                ";$FILEVERSION=1.1",
                ";$STARTTIME=" + TestTraces.StartTime.ToString(System.Globalization.CultureInfo.InvariantCulture),
                ";",
                "1 1500 Pub 12 2 11 22 A5 EH",
            });
            string csv = Path.Combine(Path.GetDirectoryName(ltrc), "lin.csv");

            Assert.Null(TestTraces.Run(new CsvConverter(csv), new PLinReader(new PLinInfo(new TraceFileInfo(ltrc)))));

            string[] lines = File.ReadAllLines(csv);
            string[] header = lines.Single(l => l.StartsWith("Number;")).Split(';');
            string[] row = lines.Single(l => l.StartsWith("1;")).Split(';');
            Assert.Equal(new[] { "Number", "Time (ms)", "Bus", "Direction", "Type", "ID (hex)" }, header.Take(6));
            // The 1500 in the LIN line shows up as 1.500 in the Time (ms) column, 'Pub' becomes
            // Tx, and ID 12 becomes the four-digit 0012.
            Assert.Equal(new[] { "1", "1.500", "1", "Tx", "DT", "0012" }, row.Take(6));

            // CsvInfo reads the written file back and must find version 1.0 and the start time of
            // the LTRC source.
            CsvInfo info = new CsvInfo(csv);
            Assert.Equal(1.0, info.Version);
            Assert.Equal(TestTraces.StartTime, info.StartTime);
        }

        [Fact]
        public void RemoteLineReadsAsRemoteFrame()
        {
            // Here RTR follows the ID directly, taking the place of the type, DLC and data columns
            // found in data rows; the ID 0123 is read as hex 0x123.
            CsvMessage message = new CsvMessage("1;1.500;1;Rx;0123;RTR");

            Assert.True(message.Valid);
            Assert.True(message.RTR);
            Assert.Equal(0x123u, message.ID);
        }

        [Fact]
        public void DateTimeInTheNameKeepsABareTargetNameInTheWorkingFolder()
        {
            string trc = TestTraces.WriteTrc21("source.trc", "1.500 DT 1 0123 Rx - 2 11 22");
            string current = Environment.CurrentDirectory;
            // The bare name dated.csv resolves against the working folder, so that folder is
            // switched to the trace's folder and restored in finally.
            Environment.CurrentDirectory = Path.GetDirectoryName(trc);
            try
            {
                CsvConverter converter = new CsvConverter("dated.csv");
                converter.UseDateTimeInFileName = true;
                Assert.Null(TestTraces.Run(converter, new TrcReader(new TrcInfo(new TraceFileInfo(trc)))));
            }
            finally
            {
                Environment.CurrentDirectory = current;
            }

            // The prefix 20230315120000 is the trace start time written as yyyyMMddHHmmss and
            // joined to the given name with '_'.
            Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(trc), "20230315120000_dated.csv")));
        }
    }
}
