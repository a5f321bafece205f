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

            reader.Active = true;
            Assert.True(reader.ReadNextMessage(out message));
            reader.Active = false;

            Assert.Equal(2.1, info.Version);
            Assert.Equal(TestTraces.StartTime, info.StartTime);
            Assert.Equal(0x123u, message.ID);
            Assert.Equal((byte)2, message.Bus);
            Assert.Equal(1.5, message.TimeOffset);
            Assert.Equal(new byte[] { 0x11, 0x22 }, message.Data);
        }
    }
}
