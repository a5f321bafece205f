namespace Peak.Extensions
{
    using System.IO;
    using System.Reflection;

    public static class StreamReaderExt
    {
        public static long GetCurrentIndex(this StreamReader stream)
        {
            int internalCharPosition = (int)stream.GetType().InvokeMember(
                "charPos",
                BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.GetField,
                null,
                stream,
                null);

            int internalCharCount = (int)stream.GetType().InvokeMember(
                "charLen",
                BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.GetField,
                null,
                stream,
                null);

            return stream.BaseStream.Position - internalCharCount + internalCharPosition;
        }

        public static void SetCurrentIndex(this StreamReader stream, long newPosition)
        {
            stream.BaseStream.Seek(newPosition, SeekOrigin.Begin);
            // Force a clear internal charBuffer
            stream.DiscardBufferedData();
        }
    }
}
