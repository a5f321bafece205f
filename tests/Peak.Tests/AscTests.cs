/*
 * Writes small ASC traces to disk and checks that AscInfo turns the header date line into a start
 * time and that AscReader parses a remote frame, with one check of CommaSeparatedString reading
 * named hex values.
 */
using System.Collections.Generic;
using System.IO;
using Peak.Trace;
using Peak.Trace.Information;
using Peak.Trace.VectorAsc;
using Xunit;

namespace Peak.Tests
{
    public class AscTests
    {
        private static string WriteAsc(string date, params string[] rows)
        {
            string path = Path.Combine(TestTraces.NewFolder(), "trace.asc");
            // The given date line comes first, then a base and timestamps line and a version
            // comment, then the rows.
            List<string> lines = new List<string> { date, "base hex  timestamps absolute", "// version 7.5" };
            lines.AddRange(rows);
            File.WriteAllLines(path, lines);
            return path;
        }

        [Fact]
        public void HeaderDateReadsTwentyFourHourAndAmTimes()
        {
            AscInfo afternoon = new AscInfo(new TraceFileInfo(WriteAsc("date Wed Mar 15 13:00:00 2023")));
            AscInfo morning = new AscInfo(new TraceFileInfo(WriteAsc("date Wed Mar 15 10:00:00.000 am 2023")));

            // StartTime is a day number plus the time as a fraction of a day: 13:00 adds 13/24 ≈
            // 0.5417, and "10:00:00.000 am" adds 10/24 ≈ 0.4167.
            Assert.Equal(45000 + 13 / 24.0, afternoon.StartTime, 6);
            Assert.Equal(45000 + 10 / 24.0, morning.StartTime, 6);
        }

        [Fact]
        public void RemoteFrameTakesItsIdFieldAndNamedHexValuesReadAsNumbers()
        {
            // A remote request with no DLC or data; its ID field "123x" must still read as 0x123.
            AscReader reader = new AscReader(new AscInfo(new TraceFileInfo(WriteAsc("date Wed Mar 15 12:00:00 2023", "   0.001500 1  Sym  Rx   r  ID = 123x"))));
            AscMessage message;

            reader.Active = true;
            Assert.True(reader.ReadNextMessage(out message));
            reader.Active = false;

            Assert.True(message.Valid);
            Assert.Equal(0x123u, message.ID);
            // The value after FLAGS is read as hex: 0x1F gives 31.
            Assert.Equal(31, CommaSeparatedString.GetNamedValuesRegex<int>("FLAGS = 0x1F")["FLAGS"]);
        }
    }
}
