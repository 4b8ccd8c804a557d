// Küçük bir Modbus TCP istemcisi. Programın kullandığı, hiçbir paket deposunun sunmadığı dış
// Modbus TCP istemci kütüphanesinin yerini alır; yalnızca programın çağırdığı üyeleri içerir.
using System;
using System.IO;
using System.Net.Sockets;

namespace ModbusTCP
{
    /// <summary>
    /// Başarısız bir istekte çağrılır: exception, cihazın Modbus hata kodu ya da 253 (bağlı değil),
    /// 254 (bağlantı koptu), 255 (cevap zaman aşımı), 20 (eksik bayt) kodlarından biridir.
    /// </summary>
    public delegate void ExceptionData(ushort id, byte unit, byte function, byte exception);

    /// <summary>
    /// Modbus TCP master: MBAP başlıklı, eşzamanlı FC3, FC6 ve FC16 istekleri.
    /// </summary>
    public class Master
    {
        public event ExceptionData OnException;
        public bool connected;
        /// <summary>
        /// Cevap zaman aşımı (ms).
        /// </summary>
        public ushort timeout;

        private TcpClient istemci;
        private NetworkStream akis;
        private ushort islemNo;
        private readonly object kilit = new object();

        /// <summary>
        /// Bağlanır; connectTimeout ms içinde bağlanamazsa istisna fırlatır.
        /// </summary>
        public void connect(string ip, ushort port, bool noDelay, ushort connectTimeout)
        {
            disconnect();
            TcpClient yeni = new TcpClient();
            try
            {
                // Engellemeyen bağlantı ve Poll: bekleme bir iş parçacığı havuzu işine bağlı kalmaz.
                yeni.Client.Blocking = false;
                try
                {
                    yeni.Client.Connect(ip, port);
                }
                catch (SocketException se) when (se.SocketErrorCode == SocketError.WouldBlock || se.SocketErrorCode == SocketError.InProgress)
                {
                }
                if (!yeni.Client.Poll(connectTimeout * 1000, SelectMode.SelectWrite) || !yeni.Client.Connected)
                {
                    throw new TimeoutException();
                }
                yeni.Client.Blocking = true;
            }
            catch (Exception)
            {
                yeni.Close();
                throw;
            }
            yeni.NoDelay = noDelay;
            istemci = yeni;
            akis = yeni.GetStream();
            connected = true;
        }

        public void disconnect()
        {
            connected = false;
            if (istemci != null)
            {
                istemci.Close();
                istemci = null;
                akis = null;
            }
        }

        /// <summary>
        /// FC3: register baytlarını (her register yüksek bayt önce) döndürür, hata olursa null.
        /// </summary>
        public byte[] ReadHoldingRegister(byte unit, ushort start, ushort count)
        {
            byte[] cevap = Istek(unit, new byte[] { 3, (byte)(start >> 8), (byte)start, (byte)(count >> 8), (byte)count }, 2 + count * 2);
            if (cevap == null)
            {
                return null;
            }
            byte[] veri = new byte[count * 2];
            Buffer.BlockCopy(cevap, 1, veri, 0, veri.Length);
            return veri;
        }

        /// <summary>
        /// FC16: data (register sayısının iki katı bayt) start'tan itibaren yazılır. Cevaptaki
        /// adres ve miktarı döndürür, hata olursa null.
        /// </summary>
        public byte[] WriteMultipleRegister(byte unit, ushort start, byte[] data)
        {
            int adet = data.Length / 2;
            byte[] pdu = new byte[6 + data.Length];
            pdu[0] = 16;
            pdu[1] = (byte)(start >> 8);
            pdu[2] = (byte)start;
            pdu[3] = (byte)(adet >> 8);
            pdu[4] = (byte)adet;
            pdu[5] = (byte)data.Length;
            Buffer.BlockCopy(data, 0, pdu, 6, data.Length);
            return Istek(unit, pdu, 5);
        }

        /// <summary>
        /// FC6: data'nın ilk iki baytı (yüksek bayt önce) address'e yazılır. Cevaptaki adres ve
        /// değeri döndürür, hata olursa null.
        /// </summary>
        public byte[] WriteSingleRegister(byte unit, ushort address, byte[] data)
        {
            return Istek(unit, new byte[] { 6, (byte)(address >> 8), (byte)address, data[0], data[1] }, 5);
        }

        /// <summary>
        /// İsteği MBAP başlığıyla gönderir ve aynı işlem numaralı cevabı bekler. Başarıda cevabın
        /// fonksiyon kodundan sonraki baytlarını (en az pduUzunlugu - 1) döndürür.
        /// </summary>
        private byte[] Istek(byte unit, byte[] pdu, int pduUzunlugu)
        {
            ushort id;
            byte hata;
            byte[] sonuc;
            lock (kilit)
            {
                id = ++islemNo;
                sonuc = Gonder(id, unit, pdu, pduUzunlugu, out hata);
            }
            // OnException kilidin dışında çağrılır; olayı işleyen taraf, bu kilidi bekleyen bir
            // iş parçacığını (ör. arayüzü) beklese de kilitlenme olmaz.
            if (sonuc == null)
            {
                OnException?.Invoke(id, unit, pdu[0], hata);
            }
            return sonuc;
        }

        /// <summary>
        /// Kilit altında bir istek-cevap alışverişi; başarısızsa hata koduyla null döner.
        /// </summary>
        private byte[] Gonder(ushort id, byte unit, byte[] pdu, int pduUzunlugu, out byte hata)
        {
            hata = 0;
            if (!connected)
            {
                hata = 253;
                return null;
            }
            byte[] cerceve = new byte[7 + pdu.Length];
            cerceve[0] = (byte)(id >> 8);
            cerceve[1] = (byte)id;
            cerceve[4] = (byte)((pdu.Length + 1) >> 8);
            cerceve[5] = (byte)(pdu.Length + 1);
            cerceve[6] = unit;
            Buffer.BlockCopy(pdu, 0, cerceve, 7, pdu.Length);
            byte[] cevap;
            try
            {
                istemci.ReceiveTimeout = timeout;
                akis.Write(cerceve, 0, cerceve.Length);
                byte[] baslik = new byte[7];
                do
                {
                    // Zaman aşımından sonra geç gelen eski cevaplar atlanır.
                    Oku(baslik);
                    cevap = new byte[Math.Max(0, (baslik[4] << 8 | baslik[5]) - 1)];
                    Oku(cevap);
                }
                while ((baslik[0] << 8 | baslik[1]) != id);
            }
            catch (IOException ie) when ((ie.InnerException as SocketException)?.SocketErrorCode == SocketError.TimedOut)
            {
                hata = 255;
                return null;
            }
            catch (Exception)
            {
                disconnect();
                hata = 254;
                return null;
            }
            if (cevap.Length >= 2 && cevap[0] == (pdu[0] | 0x80))
            {
                hata = cevap[1];
                return null;
            }
            if (cevap.Length < pduUzunlugu)
            {
                hata = 20;
                return null;
            }
            byte[] sonuc = new byte[cevap.Length - 1];
            Buffer.BlockCopy(cevap, 1, sonuc, 0, sonuc.Length);
            return sonuc;
        }

        /// <summary>
        /// Tampon dolana kadar okur; bağlantı kapanırsa IOException fırlatır.
        /// </summary>
        private void Oku(byte[] tampon)
        {
            int alinan = 0;
            while (alinan < tampon.Length)
            {
                int n = akis.Read(tampon, alinan, tampon.Length - alinan);
                if (n == 0)
                {
                    throw new IOException();
                }
                alinan += n;
            }
        }

    }
}
