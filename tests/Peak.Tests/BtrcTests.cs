/*
 * Tests the BTRC record format from both ends: conversions through ConversionWorker between TRC
 * 2.1, BTRC, CSV, ASC and BTR, and files built record by record with Record, Header, Frame and
 * WriteBtrc, then read by BtrcReader or converted. A hand-made file starts with a header record
 * carrying the time unit exponent, and WriteBtrc lays records into BlockSize blocks so a test can
 * damage one block and check that the next one still reads. Round trips compare TRC rows without
 * their numbers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Peak.Converter;
using Peak.Trace;
using Peak.Trace.Binary;
using Peak.Trace.Binary.Base;
using Peak.Trace.Information;
using Peak.Trace.Csv;
using Peak.Trace.PelnoNoBinary;
using Peak.Trace.VectorAsc;
using Xunit;

namespace Peak.Tests
{
    /// <summary>
    /// BTRC record traces through ConversionWorker, BtrcReader and hand-made records.
    /// Run with MONO_IOMAP=all: the converter joins paths with backslashes.
    /// </summary>
    public class BtrcTests
    {
        /// <summary>
        /// Length the hand-made files are padded to at each null record: 0x10000 is 65536 bytes.
        /// </summary>
        private const int BlockSize = 0x10000;

        #region Helpers

        /// <summary>
        /// Converts a TRC 2.1 file of the rows to BTRC, as a library user would, and returns the BTRC path.
        /// </summary>
        private static string MakeBtrc(params string[] rows)
        {
            string trc = TestTraces.WriteTrc21("frames.trc", rows);
            // The BTRC file sits beside frames.trc, so ChangeExtension(btrc, ".trc") later finds
            // the source rows again.
            string btrc = Path.ChangeExtension(trc, BtrcInfo.Extension);
            Assert.Null(TestTraces.Run(new ConversionWorker(new TraceFileInfo(trc), TraceFormat.BTRC, btrc, BtrcInfo.CurrentVersion)));
            return btrc;
        }

        /// <summary> Data rows of a TRC file without their numbers. </summary>
        private static IEnumerable<string> Rows(string trc)
        {
            return TestTraces.ReadTrcRows(trc).Select(r => string.Join(" ", r.Skip(1)));
        }

        /// <summary> A record as the layout has it: type, total size, fields. </summary>
        private static byte[] Record(RecordType type, Action<BinaryWriter> fields)
        {
            // The size field starts as 0 and is filled in once the fields are written: the writer
            // seeks back to offset 2 and stores the stream length. Example: the status record
            // below, with an 8-byte time and two single bytes, is 2+2+8+1+1 = 14 bytes.
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write((ushort)type);
            writer.Write((ushort)0);
            fields(writer);
            writer.Seek(2, SeekOrigin.Begin);
            writer.Write((ushort)stream.Length);
            return stream.ToArray();
        }

        private static byte[] Header(sbyte timeUnitExponent)
        {
            // After the record head come the bytes 1 and 0, the signed time unit exponent and
            // TestTraces.StartTime; the tests below use the exponents -6 and -9.
            return Record(RecordType.RECORD_TRC_INFO, w => { w.Write((byte)1); w.Write((byte)0); w.Write(timeUnitExponent); w.Write(TestTraces.StartTime); });
        }

        private static byte[] Frame(uint id, ulong time, byte dlc = 2, int dataLength = 2)
        {
            // A standard-ID receive frame with dataLength zero data bytes; dlc and dataLength can
            // differ, which builds a frame whose DLC disagrees with its data.
            return new Native_RecordCanRxMsg(new byte[dataLength], time, 0, dlc, CAN_MessageFlags.FLG_CAN_MSG_STD, id).Serialize();
        }

        /// <summary> Writes records to a new BTRC file, starting a new block at each null. </summary>
        private static string WriteBtrc(string name, params byte[][] records)
        {
            string path = Path.Combine(TestTraces.NewFolder(), name);
            // A null record extends the file to the next multiple of BlockSize and moves there:
            // from position 300, (300/65536+1)*65536 puts the next record at 65536; at exactly
            // 65536 it moves on to 131072.
            using (FileStream file = File.Create(path))
                foreach (byte[] record in records)
                    if (record == null)
                        file.SetLength(file.Position = (file.Position / BlockSize + 1) * BlockSize);
                    else
                        file.Write(record, 0, record.Length);
            return path;
        }

        #endregion

        [Fact]
        public void TrcToBtrcAndBackKeepsEveryFrame()
        {
            // One row each of classic data, FD with 12 and FB with 16 data bytes, BI and a remote
            // request, on both buses and both directions.
            string btrc = MakeBtrc(
                "1.250 DT 1 0123 Rx - 8 11 22 33 44 55 66 77 88",
                "2.500 DT 2 18FF0102 Tx - 3 AA BB CC",
                "3.750 FD 1 0234 Rx - 9 00 01 02 03 04 05 06 07 08 09 0A 0B",
                "5.000 FB 2 1ABCDEF0 Tx - 10 00 11 22 33 44 55 66 77 88 99 AA BB CC DD EE FF",
                "6.125 BI 1 0345 Rx - 2 01 02",
                "7.001 RR 2 0456 Rx - 4");
            string back = Path.ChangeExtension(btrc, ".back.trc");
            Assert.Null(TestTraces.Run(new ConversionWorker(new TraceFileInfo(btrc), TraceFormat.TRC, back, 2.1)));

            Assert.Equal(6, Rows(back).Count());
            // The other side is frames.trc, the source MakeBtrc wrote.
            Assert.Equal(Rows(Path.ChangeExtension(btrc, ".trc")), Rows(back));
        }

        [Fact]
        public void BtrcConvertsToCsvAscAndBtr()
        {
            string btrc = MakeBtrc("1.250 DT 1 0123 Rx - 2 11 22", "2.500 DT 2 18FF0102 Rx - 1 AA", "3.750 FD 1 0234 Rx - 9 00 01 02 03 04 05 06 07 08 09 0A 0B");
            Dictionary<TraceFormat, double> targets = new Dictionary<TraceFormat, double>
                { { TraceFormat.CSV, CsvInfo.CurrentVersion }, { TraceFormat.ASC, AscInfo.CurrentVersion }, { TraceFormat.BTR, BtrInfo.CurrentVersion } };
            foreach (KeyValuePair<TraceFormat, double> target in targets)
                Assert.Null(TestTraces.Run(new ConversionWorker(new TraceFileInfo(btrc), target.Key, Path.ChangeExtension(btrc, target.Key.ToString().ToLower()), target.Value)));

            // CSV keeps the IDs as written in the TRC, zero-padded as "0123", while ASC writes
            // "123" and marks the extended ID with a trailing x; each file needs three matching
            // lines.
            Assert.Equal(3, File.ReadLines(Path.ChangeExtension(btrc, ".csv")).Count(l => l.Split(';').Intersect(new[] { "0123", "18FF0102", "0234" }).Any()));
            Assert.Equal(3, File.ReadLines(Path.ChangeExtension(btrc, ".asc")).Count(l => l.Split(' ').Intersect(new[] { "123", "18FF0102x", "234" }).Any()));
            // BTR slots hold classic frames only; the FD frame is left out.
            SessionMessage[] messages;
            BtrSessionReader reader = new BtrSessionReader(new BtrInfo(new TraceFileInfo(Path.ChangeExtension(btrc, ".btr"))).Sessions.Single(), true);
            Assert.True(reader.ReadNextSector(out messages));
            reader.Active = false;
            // The expected bus value is 0 for bus 1 and 1 for bus 2, and the data is cut to the
            // message Length.
            Assert.Equal(new[] { "123 0 11-22", "18FF0102 1 AA" }, messages.Select(m => string.Format("{0:X} {1} {2}",
                m.Message.ID, (byte)m.Message.Source, BitConverter.ToString(m.Message.Data.Take(m.Message.Length).ToArray()))));
        }

        [Fact]
        public void BtrSessionConvertsToBtrc()
        {
            string trc = TestTraces.WriteTrc21("source.trc", "1.250 DT 1 0123 Rx - 2 11 22", "2.500 DT 2 18FF0102 Rx - 3 AA BB CC", "3.125 RR 1 0456 Rx - 4");
            string btr = Path.ChangeExtension(trc, ".btr");
            Assert.Null(TestTraces.Run(new ConversionWorker(new TraceFileInfo(trc), TraceFormat.BTR, btr, BtrInfo.CurrentVersion)));
            string btrc = Path.ChangeExtension(trc, ".btrc");
            // Session 0 is written as source_S0.btrc in the folder, not at the btrc path given, so
            // the next step reads that name.
            Assert.Null(TestTraces.Run(new ConversionWorker(new BtrInfo(new TraceFileInfo(btr)).Sessions[0], TraceFormat.BTRC, btrc, BtrcInfo.CurrentVersion)));

            string back = Path.ChangeExtension(trc, ".back.trc");
            Assert.Null(TestTraces.Run(new ConversionWorker(new TraceFileInfo(Path.Combine(Path.GetDirectoryName(trc), "source_S0.btrc")), TraceFormat.TRC, back, 2.1)));
            // All three rows, the remote request included, survive TRC to BTR to BTRC to TRC
            // unchanged.
            Assert.Equal(Rows(trc), Rows(back));
        }

        [Fact]
        public void DamagedRecordsDoNotStopTheRecordsAfterThem()
        {
            byte[] unknown = Frame(0x7FF, 0);
            // 0x77 in the first byte of the type field makes a record type that the test expects
            // to be skipped without harm to its neighbours.
            unknown[0] = 0x77;
            // Only the first 8 bytes are kept and the size field's low byte is set to 8 to match,
            // so the record is cut short after its time.
            byte[] truncated = Frame(0x7FE, 0).Take(8).ToArray();
            truncated[2] = 8;
            byte[] badSize = Frame(0x7FD, 0);
            // A size of 0xFFFF reaches past the end of the block.
            badSize[2] = badSize[3] = 0xFF;
            // Block 1 holds the header and frames 101 to 103 with damaged records between them,
            // then the DLC mismatch; block 2 holds 104 and the oversized record; block 3 holds
            // 105, so each block-level failure loses records only up to its block end.
            string btrc = WriteBtrc("damaged.btrc",
                Header(-6), Frame(0x101, 1000), unknown, Frame(0x102, 2000), truncated, Frame(0x103, 3000),
                Frame(0x7FC, 0, 8, 2), Frame(0x7FB, 0), null,      // DLC 8, 2 data bytes: writing fails, the block's rest is skipped
                Frame(0x104, 4000), badSize, Frame(0x7FA, 0), null, // size past the block end: the block's rest is unreadable
                Frame(0x105, 5000));

            string trc = Path.ChangeExtension(btrc, ".trc");
            Assert.Null(TestTraces.Run(new ConversionWorker(new TraceFileInfo(btrc), TraceFormat.TRC, trc, 2.1)));

            // Column 4 is the ID: exactly the five good frames come through, and none with an ID
            // from 7FA to 7FF.
            Assert.Equal(new[] { "0101", "0102", "0103", "0104", "0105" }, TestTraces.ReadTrcRows(trc).Select(r => r[4]));
            // A skipped block leaves a text line in the TRC output.
            Assert.Contains("-->Block skipped | Record at offset", File.ReadAllText(trc));
        }

        [Fact]
        public void StatusAndErrorRecordsReadBackInTheFileTimeUnit()
        {
            string btrc = WriteBtrc("bus.btrc", Header(-9),
                Record(RecordType.RECORD_CAN_STATUS, w => { w.Write(2500000000UL); w.Write((byte)1); w.Write((byte)0x06); }),
                Record(RecordType.RECORD_CAN_ERROR, w => { w.Write(3000000UL); w.Write((byte)0); w.Write(new byte[] { 1, 1, 0x0A, 7, 9 }); }),
                Record(RecordType.RECORD_CAN_ERROR, w => { w.Write(4000000UL); w.Write((byte)1); w.Write(new byte[] { 0, 4, 0, 5, 6 }); }));
            BtrcReader reader = new BtrcReader(new BtrcInfo(new TraceFileInfo(btrc)));
            reader.Active = true;
            List<PeakBinaryMessage> read = new List<PeakBinaryMessage>();
            PeakBinaryMessage msg;
            while (reader.ReadNextMessage(out msg))
                read.Add(msg);
            reader.Active = false;

            Assert.Equal(3, read.Count);
            PeakBinaryMessage status = read[0], error = read[1], counter = read[2];

            Assert.True(status.Valid && error.Valid && counter.Valid);
            // With exponent -9 the stored times come back 1000 times smaller: 2500000000 gives
            // 2500000 and 3000000 gives 3000.
            Assert.Equal(new object[] { MessageKind.ST, MessageType.Warng, (byte)1, 2500000UL },
                new object[] { status.Kind, status.Type, status.Bus, status.TimeOffset });
            // The expected data is the 4-byte int of BusOff | BusPassive with BitConverter's order
            // reversed, most significant byte first on a little-endian host.
            Assert.Equal(BitConverter.GetBytes((int)(CanStatus.BusOff | CanStatus.BusPassive)).Reverse(), status.Data);
            Assert.Equal(new object[] { MessageKind.ER, 0x02u, 3000UL }, new object[] { error.Kind, error.ID, error.TimeOffset });
            // The first error record reads as ID 0x02 and keeps four of its five bytes as data;
            // the second, on bus 1, reads as an EC message keeping only its last two bytes.
            Assert.Equal(new byte[] { 1, 0x0A, 7, 9 }, error.Data);
            Assert.Equal(new object[] { MessageKind.EC, (byte)1 }, new object[] { counter.Kind, counter.Bus });
            Assert.Equal(new byte[] { 5, 6 }, counter.Data);
        }
    }
}
