using System;
using System.Runtime.InteropServices;

namespace Peak.Trace.PelnoNoBinary.Base
{
    public struct DataSector
    {
        public const int MESSAGES_BLOCK_COUNT = 25;

        [MarshalAs(UnmanagedType.U4)]
        private UInt32 m_DateOfRun;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MESSAGES_BLOCK_COUNT)]
        private MsgEntry[] m_Msgs;

        [MarshalAs(UnmanagedType.U4)]
        private UInt32 m_TimeOfRun;

        [MarshalAs(UnmanagedType.U4)]
        private UInt32 m_XorDataTime;

        static DataSector() { Size = Marshal.SizeOf(typeof(DataSector)); }

        public void InitializeForWrite()
        {
            m_Msgs = new MsgEntry[MESSAGES_BLOCK_COUNT];
            for (int i = 0; i < MESSAGES_BLOCK_COUNT; i++)
                m_Msgs[i].ID = uint.MaxValue;
            m_DateOfRun = 0;
            m_TimeOfRun = 0;
            m_XorDataTime = 0;
        }
        public bool IsValid(Int32 sessionTimeOfRun)
        {
            return
                (m_DateOfRun != 0) &&
                (m_TimeOfRun == sessionTimeOfRun) &&
                ((m_DateOfRun ^ m_TimeOfRun) == m_XorDataTime);
        }

        /// <summary>
        /// Método estático que crea una estructura DataSector a partir
        /// de la lista de bytes pasada como parámetro. Lanza una excepción
        /// si rawMessage.Length es menor que el tamaño de la estructura
        /// </summary>
        /// <param name="rawMessage">Array de bytes a partir del cual se creará la estructura</param>
        /// <returns>Nueva estructura DataSector</returns>
        public static DataSector Parse(byte[] rawMessage)
        {
            // Cacheamos el tamaño de este objeto
            //
            int cbSize = Size;
            DataSector result = new DataSector();

            // Reservamos la memoria necesaria para el array de bytes
            // y guardamos esta memoria en un IntPtr
            //
            IntPtr ptrRawMessage = Marshal.AllocHGlobal(cbSize);
            try
            {
                // Copiamos nuestro array de bytes en la zona de memoria 
                // apuntada por ptrRawMessage
                //
                Marshal.Copy(rawMessage, 0, ptrRawMessage, cbSize);
                // Convertimos el contenido de esa memoria a un tipo DataSector
                //
                result = (DataSector)Marshal.PtrToStructure(ptrRawMessage, result.GetType());
            }
            finally
            {
                // Liberamos de la memoria el IntPtr creado
                //
                Marshal.FreeHGlobal(ptrRawMessage);
            }

            return result;
        }

        /// <summary>
        /// Intenta crear una estructura a partir de la lista de bytes pasada
        /// como parámetro. Devuelve true si la lista de bytes puede asignarse
        /// a una estructura de este tipo. Si la lista de bytes es menor que
        /// el tamaño de la estructura, devuelve false
        /// </summary>
        /// <param name="rawMessage">Array de bytes a partir del cual se creará la estructura</param>
        /// <param name="result">Nueva estructura a partir de la lista de bytes</param>
        /// <returns>True/false en función de la comprobación del tamaño de estructura</returns>
        public static bool TryParse(byte[] rawMessage, out DataSector? result)
        {
            try
            {
                result = Parse(rawMessage);
                return true;
            }
            catch
            {
                result = null;
                return false;
            }
        }

        public static Int32 Size { get; private set; }

        public MsgEntry this[Int32 index]
        {
            get { return m_Msgs[index]; }
            set { m_Msgs[index] = value; }
        }

        public SessionDateTime DateTimeOfRun
        {
            get { return GetDateTime(); }
            set { SetDateTime(value); }
        }

        public byte RoundCount
        {
            get { return Convert.ToByte((m_DateOfRun & 0xFF000000) >> 24); }
        }

        /// <summary>
        /// Devuelve DataSector en formato array de bytes
        /// </summary>
        public byte[] Bytes { get { return GetBytes(); } }

        /// <summary>
        /// Convierte esta estructura a un array de bytes
        /// </summary>
        /// <returns>DataSector en forma de array de bytes</returns>
        private byte[] GetBytes()
        {
            // Cacheamos el tamaño de este objeto
            int cbSize = Size;
            byte[] bytes = new byte[cbSize];

            // Reservamos la memoria necesaria para el array de bytes
            // y guardamos esta memoria en un IntPtr
            //
            IntPtr ptrResult = Marshal.AllocHGlobal(cbSize);
            // Copiamos nuestra estructura en la zona de memoria 
            // apuntada por ptrResult
            //
            Marshal.StructureToPtr(this, ptrResult, true);
            // Convertimos el contenido de la memoria apuntada por ptrResult
            // a un array de bytes
            //
            Marshal.Copy(ptrResult, bytes, 0, cbSize);
            // Liberamos de la memoria el IntPtr creado
            //
            Marshal.FreeHGlobal(ptrResult);

            return bytes;
        }

        private SessionDateTime GetDateTime()
        {
            byte Day, Month, Year;
            byte Hour, Minute, Second, Hundreds;

            Day = Convert.ToByte(m_DateOfRun & 0x000000FF);
            Month = Convert.ToByte((m_DateOfRun & 0x0000FF00) >> 8);
            Year = Convert.ToByte((m_DateOfRun & 0x00FF0000) >> 16);

            Hundreds = Convert.ToByte(m_TimeOfRun & 0x000000FF);
            Second = Convert.ToByte((m_TimeOfRun & 0x0000FF00) >> 8);
            Minute = Convert.ToByte((m_TimeOfRun & 0x00FF0000) >> 16);
            Hour = Convert.ToByte((m_TimeOfRun & 0xFF000000) >> 24);

            return new SessionDateTime(Year, Month, Day, Hour, Minute, Second, Hundreds);
        }
        private void SetDateTime(SessionDateTime dataTime)
        {
            m_DateOfRun = (uint)dataTime.DateOfRun;
            m_TimeOfRun = (uint)dataTime.TimeOfRun;
            m_XorDataTime = m_DateOfRun ^ m_TimeOfRun;
        }
    }
}
