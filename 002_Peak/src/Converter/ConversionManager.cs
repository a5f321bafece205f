using Peak.Trace.PelnoNoBinary;
using System;
using Peak.Trace;
using Peak.Trace.VectorAsc;
using Peak.Trace.PelnoNo;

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
	}
}
