/*
 * Converts a supported trace source into ASC text on a background thread. Start picks a conversion
 * routine by the exact runtime type of the source. That routine calls
 * BaseConverter.InitializeConvertion, which calls WriteHeader, then copies messages into the
 * current writer while publishing progress, and ends with FinalizeConvertion. Only target versions
 * that format as 7.0 get a header; any other version fails during initialization.
 */
using System;
using Peak.Trace.PelnoNoBinary;
using Peak.Trace.VectorAsc;
using Peak.Trace.Csv;
using Peak.Trace.PelnoNo;
using System.Threading;
using System.IO;
using Peak.Trace.PLin;

namespace Peak.Converter
{
	public class AscConverter : BaseConverter
	{
		/// <summary>
		/// The base receives an ASC writer with an empty path. The three setters then apply the
		/// override flag and version to each held writer and store the path, replacing the path the
		/// base constructor copied from the writer. Later changes through these properties take
		/// effect only while no conversion thread is alive.
		/// </summary>
		public AscConverter(string targetPath = "", double targetVersion = 7.0, bool overrideExisting = false)
			:base(new AscWriter("", false, 7.0))
		{
			this.OverrideExisting = overrideExisting;
			this.TargetedVersion = targetVersion;
			this.DestinationPath = targetPath;
		}

		protected override bool WriteHeader()
		{
			try
			{
				// InitializeConvertion forces '.' as the decimal separator on this thread before
				// calling here, so 7.0 formats as "7.0" even under a comma culture. Rounding to
				// one decimal means 7.04 also matches.
				switch (this.TargetedVersion.ToString("F01"))
				{
					case "7.0":
						this.WriteHeader70();
						return true;
					default:
						// This raises ConversionFailed, and the false result makes
						// InitializeConvertion raise a second one and abandon the run.
						this.OnConversionFailed(new ConversionErrorEventArgs("TargetVersion is not supported"));
						break;
				}
			}
			catch (Exception ex)
			{
				this.OnConversionFailed(new ConversionErrorEventArgs(ex.Message));
			}

			return false;
		}

		/// <summary>
		/// Runs on the thread created by Start. The session's date value becomes StartTime, which
		/// the header code reads as a day count. Messages arrive in sectors, and progress is
		/// updated after each message.
		/// </summary>
		private void ConvertFromBtr()
		{
			try
			{
				SessionMessage[] msgs;
				var entry = (BtrSessionEntry)this.m_Reader;

				if (!this.InitializeConvertion((double)entry.Description.DateAndTime, entry.SourcePath, true))
					return;
				var reader = new BtrSessionReader(entry, true);

				// The sector is read before the abort flag is tested, so after Cancel sets the
				// flag one more read can still happen; Cancel joins this thread and waits for it.
				while (reader.ReadNextSector(out msgs) && !this.m_Aborted)
				{
					foreach (var msg in msgs)
					{
						this.m_CurrentWriter.WriteMessage(msg);
						this.m_Progress = (float)reader.PercentDone;
					}
					Thread.Sleep(0);
				}

				// Stops the elapsed counter and closes the writers; unless aborted, it also sets
				// progress to 100 and raises ConversionSucceeded.
				this.FinalizeConvertion();
			}
			catch (Exception ex)
			{
				// The counter is stopped under the same lock that EllapsedTime reads it with.
				lock (this.m_Locker)
				{
					this.m_ElapsedCounter.Stop();
				}
				this.OnConversionFailed(new ConversionErrorEventArgs(ex.Message));
			}

			// Closes the writers after a failure. After a success, FinalizeConvertion has already
			// emptied the list, so this changes nothing.
			this.FinalizeWriters();
		}

		private void ConvertFromPelnono()
		{
			TrcReader reader;
			PelnonoMessage msg = null;

			try
			{
				reader = (TrcReader)this.m_Reader;
				if (!this.InitializeConvertion(reader.Trace.StartTime, reader.Trace.Path, true))
					return;

				reader.Active = true;
				while (reader.ReadNextMessage(out msg) && !this.m_Aborted)
				{
					// Messages whose Valid flag is false are not written, but they still advance
					// the progress value.
					if (msg.Valid)
						this.m_CurrentWriter.WriteMessage(msg);
					this.m_Progress = (float)reader.PercentDone;
					Thread.Sleep(0);
				}

				this.FinalizeConvertion();
			}
			catch (Exception ex)
			{
				lock (this.m_Locker)
				{
					this.m_ElapsedCounter.Stop();
				}
				this.OnConversionFailed(new ConversionErrorEventArgs(ex.Message));
			}

			this.FinalizeWriters();
		}

		/// <summary>
		/// Same flow as ConvertFromPelnono, applied to a PLinReader.
		/// </summary>
		private void ConvertFromLin()
		{
			PLinReader reader;
			PLinMessage msg = null;

			try
			{
				reader = (PLinReader)this.m_Reader;
				if (!this.InitializeConvertion(reader.Trace.StartTime, reader.Trace.Path, true))
					return;

				reader.Active = true;
				while (reader.ReadNextMessage(out msg) && !this.m_Aborted)
				{
					if (msg.Valid)
						this.m_CurrentWriter.WriteMessage(msg);
					this.m_Progress = (float)reader.PercentDone;
					Thread.Sleep(0);
				}

				this.FinalizeConvertion();
			}
			catch (Exception ex)
			{
				lock (this.m_Locker)
				{
					this.m_ElapsedCounter.Stop();
				}
				this.OnConversionFailed(new ConversionErrorEventArgs(ex.Message));
			}

			this.FinalizeWriters();
		}

		/// <summary>
		/// Returns true as soon as the thread starts, not when conversion ends. The outcome arrives
		/// through events, and failures inside a routine are raised on the conversion thread.
		/// </summary>
		public override bool Start(object toConvert = null)
		{
			if (this.IsRunning)
			{
				this.OnConversionFailed(new ConversionErrorEventArgs("The convertion process was already started"));
				return false;
			}
			// A null argument keeps whatever source was set earlier through SourceReader.
			if (toConvert != null)
				this.m_Reader = toConvert;
			if (this.m_Reader == null)
			{
				this.OnConversionFailed(new ConversionErrorEventArgs("No object was specified for the convertion - NULL Exception"));
				return false;
			}

			// These are reset before the new thread exists, so an abort flag left by an earlier
			// Cancel cannot end the new run at once.
			this.m_ElapsedCounter.Reset();
			this.m_Aborted = false;
			this.m_Progress = 0.0f;

			// Start the appropriated convert thread, depending on the given object
			//
			if (this.m_Reader.GetType() == typeof(BtrSessionEntry))
				this.m_ConvertThread = new Thread(this.ConvertFromBtr);
			else if (this.m_Reader.GetType() == typeof(TrcReader))
				this.m_ConvertThread = new Thread(this.ConvertFromPelnono);
			else if (this.m_Reader.GetType() == typeof(PLinReader))
				this.m_ConvertThread = new Thread(this.ConvertFromLin);
			else
			{
				// Subclasses of the supported readers also land here, because the checks compare
				// exact runtime types.
				this.OnConversionFailed(new ConversionErrorEventArgs("The specified converting object is invalid or not supported"));
				return false;
			}
			// A background thread does not keep the process alive if the application exits
			// mid-conversion.
			this.m_ConvertThread.IsBackground = true;
			this.m_ConvertThread.Start();
			return true;
		}

		private void WriteHeader70()
		{
			// StartTime counts days, with fraction, from this epoch; for example, 1.5 gives noon
			// on the following day.
			var time = new DateTime(1899, 12, 30);
			time = time.AddDays(this.StartTime);			
			
			// The month name and the long time pattern follow the thread's current culture, since
			// SetDecimalPoint changed only the decimal separator; under en-US the time part is
			// h:mm:ss tt.
			this.m_CurrentWriter.WriteComment("date " + string.Format("{0:MMM d " + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern + " yyyy}", time));
			this.m_CurrentWriter.WriteComment("base hex  timestamps absolute");
			this.m_CurrentWriter.WriteComment("no internal events logged");
		}
	}
}
