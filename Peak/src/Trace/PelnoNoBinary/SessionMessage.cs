/*
 * One message of a session as a sector holds it: the 20-byte MsgEntry and its time offset from
 * the session start in milliseconds, taken from the entry's microsecond timestamp.
 */
using Peak.Trace.PelnoNoBinary.Base;

namespace Peak.Trace.PelnoNoBinary
{
    public class SessionMessage
    {
        #region Attributes

        private MsgEntry m_Message;

        #endregion Attributes

        #region Initialization / Finalization

        /// <summary>
        /// Parameter constructor
        /// </summary>
        /// <param name="message">Record read from a data sector</param>
        public SessionMessage(MsgEntry message)
        {
            m_Message = message;
        }

        #endregion Initialization / Finalization

        #region Properties

        public MsgEntry Message
        {
            get { return m_Message; }
        }

        /// <summary>
        /// Milliseconds since the session start; MsgEntry.Timestamp counts microseconds, so 1500
        /// gives 1.5.
        /// </summary>
        public double TimeOffset
        {
            get { return m_Message.Timestamp / 1000.0; }
        }

        #endregion Properties
    }
}
