using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading;
using System.Windows.Media;

namespace ElroVio
{
    /// <summary>
    /// Cihazla haberleşme: Data.tcpSettings.cnnTCP ise Modbus TCP (unit slaveID_tcp), değilse sp
    /// üzerinde Modbus RTU (slave Data.portSettings.slaveID, 8N1, CRC-16/Modbus). Okunan değerler
    /// Utils.strAdres(register) anahtarlı tablolara, register sırasıyla yazılır.
    /// </summary>
    public class NorvetroComRWD : ModbusTCP.Master
    {
        public SerialPort sp = new SerialPort();
        /// <summary>
        /// Seri haberleşmenin son durum metni ve rengi (başarıda DarkGreen, hatada DarkRed). TCP
        /// hataları OnException ile bildirilir; TCP'de cevapsız kalan yazma da bunları
        /// msgIletisimHata ve DarkRed yapar.
        /// </summary>
        public string modbusStatus;
        public Brush statusColor;
        /// <summary>
        /// Cihazın cevapladığı son okumanın register baytları; biri gelene kadar null.
        /// </summary>
        public byte[] values;
        public Dictionary<string, float> floatRegs = new Dictionary<string, float>();
        public Dictionary<string, uint> intRegs = new Dictionary<string, uint>();
        public Dictionary<string, double> doubleRegs = new Dictionary<string, double>();
        public Dictionary<string, string> stringRegs = new Dictionary<string, string>();

        /// <summary>
        /// Tek istekte okunabilecek en fazla register.
        /// </summary>
        private const int OKUMA_SINIRI = 125;

        Assembly asm = Assembly.Load("ElroVio");
        CultureInfo ci;
        ResourceManager rm;

        public NorvetroComRWD()
        {
            DilAyarla();
        }

        /// <summary>
        /// Seri portu 8N1 açar; timeout, cevap bekleme süresidir (ms). Durum metinleri bu çağrıdaki
        /// kültürle verilir.
        /// </summary>
        public bool Open(string port, int baudRate, int timeout)
        {
            DilAyarla();
            try
            {
                sp.PortName = port;
                sp.BaudRate = baudRate;
                sp.DataBits = 8;
                sp.Parity = Parity.None;
                sp.StopBits = StopBits.One;
                sp.ReadTimeout = timeout;
                sp.WriteTimeout = timeout;
                sp.Open();
                Durum(true, "msgPortAcik");
                return true;
            }
            catch (Exception)
            {
                Durum(false, "msgPortHata");
                return false;
            }
        }

        public bool Close()
        {
            DilAyarla();
            try
            {
                sp.Close();
                Durum(true, "msgPortKapali");
                return true;
            }
            catch (Exception)
            {
                Durum(false, "msgPortHata");
                return false;
            }
        }

        /// <summary>
        /// Her register çifti (ilk register yüksek word) hem uint32 olarak intRegs'e hem de aynı
        /// 32 bit IEEE float olarak floatRegs'e, çiftin ilk registerının anahtarıyla yazılır.
        /// miktar 0 ise istek gönderilmez, tablolar boşalır.
        /// </summary>
        public bool ReadDefaultSettings(ushort adres, byte miktar)
        {
            byte[] veri = Oku(adres, miktar);
            for (int k = 0; veri != null && 4 * k + 3 < veri.Length; k++)
            {
                uint deger = (uint)(veri[4 * k] << 24 | veri[4 * k + 1] << 16 | veri[4 * k + 2] << 8 | veri[4 * k + 3]);
                string anahtar = Utils.strAdres((ushort)(adres + 2 * k));
                intRegs.Add(anahtar, deger);
                floatRegs.Add(anahtar, BitConverter.ToSingle(BitConverter.GetBytes(deger), 0));
            }
            return Sonuc(veri);
        }

        /// <summary>
        /// Her 4 register (ilk register en anlamlı) bir IEEE double olarak doubleRegs'e yazılır.
        /// </summary>
        public bool ReadDefaultSettingsDouble(ushort adres, byte miktar)
        {
            byte[] veri = Oku(adres, miktar);
            for (int k = 0; veri != null && 8 * k + 7 < veri.Length; k++)
            {
                long bitler = 0;
                for (int j = 0; j < 8; j++)
                {
                    bitler = bitler << 8 | veri[8 * k + j];
                }
                doubleRegs.Add(Utils.strAdres((ushort)(adres + 4 * k)), BitConverter.Int64BitsToDouble(bitler));
            }
            return Sonuc(veri);
        }

        /// <summary>
        /// Her register iki ASCII karakterdir (yüksek bayt önce); NUL karakterler atlanır.
        /// </summary>
        public bool ReadDefaultSettingsString(ushort adres, byte miktar)
        {
            byte[] veri = Oku(adres, miktar);
            for (int k = 0; veri != null && 2 * k + 1 < veri.Length; k++)
            {
                StringBuilder metin = new StringBuilder();
                for (int j = 2 * k; j < 2 * k + 2; j++)
                {
                    if (veri[j] != 0)
                    {
                        metin.Append((char)veri[j]);
                    }
                }
                stringRegs.Add(Utils.strAdres((ushort)(adres + k)), metin.ToString());
            }
            return Sonuc(veri);
        }

        /// <summary>
        /// İki register, yüksek word önce (FC16).
        /// </summary>
        public bool WriteRegisters(ushort adres, uint deger)
        {
            return Yaz(adres, new byte[] { (byte)(deger >> 24), (byte)(deger >> 16), (byte)(deger >> 8), (byte)deger });
        }

        /// <summary>
        /// 12 register: 24 ASCII karakter, eksik kısmı NUL ile doldurulur (FC16).
        /// </summary>
        public bool WriteRegistersString(ushort adres, string deger)
        {
            byte[] veri = new byte[24];
            byte[] karakterler = Encoding.ASCII.GetBytes(deger);
            Buffer.BlockCopy(karakterler, 0, veri, 0, Math.Min(karakterler.Length, veri.Length));
            return Yaz(adres, veri);
        }

        /// <summary>
        /// Tek register (FC6); sıfırlama komutları 1900-1916.
        /// </summary>
        public bool ResetValues(ushort adres, ushort deger)
        {
            byte[] veri = new byte[] { (byte)(deger >> 8), (byte)deger };
            if (Data.tcpSettings.cnnTCP)
            {
                return TcpYazmaSonucu(WriteSingleRegister(Data.tcpSettings.slaveID_tcp, adres, veri));
            }
            return RtuIstek(new byte[] { 6, (byte)(adres >> 8), (byte)adres, veri[0], veri[1] }, 8) != null;
        }

        /// <summary>
        /// Sıfırlamaları uygulatır ve cihazı yeniden başlatır: fabrika ayarına dönüşten sonra 2,
        /// değilse 1 (register 1918).
        /// </summary>
        public bool ResetSave(bool fabrika)
        {
            return ResetValues(1918, (ushort)(fabrika ? 2 : 1));
        }

        /// <summary>
        /// Cihaz ayarlarını kaydeder ve yeniden başlar (register 1920, değer 1).
        /// </summary>
        public bool SaveSettingsAndReset()
        {
            return ResetValues(1920, 1);
        }

        private void DilAyarla()
        {
            ci = Thread.CurrentThread.CurrentUICulture;
            rm = new ResourceManager("ElroVio.lang." + ci.TwoLetterISOLanguageName, asm);
        }

        /// <summary>
        /// Tabloları boşaltır ve miktar registerı adres'ten FC3 ile, en fazla 125'lik isteklerle
        /// okur. Baytları döndürür ve values'a koyar; okuma başarısızsa null döner, values olduğu
        /// gibi kalır.
        /// </summary>
        private byte[] Oku(ushort adres, byte miktar)
        {
            floatRegs.Clear();
            intRegs.Clear();
            doubleRegs.Clear();
            stringRegs.Clear();
            byte[] veri = new byte[miktar * 2];
            for (int i = 0; i < miktar; i += OKUMA_SINIRI)
            {
                ushort adet = (ushort)Math.Min(OKUMA_SINIRI, miktar - i);
                ushort baslangic = (ushort)(adres + i);
                byte[] parca;
                int veriBasi = 0;
                if (Data.tcpSettings.cnnTCP)
                {
                    parca = ReadHoldingRegister(Data.tcpSettings.slaveID_tcp, baslangic, adet);
                }
                else
                {
                    // RTU cevabı: adres, fonksiyon, bayt sayısı, veri, CRC.
                    parca = RtuIstek(new byte[] { 3, (byte)(baslangic >> 8), (byte)baslangic, (byte)(adet >> 8), (byte)adet }, 5 + adet * 2);
                    veriBasi = 3;
                }
                if (parca == null)
                {
                    veri = null;
                    break;
                }
                Buffer.BlockCopy(parca, veriBasi, veri, i * 2, adet * 2);
            }
            if (veri != null)
            {
                values = veri;
            }
            return veri;
        }

        /// <summary>
        /// TCP'de okuma, alışveriş bitince true döner; hata OnException ile bildirilir ve
        /// values önceki okumada kalır. Seri yolda hata false döner.
        /// </summary>
        private bool Sonuc(byte[] veri)
        {
            return veri != null || Data.tcpSettings.cnnTCP;
        }

        /// <summary>
        /// TCP yazma cevabı gelmediyse durum, o anki dilde msgIletisimHata ve DarkRed olur.
        /// </summary>
        private bool TcpYazmaSonucu(byte[] cevap)
        {
            if (cevap == null)
            {
                DilAyarla();
                Durum(false, "msgIletisimHata");
            }
            return cevap != null;
        }

        /// <summary>
        /// FC16 ile veri (register başına iki bayt, yüksek bayt önce) adres'ten itibaren yazılır.
        /// </summary>
        private bool Yaz(ushort adres, byte[] veri)
        {
            if (Data.tcpSettings.cnnTCP)
            {
                return TcpYazmaSonucu(WriteMultipleRegister(Data.tcpSettings.slaveID_tcp, adres, veri));
            }
            byte[] pdu = new byte[6 + veri.Length];
            pdu[0] = 16;
            pdu[1] = (byte)(adres >> 8);
            pdu[2] = (byte)adres;
            pdu[4] = (byte)(veri.Length / 2);
            pdu[5] = (byte)veri.Length;
            Buffer.BlockCopy(veri, 0, pdu, 6, veri.Length);
            return RtuIstek(pdu, 8) != null;
        }

        /// <summary>
        /// Modbus RTU: pdu'yu slave adresi ve CRC ile gönderir, cevabı sp'nin zaman aşımı içinde
        /// okur. Normal cevap cevapUzunlugu bayttır, hata cevabı 5. Başarıda cevap çerçevesini
        /// döndürür; hatada modbusStatus ve statusColor ayarlanır ve null döner.
        /// </summary>
        private byte[] RtuIstek(byte[] pdu, int cevapUzunlugu)
        {
            byte[] istek = new byte[pdu.Length + 3];
            istek[0] = Data.portSettings.slaveID;
            Buffer.BlockCopy(pdu, 0, istek, 1, pdu.Length);
            ushort crc = Crc16(istek, istek.Length - 2);
            istek[istek.Length - 2] = (byte)crc;
            istek[istek.Length - 1] = (byte)(crc >> 8);
            byte[] cevap = new byte[cevapUzunlugu];
            int alinan = 0;
            lock (sp)
            {
                try
                {
                    sp.DiscardInBuffer();
                    sp.Write(istek, 0, istek.Length);
                    while (alinan < cevapUzunlugu)
                    {
                        alinan += sp.Read(cevap, alinan, cevapUzunlugu - alinan);
                        if (alinan >= 2 && (cevap[1] & 0x80) != 0)
                        {
                            cevapUzunlugu = 5;
                        }
                    }
                }
                catch (TimeoutException)
                {
                    Durum(false, alinan == 0 ? "excExceptionTimeout" : "excInsufficientBytesReceived");
                    return null;
                }
                catch (Exception)
                {
                    Durum(false, "msgPortHata");
                    return null;
                }
            }
            ushort gelenCrc = (ushort)(cevap[cevapUzunlugu - 2] | cevap[cevapUzunlugu - 1] << 8);
            if (gelenCrc != Crc16(cevap, cevapUzunlugu - 2) || cevap[0] != istek[0] || (cevap[1] & 0x7F) != pdu[0])
            {
                Durum(false, "msgGecersizCevap");
                return null;
            }
            if (cevap[1] != pdu[0])
            {
                Durum(false, HataAnahtari(cevap[2]));
                return null;
            }
            Durum(true, "msgModbusBasarili");
            return cevap;
        }

        /// <summary>
        /// Modbus hata kodunun dil anahtarı.
        /// </summary>
        private static string HataAnahtari(byte kod)
        {
            switch (kod)
            {
                case 1: return "excIllegalFunction";
                case 2: return "excIllegalDataAdr";
                case 3: return "excIllegalDataVal";
                case 4: return "excSlaveDeviceFailure";
                case 5: return "excAck";
                case 6: return "excSlaveIsBusy";
                case 10: return "excGatePathUnavailable";
                default: return "msgGecersizCevap";
            }
        }

        /// <summary>
        /// CRC-16/Modbus (başlangıç 0xFFFF, polinom 0xA001); çerçeveye düşük bayt önce eklenir.
        /// </summary>
        private static ushort Crc16(byte[] veri, int uzunluk)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < uzunluk; i++)
            {
                crc ^= veri[i];
                for (int b = 0; b < 8; b++)
                {
                    crc = (crc & 1) != 0 ? (ushort)(crc >> 1 ^ 0xA001) : (ushort)(crc >> 1);
                }
            }
            return crc;
        }

        private void Durum(bool basarili, string anahtar)
        {
            modbusStatus = rm.GetString(anahtar, ci);
            statusColor = basarili ? Brushes.DarkGreen : Brushes.DarkRed;
        }
    }
}
