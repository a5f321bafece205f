/*
 * BaseTraceInfo gives every trace info class the name, description, supported versions and
 * conversion targets of one TraceFormat, copied from that format's static info class, with empty
 * strings and empty arrays for None or any unhandled value. Construction configures the format and
 * then changes the decimal separator of the current thread's culture to ".". The static helpers
 * look up an extension or description for any format without an instance. ParseStartTime splits a
 * start time given in days into a DateTime and its millisecond and microsecond parts.
 */
namespace Peak.Trace.Information
{
    using System;
    using System.Globalization;
    using System.Threading;

    using Peak.Trace.Binary;
    using Peak.Trace.PelnoNo;
    using Peak.Trace.PelnoNoBinary;
    using Peak.Trace.VectorAsc;
    using Peak.Trace.PLin;
    using Peak.Trace.Csv;

    public abstract class BaseTraceInfo
    {
        string m_FormatName;
        string m_FormatDescription;

        TraceFormat m_Format;
        TraceFormat[] m_TargetFormats;
        double[] m_Versions;
        
        public BaseTraceInfo()
            : this(TraceFormat.None)
        {
        }

        /// <summary>
        /// The separator change affects all later number formatting and parsing on the calling
        /// thread, not just this object; its result is discarded, so a failure leaves the culture
        /// unchanged and construction still succeeds.
        /// </summary>
        public BaseTraceInfo(TraceFormat format)
        {
            ConfigureFormat(format);

            SetDecimalSeparator(".");
        }

        /// <summary>
        /// Returns an empty string for None or any value outside the six handled formats.
        /// </summary>
        protected static string GetExtensionFrom(TraceFormat format)
        {
            switch (format)
            {
                case TraceFormat.BTRC:
                    return BtrcInfo.Extension;
                case TraceFormat.TRC:
                    return TrcInfo.Extension;
                case TraceFormat.BTR:
                    return BtrInfo.Extension;
                case TraceFormat.ASC:
                    return AscInfo.Extension;
                case TraceFormat.LTRC:
                    return PLinInfo.Extension;
                case TraceFormat.CSV:
                    return CsvInfo.Extension;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The default branch also stores None, so any unhandled format value reads back as None
        /// from Format rather than as the value passed in.
        /// </summary>
        void ConfigureFormat(TraceFormat value)
        {
            m_Format = value;

            switch (m_Format)
            {
                case TraceFormat.BTRC:
                    m_FormatName = BtrcInfo.FormatName;
                    m_FormatDescription = BtrcInfo.FormatDescription;
                    m_Versions = BtrcInfo.GetSupportedVersions();
                    m_TargetFormats = BtrcInfo.GetAllowedConvertions();
                    break;

                case TraceFormat.TRC:
                    m_FormatName = TrcInfo.FormatName;
                    m_FormatDescription = TrcInfo.FormatDescription;
                    m_Versions = TrcInfo.GetSupportedVersions();
                    m_TargetFormats = TrcInfo.GetAllowedConvertions();
                    break;

                case TraceFormat.BTR:
                    m_FormatName = BtrInfo.FormatName;
                    m_FormatDescription = BtrInfo.FormatDescription;
                    m_Versions = BtrInfo.GetSupportedVersions();
                    m_TargetFormats = BtrInfo.GetAllowedConvertions();
                    break;

                case TraceFormat.ASC:
                    m_FormatName = AscInfo.FormatName;
                    m_FormatDescription = AscInfo.FormatDescription;
                    m_Versions = AscInfo.GetSupportedVersions();
                    m_TargetFormats = AscInfo.GetAllowedConvertions();
                    break;

                case TraceFormat.LTRC:
                    m_FormatName = PLinInfo.FormatName;
                    m_FormatDescription = PLinInfo.FormatDescription;
                    m_Versions = PLinInfo.GetSupportedVersions();
                    m_TargetFormats = PLinInfo.GetAllowedConvertions();
                    break;

                case TraceFormat.CSV:
                    m_FormatName = CsvInfo.FormatName;
                    m_FormatDescription = CsvInfo.FormatDescription;
                    m_Versions = CsvInfo.GetSupportedVersions();
                    m_TargetFormats = CsvInfo.GetAllowedConvertions();
                    break;

                default:
                    m_FormatName = string.Empty;
                    m_FormatDescription = string.Empty;
                    m_Format = TraceFormat.None;
                    m_Versions = new double[] { };
                    m_TargetFormats = new TraceFormat[] { };
                    break;
            }
        }


        /// <summary>
        /// A new culture is built from the current one's name because the thread's current culture
        /// may be read-only; any exception in building or assigning it returns false.
        /// </summary>
        protected bool SetDecimalSeparator(string separator)
        {
            try
            {
                CultureInfo culture;

                culture = new CultureInfo(Thread.CurrentThread.CurrentCulture.Name);
                culture.NumberFormat.NumberDecimalSeparator = separator;

                Thread.CurrentThread.CurrentCulture = culture;

                return true;
            }
            catch
            {
                return false;
            }
        }

        public static string GetTraceFormatDescription(TraceFormat value)
        {
            switch (value)
            {
                case TraceFormat.BTRC:
                    return BtrcInfo.FormatDescription;
                case TraceFormat.TRC:
                    return TrcInfo.FormatDescription;
                case TraceFormat.BTR:
                    return BtrInfo.FormatDescription;
                case TraceFormat.ASC:
                    return AscInfo.FormatDescription;
                case TraceFormat.LTRC:
                    return PLinInfo.FormatDescription;
                case TraceFormat.CSV:
                    return CsvInfo.FormatDescription;
                default:
                    return string.Empty;
            }
        }

        
        /// <summary>
        /// FromOADate rounds to whole milliseconds, so the start is moved back to the truncated
        /// millisecond and the rest is returned as microseconds within that millisecond, 0 to 999.
        /// 8.64e+10 is the number of microseconds in a day. Example: a time at 123.7 ms gives a
        /// DateTime at 124 ms and a remainder of about 700; diff is 124 - 0.7 = 123.3, which rounds
        /// to 123, so one millisecond is subtracted, leaving milliseconds 123 and microseconds 700.
        /// At 123.3 ms the DateTime is already at 123 ms, diff 122.7 rounds to 123, and nothing
        /// changes.
        /// </summary>
        public static DateTime ParseStartTime(double startTime, out int milliseconds, out int microseconds)
        {
            DateTime start;
            double totalMicroseconds;

            start = DateTime.FromOADate(startTime);
            totalMicroseconds = 8.64e+10 * startTime;
            totalMicroseconds %= 1000d;

            var diff = start.Millisecond - totalMicroseconds / 1000d;
            start = start.AddMilliseconds(Math.Round(diff) - start.Millisecond);

            milliseconds = start.Millisecond;
            microseconds = (int)Math.Round(totalMicroseconds);

            return start;
        }


        #region Properties
        public virtual string FormatName
        {
            get
            {
                return m_FormatName;
            }
            protected set
            {
                m_FormatName = value;
            }
        }
        
        public virtual string FormatDescription
        {
            get
            {
                return m_FormatDescription;
            }
            protected set
            {
                m_FormatDescription = value;
            }
        }

        /// <summary>
        /// Setting Format reruns ConfigureFormat, so the name, description, versions and
        /// conversions are all replaced together; a derived class that sets them through their own
        /// setters must do so after setting Format.
        /// </summary>
        public virtual TraceFormat Format
        {
            get
            {
                return m_Format;
            }
            protected set
            {
                ConfigureFormat(value);
            }
        }

        /// <summary>
        /// These setters replace only their own field and keep a reference to the array given.
        /// </summary>
        public virtual TraceFormat[] SupportedConversions
        {
            get
            {
                return m_TargetFormats;
            }
            protected set
            {
                m_TargetFormats = value;
            }
        }

        public virtual double[] SupportedVersions
        {
            get
            {
                return m_Versions;
            }
            protected set
            {
                m_Versions = value;
            }
        }
        #endregion
    }
}
