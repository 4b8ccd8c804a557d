// Analizörün yerini tutan düz bir Modbus TCP slave: bellekte 65536 holding register (başta, komut
// satırında verilenler dışında hepsi sıfır), her unit id'ye cevap verir; FC3, FC6 ve FC16. Program cihaz olmadan bununla çalıştırılır,
// testler de onu kendi içlerinde boş bir portta başlatır.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace Device
{
    public class ModbusSlave : IDisposable
    {
        public readonly ushort[] Registers;
        /// <summary>
        /// Dinlenen port (0 istendiyse işletim sisteminin verdiği).
        /// </summary>
        public int Port { get; }

        private readonly TcpListener dinleyici;
        private readonly List<TcpClient> istemciler = new List<TcpClient>();

        /// <summary>
        /// registers'ı (verilmezse sıfır 65536 register) 127.0.0.1 üzerinde hemen sunmaya başlar;
        /// port 0 boş bir port demektir.
        /// </summary>
        public ModbusSlave(int port, ushort[] registers = null)
        {
            Registers = registers ?? new ushort[65536];
            dinleyici = new TcpListener(IPAddress.Loopback, port);
            dinleyici.Start();
            Port = ((IPEndPoint)dinleyici.LocalEndpoint).Port;
            Task.Run(KabulEt);
        }

        public void Dispose()
        {
            dinleyici.Stop();
            lock (istemciler)
            {
                foreach (TcpClient c in istemciler)
                {
                    c.Close();
                }
            }
        }

        private async Task KabulEt()
        {
            while (true)
            {
                TcpClient c;
                try
                {
                    c = await dinleyici.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                lock (istemciler)
                {
                    istemciler.Add(c);
                }
                _ = Task.Run(() => Hizmet(c));
            }
        }

        /// <summary>
        /// Bir istemcinin isteklerini bağlantı kapanana kadar cevaplar.
        /// </summary>
        private void Hizmet(TcpClient c)
        {
            try
            {
                using (c)
                {
                    NetworkStream akis = c.GetStream();
                    byte[] baslik = new byte[7];
                    while (true)
                    {
                        akis.ReadExactly(baslik);
                        byte[] pdu = new byte[Math.Max(0, (baslik[4] << 8 | baslik[5]) - 1)];
                        akis.ReadExactly(pdu);
                        byte[] cevap = Cevapla(pdu);
                        byte[] cerceve = new byte[7 + cevap.Length];
                        Buffer.BlockCopy(baslik, 0, cerceve, 0, 4);
                        cerceve[4] = (byte)((cevap.Length + 1) >> 8);
                        cerceve[5] = (byte)(cevap.Length + 1);
                        cerceve[6] = baslik[6];
                        Buffer.BlockCopy(cevap, 0, cerceve, 7, cevap.Length);
                        akis.Write(cerceve);
                    }
                }
            }
            catch (Exception)
            {
                // Bağlantı kapandı.
            }
            lock (istemciler)
            {
                istemciler.Remove(c);
            }
        }

        private byte[] Cevapla(byte[] pdu)
        {
            byte fonksiyon = pdu.Length > 0 ? pdu[0] : (byte)0;
            if (fonksiyon != 3 && fonksiyon != 6 && fonksiyon != 16)
            {
                return new byte[] { (byte)(fonksiyon | 0x80), 1 };
            }
            if (pdu.Length < 5)
            {
                return new byte[] { (byte)(fonksiyon | 0x80), 3 };
            }
            int adres = pdu[1] << 8 | pdu[2];
            int deger = pdu[3] << 8 | pdu[4];
            if (fonksiyon == 6)
            {
                Registers[adres] = (ushort)deger;
                return pdu[..5];
            }
            int enFazla = fonksiyon == 3 ? 125 : 123;
            if (deger < 1 || deger > enFazla || (fonksiyon == 16 && (pdu.Length < 6 || pdu[5] != deger * 2 || pdu.Length < 6 + deger * 2)))
            {
                return new byte[] { (byte)(fonksiyon | 0x80), 3 };
            }
            if (adres + deger > 65536)
            {
                return new byte[] { (byte)(fonksiyon | 0x80), 2 };
            }
            if (fonksiyon == 16)
            {
                for (int i = 0; i < deger; i++)
                {
                    Registers[adres + i] = (ushort)(pdu[6 + 2 * i] << 8 | pdu[7 + 2 * i]);
                }
                return pdu[..5];
            }
            byte[] cevap = new byte[2 + deger * 2];
            cevap[0] = 3;
            cevap[1] = (byte)(deger * 2);
            for (int i = 0; i < deger; i++)
            {
                cevap[2 + 2 * i] = (byte)(Registers[adres + i] >> 8);
                cevap[3 + 2 * i] = (byte)Registers[adres + i];
            }
            return cevap;
        }
    }

    public class Program
    {
        /// <summary>
        /// dotnet run --project stubs/Device -- PORT (varsayılan 502) [REGISTER=DEGER ...]:
        /// PORT'tan sonraki her REGISTER=DEGER (sıfırdan sayılan register numarası) o holding
        /// registerı ayarlar; sonra kapatılana kadar çalışır.
        /// </summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 502;
            ushort[] registers = new ushort[65536];
            for (int i = 1; i < args.Length; i++)
            {
                string[] parca = args[i].Split('=');
                registers[ushort.Parse(parca[0])] = ushort.Parse(parca[1]);
            }
            using (ModbusSlave slave = new ModbusSlave(port, registers))
            {
                Console.WriteLine("Modbus TCP slave 127.0.0.1:" + slave.Port);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
