/*
 * Round-trips a 30-frame TRC 2.1 trace through BTR and checks how BtrInfo splits a BTR file into
 * sessions and in what order BtrSessionReader returns their sectors. MakeBtr builds a fresh file
 * for each test; Patch then rewrites one sector in place to build a mismatched, split or wrapped
 * file, and ReadIds reads a session back sector by sector. The expectations rest on the layout the
 * assertions show: sector 0 holds the session table, and the 30 frames fill sector 1 with 25 and
 * sector 2 with 5.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Peak.Converter;
using Peak.Trace;
using Peak.Trace.Information;
using Peak.Trace.PelnoNoBinary;
using Peak.Trace.PelnoNoBinary.Base;
using Xunit;

namespace Peak.Tests
{
    public class BtrTests
    {
        /// <summary>
        /// 30 frames, so the session fills one sector (25 slots) and part of a second: data frames
        /// on buses 1 and 2, standard and extended IDs, and one remote request.
        /// </summary>
        private static string[] Rows()
        {
            // Row i has time i plus i*7 thousandths, bus i%2+1, ID 18DA00F1 when i is a multiple
            // of 3 and 0x100+i otherwise, and the data bytes i and 255-i; row 7 is a remote
            // request instead. Example: i=29 gives "29.203 DT 2 011D Rx - 2 1D E2".
            return Enumerable.Range(0, 30).Select(i => i == 7
                ? "7.250 RR 2 18FF0102 Rx - 3"
                : string.Format("{0}.{1:000} DT {2} {3} Rx - 2 {4:X2} {5:X2}", i, i * 7, i % 2 + 1, i % 3 == 0 ? "18DA00F1" : (0x100 + i).ToString("X4"), i, 255 - i)).ToArray();
        }

        /// <summary>
        /// Converts a TRC 2.1 file of Rows() to BTR through ConversionWorker and returns the BTR path.
        /// </summary>
        private static string MakeBtr()
        {
            string trc = TestTraces.WriteTrc21("source.trc", Rows());
            string btr = Path.Combine(Path.GetDirectoryName(trc), "session.btr");
            // A null result from TestTraces.Run stands for a conversion that succeeded.
            Assert.Null(TestTraces.Run(new ConversionWorker(new TraceFileInfo(trc), TraceFormat.BTR, btr, BtrInfo.CurrentVersion)));
            return btr;
        }

        /// <summary>
        /// Rewrites the bytes of one sector, or of the session table when sector is 0.
        /// </summary>
        private static void Patch(string path, int sector, System.Func<byte[], byte[]> change)
        {
            // Copies the DataSector.Size bytes at offset sector*DataSector.Size, passes them to
            // change and writes the returned bytes back at the same offset; the sector must lie
            // inside the file or Array.Copy throws.
            byte[] file = File.ReadAllBytes(path);
            byte[] bytes = new byte[DataSector.Size];
            System.Array.Copy(file, sector * DataSector.Size, bytes, 0, bytes.Length);
            change(bytes).CopyTo(file, sector * DataSector.Size);
            File.WriteAllBytes(path, file);
        }

        private static List<uint> ReadIds(BtrSessionEntry entry)
        {
            List<uint> ids = new List<uint>();
            SessionMessage[] messages;
            BtrSessionReader reader = new BtrSessionReader(entry, true);
            // Sectors are read until ReadNextSector returns false, so the IDs come out in the
            // reader's sector order, which the wrap test relies on.
            while (reader.ReadNextSector(out messages))
                ids.AddRange(messages.Select(m => m.Message.ID));
            reader.Active = false;
            return ids;
        }

        [Fact]
        public void TrcToBtrAndBackKeepsFrames()
        {
            string btr = MakeBtr();
            BtrInfo info = new BtrInfo(new TraceFileInfo(btr));
            Assert.True(info.Valid);
            Assert.Equal(3.0, info.Version);
            Assert.Equal(TestTraces.StartTime, info.StartTime, 6);
            BtrSessionEntry entry = Assert.Single(info.Sessions);
            // 30 frames at 25 slots per sector need 2 sectors.
            Assert.Equal(2u, entry.SectorsCount);
            Assert.False(entry.IsCircular);

            string target = Path.Combine(Path.GetDirectoryName(btr), "back.trc");
            Assert.Null(TestTraces.Run(new ConversionWorker(entry, TraceFormat.TRC, target, 2.1)));

            // Columns after the number: time, kind, bus, ID, direction, reserved, DLC, data.
            List<string[]> expected = TestTraces.ReadTrcRows(Path.Combine(Path.GetDirectoryName(btr), "source.trc"));
            // One file is written per session, so the target back.trc comes out as back_S0.trc for
            // session 0.
            List<string[]> actual = TestTraces.ReadTrcRows(Path.Combine(Path.GetDirectoryName(btr), "back_S0.trc"));
            // The row number column is skipped; every other column must match.
            Assert.Equal(expected.Select(r => string.Join(" ", r.Skip(1))), actual.Select(r => string.Join(" ", r.Skip(1))));
        }

        [Fact]
        public void SessionConvertsToCsvAndAsc()
        {
            string btr = MakeBtr();
            BtrSessionEntry entry = new BtrInfo(new TraceFileInfo(btr)).Sessions[0];
            string csv = Path.Combine(Path.GetDirectoryName(btr), "out.csv");
            string asc = Path.Combine(Path.GetDirectoryName(btr), "out.asc");

            Assert.Null(TestTraces.Run(new CsvConverter(csv), entry));
            Assert.Null(TestTraces.Run(new AscConverter(asc), entry));

            // Rows are picked by their leading number: row 1 is frame 0 (ID 18DA00F1) and row 30
            // is frame 29 (ID 0x11D).
            string[] csvRows = File.ReadAllLines(csv).Where(l => l.StartsWith("1;") || l.StartsWith("30;")).ToArray();
            Assert.Equal(2, csvRows.Length);
            Assert.Contains("18DA00F1", csvRows[0]);
            Assert.Contains("11D", csvRows[1]);
            string[] ascRows = File.ReadAllLines(asc).Where(l => l.Contains(" Rx ")).ToArray();
            Assert.Equal(30, ascRows.Length);
            // Every frame is received, so there are 30 " Rx " rows; the extended ID carries a
            // trailing x.
            Assert.Contains("18DA00F1x", ascRows[0]);
        }

        [Fact]
        public void SectorsWithOtherStampReadNoMessages()
        {
            string btr = MakeBtr();
            // The table's session now starts a hundredth of a second later than its sectors say.
            Patch(btr, 0, table =>
            {
                SessionDescriptor session = SessionDescriptor.Parse(table);
                SessionDateTime time = session.DateAndTime;
                time.Centisecond++;
                session.DateAndTime = time;
                session.Bytes.CopyTo(table, 0);
                return table;
            });

            BtrSessionEntry entry = new BtrInfo(new TraceFileInfo(btr)).Sessions[0];
            // Sectors whose stamp differs from the table entry are not counted, so the session
            // holds none.
            Assert.Equal(0u, entry.SectorsCount);
            string target = Path.Combine(Path.GetDirectoryName(btr), "none.trc");
            // Converting an empty session still succeeds and writes a TRC file with no data rows.
            Assert.Null(TestTraces.Run(new ConversionWorker(entry, TraceFormat.TRC, target, 2.1)));
            Assert.Empty(TestTraces.ReadTrcRows(Path.Combine(Path.GetDirectoryName(btr), "none_S0.trc")));
        }

        [Fact]
        public void FileShorterThanItsTableHasNoSessions()
        {
            string btr = Path.Combine(TestTraces.NewFolder(), "short.btr");
            // 100 bytes cannot hold the session table, so the file is not Valid and lists no
            // sessions.
            File.WriteAllBytes(btr, new byte[100]);
            BtrInfo info = new BtrInfo(new TraceFileInfo(btr));
            Assert.False(info.Valid);
            Assert.Empty(info.Sessions);
        }

        [Fact]
        public void NextSessionEndsTheSessionBeforeIt()
        {
            string btr = MakeBtr();
            // A second table entry, same stamp, starting at sector 2.
            Patch(btr, 0, table =>
            {
                SessionDescriptor second = SessionDescriptor.Parse(table);
                second.StartLocation = new SessionLocation() { Sector = 2 };
                // The changed copy goes right after the first entry, at offset
                // SessionDescriptor.Size in the table.
                second.Bytes.CopyTo(table, SessionDescriptor.Size);
                return table;
            });

            BtrSessionEntry[] sessions = new BtrInfo(new TraceFileInfo(btr)).Sessions;
            Assert.Equal(new[] { 0, 1 }, sessions.Select(s => s.Index));
            // Session 0 now stops at sector 1 with frames 0 to 24, and session 1 starts at sector
            // 2 with the last 5.
            Assert.Equal(new[] { 25, 5 }, sessions.Select(s => ReadIds(s).Count));
            Assert.Equal(1u, sessions[0].End.Sector);
        }

        [Fact]
        public void WrappedSessionReadsOldestRoundFirst()
        {
            string btr = MakeBtr();
            // Sector 1 rewritten in a later round: sector 2 now holds the oldest messages.
            Patch(btr, 1, sector =>
            {
                sector[3] = 1;
                sector[DataSector.Size - 1] ^= 1;
                return sector;
            });

            BtrSessionEntry entry = new BtrInfo(new TraceFileInfo(btr)).Sessions[0];
            Assert.True(entry.IsCircular);
            // With sector 1 now from the later round, reading starts at sector 2 and ends at
            // sector 1.
            Assert.Equal(2u, entry.Start.Sector);
            Assert.Equal(1u, entry.End.Sector);
            List<uint> ids = ReadIds(entry);
            Assert.Equal(30, ids.Count);
            // Sector 2 is read first: its first frame is frame 25, ID 0x119 since 25 is not a
            // multiple of 3, and after its 5 frames index 5 is frame 0 of sector 1, ID 18DA00F1.
            Assert.Equal(0x119u, ids[0]);
            Assert.Equal(0x18DA00F1u, ids[5]);
        }
    }
}
