/*
 * Shared settings and fixed values: nested structs hold static fields, so every caller uses one
 * program-wide copy without creating an instance, while the enums and const strings give fixed
 * numbers and text.
 */
namespace ElroVio
{
    public struct Data
    {
        public struct modelNo
        {
            
            /// <summary>
            /// These are const, so their text is copied at compile time into each assembly that
            /// uses them, and changing a value means rebuilding those assemblies.
            /// </summary>
            public const string NORVETRO_320P = "606100";
            public const string NORVETRO_370P = "606101";
            public const string NORVETRO_322P = "606102";
            public const string NORVETRO_324P = "606103";
            public const string DNPT = "606400";
            public const string NORVETRO_TEIAS = "606110";
            public const string NORVETRO_SIEMENS = "606120";
            public const string NORVETRO_TEDAS320 = "606130";
            public const string NORVETRO_TEDAS = "606131";
        }

        public struct portSettings
        {
          /// <summary>
          /// Static fields start at their defaults, so deviceModel and port are null and slaveID
          /// and baudRate are zero until something assigns them.
          /// </summary>
          public static string deviceModel;
          public static byte slaveID;
          public static string port;
          public static int baudRate;
        }
        public struct sorguSettings
        {
            public static double sorguStep;
            public static bool sorguDurdur;
        }
        //TCP
        public struct tcpSettings
        {
            public static bool cnnTCP;
            public static byte slaveID_tcp;
            public static string ipAdresi;
            /// <summary>
            /// A ushort covers 0 to 65535, the full TCP port range.
            /// </summary>
            public static ushort port_tcp;
            public static ushort cnnTimeout;
            public static ushort resTimeout;
        }
        public enum LOG_KANAL
        {
            /// <summary>
            /// Each value is a single bit, so combined values stay distinct: KANAL1 | KANAL3 gives
            /// 5.
            /// </summary>
            KANAL1 = 1,
            KANAL2 = 2,
            KANAL3 = 4,
            KANAL4 = 8,
            KANAL5 = 16,
            KANAL6 = 32,
            KANAL7 = 64,
        }
        public enum MODEL_ADRESLERI
        {
            MODEL_GENEL = 2264,
            MODEL_TEDAS = 2284
        }
        public enum baudRateListe
        {
            /// <summary>
            /// Each value equals the rate itself, so a cast gives the number directly:
            /// (int)baud_9600 is 9600.
            /// </summary>
            baud_2400 = 2400,
            baud_4800 = 4800,
            baud_9600 = 9600,
            baud_19200 = 19200,
            baud_38400 = 38400,
            baud_57600 = 57600,
            baud_115200 = 115200
        }
    }
}
