using Peak.Trace.PelnoNoBinary;
using System;
using Peak.Trace;
using Peak.Trace.VectorAsc;
using Peak.Trace.PelnoNo;
using System.Collections.Generic;
using System.Threading;
using Peak.Trace.Binary;
using Peak.Trace.Csv;

namespace Peak.Converter
{
	public class ConversionManager
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ConversionManager"/> class.
		/// </summary>
		public ConversionManager()
		{

		}

		/// <summary>
		/// Gets the current version of a target format
		/// </summary>
		/// <param name="format">Target format</param>
		/// <returns>The version written when no version is chosen (0 for an unknown format)</returns>
		public static double GetCurrentVersion(TraceFormat format)
		{
			switch (format)
			{
				case TraceFormat.TRC:
					return TrcInfo.CurrentVersion;
				case TraceFormat.BTR:
					return BtrInfo.CurrentVersion;
				case TraceFormat.BTRC:
					return BtrcInfo.CurrentVersion;
				case TraceFormat.ASC:
					return AscInfo.CurrentVersion;
				case TraceFormat.CSV:
					return CsvInfo.CurrentVersion;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Creates the converters of a selected session: one per selected BTR session, else one for the file
		/// </summary>
		/// <param name="data">All information needed to convert the selected session</param>
		/// <returns>The converters, ready to be started</returns>
		public ConversionWorker[] CreateWorkers(ConversionSessionData data)
		{
			List<ConversionWorker> workers = new List<ConversionWorker>();
			double version = data.TargetedVersion == 0 ? GetCurrentVersion(data.DestinationFormat) : data.TargetedVersion;

			if (data.Source.Format == TraceFormat.BTR)
			{
				foreach (BtrSessionEntry entry in new BtrInfo(data.Source).Sessions)
				{
					if (data.AllSessions || Array.IndexOf(data.BtrSessionsIndexes ?? new int[0], entry.Index) >= 0)
					{
						workers.Add(new ConversionWorker(entry, data.DestinationFormat, data.DestinationPath, version,
							data.OverrideExistingFile, data.UseDateTimeInFileName));
					}
				}
			}
			else
			{
				workers.Add(new ConversionWorker(data.Source, data.DestinationFormat, data.DestinationPath, version,
					data.OverrideExistingFile, data.UseDateTimeInFileName));
			}

			// The separator goes to the CSV writer before the conversion activates it
			foreach (ConversionWorker worker in workers)
			{
				CsvWriter csvWriter = worker.CurrentWriter as CsvWriter;
				if (csvWriter != null && !String.IsNullOrEmpty(data.CsvSeparator))
				{
					csvWriter.Separator = data.CsvSeparator;
				}
			}
			return workers.ToArray();
		}

		/// <summary>
		/// Starts a converter and waits until its conversion has ended
		/// </summary>
		/// <param name="worker">Converter to run</param>
		/// <returns>An empty string when the conversion succeeded, else the reason why it did not</returns>
		public string Run(ConversionWorker worker)
		{
			string result = "The conversion was canceled";
			ManualResetEvent ended = new ManualResetEvent(false);
			EventHandler<EventArgs> succeeded = (sender, e) => { result = String.Empty; ended.Set(); };
			EventHandler<ConversionErrorEventArgs> failed = (sender, e) => { result = e.Information; ended.Set(); };
			EventHandler<EventArgs> canceled = (sender, e) => ended.Set();

			worker.ConversionSucceeded += succeeded;
			worker.ConversionFailed += failed;
			worker.ConversionCanceled += canceled;
			try
			{
				if (worker.Start())
				{
					ended.WaitOne();
					// Let the converter's thread close its reader and writers
					while (worker.IsRunning)
					{
						Thread.Sleep(10);
					}
				}
			}
			finally
			{
				worker.ConversionSucceeded -= succeeded;
				worker.ConversionFailed -= failed;
				worker.ConversionCanceled -= canceled;
			}
			return result;
		}
	}
}
