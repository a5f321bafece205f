using System;
using System.Drawing;
using System.Windows.Forms;


namespace Peak.Converter
{
    /// <summary>
    /// Languages available for the user interface
    /// </summary>
    public enum WizardLanguage
    {
        English,
        Spanish,
        German
    }

    /// <summary>
    /// Method used to initialize, validate or refresh a UIStep (validate if a UIStep is already accomplished)
    /// </summary>
    /// <returns>True if the step is accomplished</returns>
    public delegate bool CheckStepMethodhandler();

    /// <summary>
    /// Command-line arguments (short form)
    /// </summary>
    public enum ArgumentCmdShort
    {
        NN,
        CS,
        DT,
        OE,
        WS,
        SS,
        TD,
        TF,
        TN,
        TV
    }

    /// <summary>
    /// Command-line arguments (long form, same order and values as ArgumentCmdShort)
    /// </summary>
    public enum ArgumentCmd
    {
        None,
        CsvSeparator,
        DateTime,
        OverrideExisting,
        WindowsShutdown,
        SelectedSessions,
        TargetDirectory,
        TargetFormat,
        TargetName,
        TargetVersion
    }

    /// <summary>
    /// Provides a set of predefined colors for Step-Panels activation/deactivation colors
    /// </summary>
    static class StepColor
    {
        /// <summary>
        /// Static Constructor
        /// </summary>
        static StepColor()
        {
            // No color value
            None = Color.Transparent;
            // Dark-Red
            Inactive = Color.FromArgb(162, 0, 0);
            // White
            Active = Color.White;
            // Gray
            Inaccessible = Color.Gray;
            // Silver
            Accessible = Color.Silver;
        }
        /// <summary>
        /// Gets the Empty-Value-Color
        /// </summary>
        public static Color None
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the Inactive-Color
        /// </summary>
        public static Color Inactive
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets the Active-Color
        /// </summary>
        public static Color Active
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets the Inaccessible-Color
        /// </summary>
        public static Color Inaccessible
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets the Accessible-Color
        /// </summary>
        public static Color Accessible
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// Representation of a conversion Step UI
    /// </summary>
    class UIStep
    {
        #region Private Fields
        private int m_Index;
        private bool m_Done;
        private Panel m_PanelStatus;
        private Panel m_PanelData;
        private Color m_ActiveColor;
        private Color m_InactiveColor;
        #endregion
        #region Constructor/Destructor
        /// <summary>
        /// Constructor of a Step
        /// </summary>
        /// <param name="step">Step Number</param>
        /// <param name="statusPanel">Panel that graphically represents the UIStep</param>
        /// <param name="dataPanel">(optional) Panel that is owner of the controls of the step</param>
        /// <param name="initializer">(optional) Method to be executed after the activation of the UIStep</param>
        /// <param name="validator">(optional) Method to validate if a UIStep is already accomplished</param>
        /// <param name="refresher">(optional) Method to refresh the controls of a UIStep</param>
        /// <param name="InactiveColor">(optional) Color of the checkpoint while inactive</param>
        /// <param name="activeColor">(optional) Color of the checkpoint while active</param>
        public UIStep(int step, Panel statusPanel, Panel dataPanel, CheckStepMethodhandler initializer = null, CheckStepMethodhandler validator = null, CheckStepMethodhandler refresher = null, Color? InactiveColor = null, Color? activeColor = null)
        {
            // Store the step number
            m_Index = step;

            // Store the step Panel and the Data Panel
            m_PanelStatus = statusPanel;
            m_PanelData = dataPanel;

            m_InactiveColor = InactiveColor ?? StepColor.Inactive;
            m_ActiveColor = activeColor ?? StepColor.Active;

            // Store the generic event methods
            InitializationMethod = initializer;
            ValidationMethod = validator;
            RefreshMethod = refresher;

            // No steps at creation time
            PriorStep = null;
            NextStep = null;

            // Initialize the UI graphical representation
            Initialize();
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Initializes the UI contents
        /// </summary>
        private void Initialize()
        {
            // Completed is false, coz the step is incomplete
            if (m_PanelStatus != null)
                m_PanelStatus.BackColor = m_InactiveColor;

            if (m_PanelData != null)
            {
                m_PanelData.Dock = DockStyle.Fill;
                m_PanelData.Visible = false;
            }
            m_Done = false;
        }

        /// <summary>
        /// Changes the active state of a UIStep
        /// </summary>
        /// <param name="value">True to activate the UIStep, false to disable it</param>
        private void SetActivation(bool value)
        {
            // Check the Status Panel
            if (m_PanelStatus != null)
            {
                // Set the correct color for Active-->BackColor
                m_PanelStatus.BackColor = value ? m_ActiveColor : m_InactiveColor;
                // Set the correct SunkenBorder if active
                m_PanelStatus.BorderStyle = value ? BorderStyle.None : BorderStyle.FixedSingle;
            }
            // Check the data panel
            if (m_PanelData != null)
                m_PanelData.Visible = value;
            // If needed, transfer the focus to the data panel
            if ((m_PanelData != null) && value)
                m_PanelData.Focus();
        }
        #endregion

        #region Getter / Setter
        /// <summary>
        /// Gets the index of the UIStep
        /// </summary>
        public int Index 
        {
            get { return m_Index; }
        }

        /// <summary>
        /// Gets or sets the UI Representation of a UIStep
        /// </summary>
        public bool Active 
        {
            get { return m_PanelStatus.BackColor == m_ActiveColor; }
            set { SetActivation(value); } 
        }

        /// <summary>
        /// Gets or sets the Active-Color of the UI Representation of a UIStep
        /// </summary>
        public Color ActiveColor
        {
            get { return m_ActiveColor; }
            set { m_ActiveColor = value; }
        }

        /// <summary>
        /// Gets or sets the Inactive-Color of the UI Representation of a UIStep
        /// </summary>
        public Color InactiveColor
        {
            get { return m_InactiveColor; }
            set { m_InactiveColor = value; }
        }

        /// <summary>
        /// Gets or sets if the UIStep is installed and completed
        /// </summary>
        public bool Completed 
        {
            get { return m_Done; }
            set { m_Done = value; }
        }

        /// <summary>
        /// Gets or sets  the next UIStep
        /// </summary>
        public UIStep NextStep 
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the prior UIStep of a UIStep
        /// </summary>
        public UIStep PriorStep 
        {
            get; set;
        }

        /// <summary>
        /// Reset the activation and completition states of a UIStep and remove the reference chain
        /// </summary>
        public void Reset()
        { 
            NextStep = null;
            PriorStep = null;

            Completed = false;
            SetActivation(false);         
        }

        /// <summary>
        /// Gets if the UIStep has a valid previous step 
        /// </summary>
        public bool CanGoBack 
        {
            get { return (PriorStep != null); }
        }

        /// <summary>
        /// Gets if the UIStep has a valid further step (and this step is completed)
        /// </summary>
        public bool CanGoForward 
        {
            get { return (Completed && (NextStep != null)); }
        }

        /// <summary>
        /// Gets or sets the initializer Method of a UIStep
        /// </summary>
        public CheckStepMethodhandler InitializationMethod 
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the validation Method of a UIStep
        /// </summary>
        public CheckStepMethodhandler ValidationMethod 
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the refresh Method of a UIStep
        /// </summary>
        public CheckStepMethodhandler RefreshMethod 
        {
            get; set;
        }
        #endregion
    }
}
