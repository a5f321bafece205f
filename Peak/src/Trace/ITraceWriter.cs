using Peak.Trace.Information;

namespace Peak.Trace
{
	/// <summary>
	/// Represents a writer in charge of writing a trace file
	/// </summary>
	public interface ITraceWriter
	{
		/// <summary>
		/// Creates a new writer of the same kind
		/// </summary>
		object CreateNew();
		/// <summary>
		/// Writes the header of the trace file
		/// </summary>
		void WriteHeader(ITraceInfo info);
		/// <summary>
		/// Writes the header of the trace file using the given start time
		/// </summary>
		void WriteHeader(ITraceInfo info, double startTime);
		/// <summary>
		/// Writes a comment line
		/// </summary>
		void WriteComment(string msg);
		/// <summary>
		/// Writes a message
		/// </summary>
		void WriteMessage(object msg);
		/// <summary>
		/// Flushes all pending data
		/// </summary>
		void Flush();
		bool Active { get; set; }
		string TargetPath { get; set; }
		string TargetExtension { get; }
		double TargetVersion { get; set; }
		TraceFormat TargetFormat { get; }
		bool OverrideExistingFile { get; set; }
		int OwnerBus { get; set; }
		string SourcePath { get; set; }
	}
}
