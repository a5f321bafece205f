using System;

namespace Peak.Converter
{
    /// <summary>
    /// Custom EventArgs derived class with the purpose to preserve some information on the error
    /// </summary>
    public class ConversionErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Stores teh detail information about this error
        /// </summary>
        private string m_ErrorText;
        /// <summary>
        /// Constructs a new instance of the <see cref="ConversionErrorEventArgs"/> class.
        /// </summary>
        /// <param name="errorText"></param>
        public ConversionErrorEventArgs(string errorText) { this.m_ErrorText = errorText; }
        /// <summary>
        /// Gets the detail information about this error
        /// </summary>
        public string Information { get { return this.m_ErrorText; } }
    }

    /// <summary>
    /// Custom EventArgs derived class with the purpose to preserve some information on the progression made
    /// </summary>
    public class ConversionProgressionEventArgs : EventArgs
    {
        private int value = 0;

        public ConversionProgressionEventArgs(int value) { this.value = value; }

        public int Value { get { return this.value; } }
    }
}
