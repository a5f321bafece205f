using System;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace Peak.Converter
{
    /// <summary>
    /// Representation of a trace session in a ComboBox Item (class is for internal use only)
    /// </summary>
    class SessionComboBoxItem
    {

        #region Session Item private fields
        private Trace.PelnoNoBinary.BtrSessionEntry m_Session;
        private int m_Index;
        #endregion
        #region Constructor/Destructor
        /// <summary>
        /// Constructor of a ComboBox item
        /// </summary>
        /// <param name="session">Session entry to be included</param>
        /// <param name="index">(optional) Zero-based Index of the ComboBox item</param>
        public SessionComboBoxItem(Trace.PelnoNoBinary.BtrSessionEntry session, int index = 0)
        {
            m_Session = session;
            m_Index = index;
        }
        #endregion
        #region Session Item detail-strings
        /// <summary>
        /// Session Information useful for creating the Session ToolTip
        /// </summary>
        public enum SessionInformation
        {
            Kind = 1,
            SectorsCount,
            FirstSector,
            LastSector,
            StartPosition,
            EndPosition
        }
        #endregion

        #region Session Item methods
        /// <summary>
        /// Gets the detail string of the session requested
        /// </summary>
        /// <param name="info">Session requested information</param>
        /// <param name="useTitle">(optional) Informs if the string next to the value needs a requested information title</param>
        /// <returns></returns>
        public string GetDetailString(SessionInformation info, bool useTitle = true)
        {
            switch (info)
            {
                case SessionInformation.Kind:
                    return (useTitle ? "Kind: " : "") + ((m_Session.IsCircular) ? "Circular" : "Linear");
                case SessionInformation.SectorsCount:
                    return (useTitle ? "Sectors: " : "") + m_Session.SectorsCount.ToString();
                case SessionInformation.FirstSector:
                    return (useTitle ? "First Sector: " : "") + m_Session.Description.StartLocation.Sector.ToString();
                case SessionInformation.LastSector:
                    return (useTitle ? "Last Sector: " : "") + m_Session.End.Sector.ToString();
                case SessionInformation.StartPosition:
                    return (useTitle ? "Start Position: " : "") + ((m_Session.IsCircular) ? m_Session.Description.StartLocation.Position.ToString() : m_Session.Start.Position.ToString());
                case SessionInformation.EndPosition:
                    return (useTitle ? "End Position: " : "") + m_Session.End.Position.ToString();
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets the session detail as a well-structured string
        /// </summary>
        /// <returns></returns>
        private string GetSessionDetailString()
        {
            string result = string.Empty;

            foreach (SessionInformation value in Enum.GetValues(typeof(SessionInformation)))
            {
                result += GetDetailString(value);
                result += Environment.NewLine;
            }
            return result;
        }
        #endregion

        #region Getter / Setter
        /// <summary>
        /// Gets the Session contained in a ComboBox Item
        /// </summary>
        public Trace.PelnoNoBinary.BtrSessionEntry Session
        {
            get { return m_Session; }
        }

        /// <summary>
        /// Gets the ComboBox-Item ToolTip with the details of a Session
        /// </summary>
        public string ToolTip
        {
            get { return GetSessionDetailString(); }
        }

        /// <summary>
        /// Gets or sets the index of the ComboBox-Item
        /// </summary>
        public int Index
        {
            get { return m_Index; }
            set { m_Index = value; }
        }
        #endregion

        #region Overriden Methods
        /// <summary>
        /// Converts the contents of a ComboBox Item to its strings representation
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("Session-{0:D3} ({1})", m_Index, ((DateTime)m_Session.Description.DateAndTime).ToString());
        }
        #endregion
    }

    /// <summary>
    /// Representation to look-up the latest available Version from the Documentation Home
    /// </summary>
    static class OnlineVersionLookup
    {
        #region Download Address

        /// <summary>
        /// Gets the URL where the information on the download of the complete Setup Package is stored,
        /// from the VersionInformationAddress setting of the program's configuration when it is given
        /// </summary>
        public static string VersionInformationAddress
        {
            get;
        } = ConfigurationManager.AppSettings["VersionInformationAddress"] ?? "https://updates.example/software/converter/2.0/version.txt";

        /// <summary>
        /// Reads the version Information from an online source
        /// </summary>
        /// <param name="downloadAddress">Address to download the latest installer</param>
        /// <returns>Version of the latest installer on the online source or NULL if the information is not available or an error occurred</returns>
        public static Version GetVersion(out String downloadAddress)
        {
            // Initialize the return value
            downloadAddress = string.Empty;

            try
            {
                using (WebClient webClient = new WebClient())
                using (StreamReader reader = new StreamReader(new MemoryStream(webClient.DownloadData(VersionInformationAddress))))
                {
                    // Read the version information
                    string readLine = reader.ReadLine();
                    // If the first line is not null...
                    if (!string.IsNullOrEmpty(readLine))
                    {
                        // Separate the fields
                        string[] fields = readLine.Split('=');
                        // Read the first field and store in a version
                        if (fields.Length == 2 && fields[0] == "version")
                        {
                            // if Ok, read the documentation link
                            Version version = new Version(fields[1]);
                            // Read the second line of the version Information
                            string[] urlLine = reader.ReadLine().Split('=');
                            // Evaluate the string contents
                            if (urlLine[0].Equals("historyURL") && Uri.TryCreate(urlLine[1], UriKind.Absolute, out Uri link))
                            {
                                // Check if the link is an Http message
                                if (link.Scheme == Uri.UriSchemeHttp || link.Scheme == Uri.UriSchemeHttps)
                                {
                                    // if all checked ok, return the received data
                                    downloadAddress = link.AbsoluteUri;
                                    return version;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // if it arrives here, it is because of a fail...
            return null;
        }
        #endregion
    }

    /// <summary>
    /// Representation for a Control-Extension
    /// </summary>
    static class ControlExt
    {
        /// <summary>
        /// Sets the Double-Buffering value of the DoubleBuffered property of a control
        /// </summary>
        /// <param name="control">Control to be updated</param>
        public static void SetDoubleBuffered(this Control control)
        {
            typeof(Control).InvokeMember("DoubleBuffered", System.Reflection.BindingFlags.SetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, control, new object[] { true });

        }
    }

    /// <summary>
    /// Class representation of a Windows Form Flasher
    /// </summary>
    static class WindowFlasher
    {
        #region Flasher DllImports

        /// <summary>
        /// Flash a windows form in the Titlebar
        /// </summary>
        /// <param name="windowHandle"></param>
        /// <param name="bInvert"></param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        private static extern bool FlashWindow(IntPtr windowHandle, bool bInvert);
        #endregion

        #region Flasher methods

        /// <summary>
        /// Sends an Flash request to an Windows Form
        /// </summary>
        /// <param name="owner">The Windows Form to be flashed</param>
        /// <param name="counts">Number of flashes</param>
        public static bool FlashIt(Form owner, int counts = 1)
        {
            // If one alert is sufficient...
            if (counts == 1)
                return FlashWindow(owner.Handle, true);

            // Prepare the data to stream
            IntPtr window = owner.Handle;
            Thread AlertThread = new Thread(() =>
            {
                for (int i = 0; i < counts; i++)
                {
                    FlashWindow(window, true);
                    Thread.Sleep(1000);
                }
            });
            // Start the thread
            AlertThread.Start();

            return true;
        } 
        #endregion
    }

    /// <summary>
    /// Representation of Power Options of a Windows Machine
    /// </summary>
    static class WindowsPower
    {
        /// <summary>
        /// Try to shutdown the computer where the method is being executed
        /// </summary>
        /// <param name="seconds">(optional) Seconds before the shutdown</param>
        /// <returns></returns>
        public static bool Shutdown(int seconds = 0)
        {
            return Process.Start(new ProcessStartInfo
            {
                FileName = "shutdown.exe",
                Arguments = "-s -f -t " + seconds,
                CreateNoWindow = true
            }) != null;
        }

        /// <summary>
        /// Try to abort a scheduled shutdown on a Windows machine
        /// </summary>
        /// <returns></returns>
        public static bool AbortShutdown()
        {
            return Process.Start(new ProcessStartInfo
            {
                FileName = "shutdown.exe",
                Arguments = "-a",
                CreateNoWindow = true
            }) != null;
        }

        /// <summary>
        /// Try to reboot the computer where the method is being executed
        /// </summary>
        /// <param name="seconds">(optional) Seconds before the shutdown</param>
        /// <returns></returns>
        public static bool Reboot(int seconds = 0)
        {
            return Process.Start(new ProcessStartInfo
            {
                FileName = "shutdown.exe",
                Arguments = "-r -f -t " + seconds,
                CreateNoWindow = true
            }) != null;
        }

        /// <summary>
        /// Try to suspend the operational state of the system (computer enters sleep mode)
        /// </summary>
        /// <returns></returns>
        public static bool Suspend()
        {
            return Application.SetSuspendState(PowerState.Suspend, false, false);
        }
    }
}
