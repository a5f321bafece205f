/*
 * Lets a StreamReader report and restore a position in the stream beneath it, so a caller can note
 * where a line begins and later reopen the file at that spot. GetCurrentIndex reads the reader's
 * private buffer counters through reflection, and SetCurrentIndex seeks the base stream and drops
 * the buffer so the next read starts at the given offset.
 */
namespace Peak.Extensions
{
    using System.IO;
    using System.Reflection;

    public static class StreamReaderExt
    {
        /// <summary>
        /// Gives the byte offset of the next char the reader will hand out. It reads the private
        /// charPos and charLen fields, whose runtime names GetFieldName resolves.
        /// </summary>
        public static long GetCurrentIndex(this StreamReader stream)
        {
            int internalCharPosition = (int)stream.GetType().InvokeMember(
                GetFieldName(stream, "charPos"),
                BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.GetField,
                null,
                stream,
                null);

            int internalCharCount = (int)stream.GetType().InvokeMember(
                GetFieldName(stream, "charLen"),
                BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.GetField,
                null,
                stream,
                null);

            // The base stream sits past the whole buffered block, so the unread part of the buffer
            // (charLen - charPos) is subtracted. For example, Position 4096 with charLen 4096 and
            // charPos 100 gives 100. Chars and bytes are counted alike here, which holds when each
            // char came from one byte.
            return stream.BaseStream.Position - internalCharCount + internalCharPosition;
        }

        /// <summary>
        /// Returns the runtime's name of a private StreamReader field: "name" or, as Mono names it, "_name"
        /// </summary>
        private static string GetFieldName(StreamReader stream, string name)
        {
            return stream.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic) != null ? name : "_" + name;
        }

        /// <summary>
        /// Pairs with GetCurrentIndex: passing back an offset it returned makes the next ReadLine
        /// resume at that line.
        /// </summary>
        public static void SetCurrentIndex(this StreamReader stream, long newPosition)
        {
            stream.BaseStream.Seek(newPosition, SeekOrigin.Begin);
            // Force a clear internal charBuffer
            stream.DiscardBufferedData();
        }
    }
}
