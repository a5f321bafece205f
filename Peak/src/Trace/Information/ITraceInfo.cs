namespace Peak.Trace.Information
{
    /// <summary>
    /// Describes the general information of a trace file.
    /// </summary>
    public interface ITraceInfo
    {
        /// <summary> Indicates whether the trace file is valid. </summary>
        bool Valid { get; }

        /// <summary> The version of the trace file. </summary>
        double Version { get; }

        /// <summary> The version of the trace file as text. </summary>
        string VersionString { get; }

        /// <summary> The lowest supported version. </summary>
        double LowestAllowedVersion { get; }

        /// <summary> The highest supported version. </summary>
        double HighestAllowedVersion { get; }

        /// <summary> The start time of the trace. </summary>
        double StartTime { get; }

        /// <summary> The path of the trace file. </summary>
        string Path { get; }

        /// <summary> The position where the trace data starts. </summary>
        long StartPosition { get; }

        /// <summary> The position where the trace data ends. </summary>
        long EndPosition { get; }

        /// <summary> The formats this trace can be converted into. </summary>
        TraceFormat[] AllowedConvertions { get; }

        /// <summary> The supported versions. </summary>
        double[] SupportedVersions { get; }
    }
}
