/*
 * The splash window of the windowed start: the program's name and version, shown as a dialog that
 * closes itself when its timer ticks.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace Peak.Converter
{
    // ---------------------------------------------------------------------------------------
    //
    /// <summary>
    /// A window that shows the program's name and version for a moment
    /// </summary>
    /// 
    public partial class SplashForm : Form
    {
        #region Constructors

        // ---------------------------------------------------------------------------------------
        // SplashForm
        //
        /// <summary>
        /// Initializes a new instance of the SplashForm class
        /// </summary>
        /// 
        public SplashForm()
        {
            InitializeComponent();

            this.Text =
            this.laName.Text = Application.ProductName;
            this.laVersion.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
        #endregion

        #region Event Handlers

        // ---------------------------------------------------------------------------------------
        // tmrClose_Tick
        //
        /// <summary>
        /// Closes the splash window once it has been shown for a moment
        /// </summary>
        /// 
        private void tmrClose_Tick(object sender, EventArgs e)
        {
            this.tmrClose.Stop();
            this.Close();
        }
        #endregion
    }
}
