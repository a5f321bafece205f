/*
 * Describes one trace file on disk: its full path, its size in bytes and the trace format its
 * extension implies. Loading, from a constructor or from the Path setter, resolves the file,
 * stores the path and size, and then picks the format. Valid means only that a format was found.
 */
namespace Peak.Trace.Information
{
    using System;
    using System.IO;

    public class TraceFileInfo : BaseTraceInfo
    {
        string m_Path;
        long m_Size;


        public TraceFileInfo()
            : this(string.Empty)
        {
        }

        public TraceFileInfo(string tracePath)
        {
            LoadFile(tracePath);
        }

        
        /// <summary>
        /// A missing file or an empty path leaves size 0, an empty path and format None, so Valid
        /// turns false instead of throwing.
        /// </summary>
        bool LoadFile(string tracePath)
        {
            FileInfo fileInfo;

            fileInfo = File.Exists(tracePath) ? new FileInfo(tracePath) : null;

            m_Size = fileInfo != null ? fileInfo.Length : 0;
            m_Path = fileInfo != null ? fileInfo.FullName : string.Empty;

            FindFormat(fileInfo);
            
            return Valid;
        }

        void FindFormat(FileInfo fileInfo)
        {
            if (fileInfo != null)
            {
                // Compares each format's extension with the file's extension, ignoring case; the
                // first match in enum order wins.
                foreach (TraceFormat format in Enum.GetValues(typeof(TraceFormat)))
                {
                    if (string.Compare(GetExtensionFrom(format), fileInfo.Extension, true) == 0)
                    {
                        this.Format = format;
                        return;
                    }
                }
            }
            // Reached for a missing file or for an extension that no format claims.
            this.Format = TraceFormat.None;
        }


        public override string ToString()
        {
            return m_Path;
        }
        

        #region Properties
        public bool Valid
        {
            get
            {
                return this.Format != TraceFormat.None;
            }
        }
        
        public string Path
        {
            get
            {
                return m_Path;
            }
            // Setting the path reloads everything, so the size and format always follow the last
            // path set.
            set
            {
                LoadFile(value);
            }
        }
        
        public long Size
        {
            get
            {
                return m_Size;
            }
        }
        #endregion
    }
}
