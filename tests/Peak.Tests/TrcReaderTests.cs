/*
 * Checks TRC handling against small generated traces. TrcInfo and TrcReader must read the version,
 * start time and first frame of a TRC 2.1 file. A conversion through ConversionManager to TRC 1.3
 * must keep the start time to the millisecond and write only frames of up to eight bytes.
 */
using System.IO;
using System.Linq;
using Peak.Converter;
using Peak.Trace;
using Peak.Trace.Information;
using Peak.Trace.PelnoNo;
using Xunit;

namespace Peak.Tests
{
    public class TrcReaderTests
    {
        [Fact]
        public void ReadsVersionStartTimeAndFirstMessageOfTrc21()
        {
            string path = TestTraces.WriteTrc21("read.trc", "1.500 DT 2 0123 Rx - 2 11 22");
            TrcInfo info = new TrcInfo(new TraceFileInfo(path));
            TrcReader reader = new TrcReader(info);
            PelnonoMessage message;

            // Active is set before the single read and cleared again after it.
            reader.Active = true;
            Assert.True(reader.ReadNextMessage(out message));
            reader.Active = false;

            Assert.Equal(2.1, info.Version);
            Assert.Equal(TestTraces.StartTime, info.StartTime);
            Assert.Equal(0x123u, message.ID);
            Assert.Equal((byte)2, message.Bus);
            // The 1.500 ms column becomes a TimeOffset of 1.5, and DLC 2 gives the two data bytes
            // 11 and 22.
            Assert.Equal(1.5, message.TimeOffset);
            Assert.Equal(new byte[] { 0x11, 0x22 }, message.Data);
        }

        [Fact]
        public void ToTrc13KeepsTheStartSecondAndSkipsFramesLongerThanEightBytes()
        {
            // The FD row has DLC 9, which in CAN FD means 12 data bytes, more than the eight that
            // TRC 1.3 rows carry here.
            string source = TestTraces.WriteTrc21("source.trc", "1.500 DT 1 0123 Rx - 2 11 22", "2.000 FD 1 0456 Rx - 9 00 01 02 03 04 05 06 07 08 09 0A 0B");
            // 400 us after 12:00:00, which the start time rounds down to 12:00:00.000
            File.WriteAllText(source, File.ReadAllText(source).Replace("$STARTTIME=45000.5", "$STARTTIME=45000.5000000046"));
            ConversionSessionData data = new ConversionSessionData();
            data.Source = new TraceFileInfo(source);
            data.DestinationFormat = TraceFormat.TRC;
            // TargetedVersion selects the TRC 1.3 layout instead of the source's 2.1.
            data.TargetedVersion = 1.3;
            data.DestinationDirectory = Path.GetDirectoryName(source);
            data.DestinationFileName = "old";
            ConversionManager manager = new ConversionManager();
            foreach (ConversionWorker worker in manager.CreateWorkers(data))
                Assert.Equal(string.Empty, manager.Run(worker));

            string target = Path.Combine(data.DestinationDirectory, "old.trc");
            // The 1.3 header writes the start time as dd.MM.yyyy HH:mm:ss.fff and must still show
            // .000 for the shifted start time.
            Assert.Contains(File.ReadAllLines(target), line => line.StartsWith(";   Start time: 15.03.2023 12:00:00.000."));
            // Only the classic frame is written; the 12-byte FD frame is left out.
            Assert.Equal(new[] { "0123" }, TestTraces.ReadTrcRows(target).Select(row => row[4]));
        }
    }
}
