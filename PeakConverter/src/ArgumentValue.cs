using System;
using System.IO;

namespace Peak.Converter
{
	/// <summary>
	/// Command-line argument value
	/// </summary>
	public class ArgumentValue
	{
        private ArgumentCmdShort m_Type;
        private string m_Name;
        private string m_Value;

        /// <summary>
        /// Simple constructor (default CTR is not allowed)
        /// </summary>
        /// <param name="argument">argument to parse and store</param>
        public ArgumentValue(string argument = "")
        {
            Parse(argument);
        }

        /// <summary>
        /// Parses an argument entry for a valid user argument
        /// </summary>
        /// <param name="argument">Argument description string (like "/File=C:/filename.btr</param>
        /// <returns>True if the argument was parsed and recognized, or False if not</returns>
        public bool Parse(string argument)
        { 
            // default is Non-Recognized
            m_Type = ArgumentCmdShort.NN;
            // arguments are assumed as valid if they:
            // - Start with a '/'
            // - Have a minimal length ('/xx' / >= 3)
            if (argument.Length < 3 || argument[0] != '/')
                return false;

            // Remove the '/'
            argument = argument.Remove(0, 1);

            // Split the argument information in Tokens
            //
            string[] tokens = argument.Split(new char[] { '=' }, 2);

            // Get the values of the argument
            m_Name = tokens[0];
            m_Value = (tokens.Length == 1) ? "True" : tokens[1];

            // Check the argument in the available arguments
            m_Type = GetArgument(m_Name);

            return (m_Type != ArgumentCmdShort.NN);
        }

        /// <summary>
        /// Gets the short form of an UIArgument entry by its long or short form
        /// </summary>
        /// <param name="arg">Long or short form of the searched argument</param>
        /// <returns>The short form value ArgumentCmdShort that corresponds with the passed argument</returns>
        private ArgumentCmdShort GetArgument(string arg)
        {
            ArgumentCmd longForm;
            ArgumentCmdShort shortForm;

            // Check the 2 chars representation
            if ((arg.Length == 2) && Enum.TryParse(arg, true, out shortForm) && Enum.IsDefined(typeof(ArgumentCmdShort), shortForm))
                return shortForm;

            // Check the Multi-Chars representation
            if ((arg.Length > 2) && Enum.TryParse(arg, true, out longForm) && Enum.IsDefined(typeof(ArgumentCmd), longForm))
                return (ArgumentCmdShort)longForm;

            return ArgumentCmdShort.NN;
        }

        /// <summary>
        /// Check if the argument value is correct for the argument type
        /// </summary>
        /// <returns>True if the Value is valid for the argument type, False if not</returns>
        private bool ValueIsValid()
        {
            try
            {
                switch (m_Type)
                {
                    // Char Value
                    case ArgumentCmdShort.CS:
                        return (m_Value.Length == 1);
                    // Boolean-Based Values
                    case ArgumentCmdShort.DT:
                    case ArgumentCmdShort.OE:
                    case ArgumentCmdShort.WS:
                        bool.Parse(m_Value);
                        return true;
                    // Int Comma-separated List Value
                    case ArgumentCmdShort.SS:
                        foreach (string subvalue in m_Value.Split(','))
                            int.Parse(subvalue);
                        return true;
                    // Trace Directory Value
                    case ArgumentCmdShort.TD:
                        return Directory.Exists(m_Value + (m_Value.EndsWith("\\") ? string.Empty : "\\"));
                    // Trace Format Value
                    case ArgumentCmdShort.TF:
                        CheckOldTraceFormatValues(ref m_Value);
                        Enum.Parse(typeof(Trace.TraceFormat), m_Value);
                        return true;
                    // Trace Name
                    case ArgumentCmdShort.TN:
                        return ((m_Value != string.Empty) && (m_Value.IndexOfAny(Path.GetInvalidFileNameChars()) == -1));
                    // Trace Size
                    case ArgumentCmdShort.TV:
                        double.Parse(m_Value);
                        return true;
                    default:
                        break;
                }
            }
            catch
            { }
            // All other argument types not correctly parsed are considered as invalid
            return false;
        }

        /// <summary>
        /// Performs a "convert"-conversion of the value to the corresponding new value (but in string representation)
        /// Series of conditions are included to preserve the old values functionality
        /// </summary>
        /// <param name="value">Value to Convert (string representation)</param>
        private void CheckOldTraceFormatValues(ref string value)
        {
            // Try to convert the value to a Deprecated Trace Format
            // if success -> we found an old value
            Trace.Deprecated_TraceFormat deprecatedF;
            if (Enum.TryParse(value, out deprecatedF))
                value = ((Trace.TraceFormat)deprecatedF).ToString();
        }

        #region Getter / Setter

        /// <summary>
        /// Gets the Argument-Type (short-form)
        /// </summary>
        public ArgumentCmdShort ShortArgument 
        {
            get { return m_Type; }
        }

        /// <summary>
        /// Gets the Argument-Type  (long-form)
        /// </summary>
        public ArgumentCmd LongArgument 
        {
            get { return (ArgumentCmd)m_Type; }
        }

        /// <summary>
        /// Gets the value of the argument
        /// </summary>
        public string Value
        {
            get { return m_Value; }
        }

        /// <summary>
        /// Gets if the argument is Valid and parsable
        /// </summary>
        public bool IsValid
        {
            get { return (m_Type != ArgumentCmdShort.NN) && ValueIsValid(); }
        }

        #endregion
	}
}
