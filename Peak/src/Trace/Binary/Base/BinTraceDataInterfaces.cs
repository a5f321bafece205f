namespace Peak.Trace.Binary.Base
{
    /// <summary>
    /// A classes that implements this interface hast to be serializable
    /// </summary>
    public interface ISerializable
    {
        /// <summary>
        /// Serializes a instance of a implementing class into byte array
        /// </summary>
        /// <returns>A serialized instance of the implementing class</returns>
        byte[] Serialize();
    }

    /// <summary>
    /// A class that implements this interface hast to support timestamp adjusting
    /// </summary>
    public interface ITimestampAdjustable
    {
        /// <summary>
        /// Adjusts the timestamp of an implementing class's instance
        /// </summary>
        /// <param name="offset">The value that is going to be substractet from the timestamp</param>
        void AdjustTimestamp(ulong offset);
    }
}
