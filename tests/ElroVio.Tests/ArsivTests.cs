/*
 * Runs Utils.ArsivOku against an in-process Modbus slave on a free port. The register pair at
 * GOSTERGE holds the first record's register in its high word and the record count in its low
 * word. Each record takes 10 registers: a 32-bit seconds value and four 32-bit floats, each stored
 * high word first. The Data collection keeps these tests from running in parallel with others that
 * change the static Data settings.
 */
using System;
using System.Collections.Generic;
using ElroVio;
using Xunit;

[Collection("Data")]
public class ArsivTests
{
    private const ushort GOSTERGE = 1360;

    private static void Yaz32(ushort[] registerlar, int adres, uint deger)
    {
        registerlar[adres] = (ushort)(deger >> 16);
        registerlar[adres + 1] = (ushort)deger;
    }

    /// <summary>
    /// Sets the static TCP settings (TCP mode, slave id 1) before connecting, and gives every
    /// request a one second answer timeout.
    /// </summary>
    private static List<ArsivKaydi> Oku(Device.ModbusSlave cihaz)
    {
        Data.tcpSettings.cnnTCP = true;
        Data.tcpSettings.slaveID_tcp = 1;
        NorvetroComRWD rwd = new NorvetroComRWD();
        rwd.connect("127.0.0.1", (ushort)cihaz.Port, true, 2000);
        rwd.timeout = 1000;
        List<ArsivKaydi> kayitlar = Utils.ArsivOku(rwd, GOSTERGE);
        rwd.disconnect();
        return kayitlar;
    }

    /// <summary>
    /// 13 kayıt iki blokta okunur (12 + 1).
    /// </summary>
    [Theory]
    [InlineData(0)]
    [InlineData(2)]
    [InlineData(13)]
    public void KayitlarOkunur(int kayitSayisi)
    {
        using var cihaz = new Device.ModbusSlave(0);
        // With 13 records, for example, the high word is 5000 and the low word 13.
        Yaz32(cihaz.Registers, GOSTERGE, (5000u << 16) | (uint)kayitSayisi);
        for (int k = 0; k < kayitSayisi; k++)
        {
            int r = 5000 + 10 * k;
            // 86400 * k + 3600 seconds is k days and one hour, which the assertion below expects
            // after 1970-01-01, so the reader counts seconds from that moment.
            Yaz32(cihaz.Registers, r, (uint)(86400 * k + 3600));
            for (int j = 0; j < 4; j++)
            {
                // Values such as 12.25 (k = 1, j = 2) are exact in float, so the equality check
                // below is exact.
                Yaz32(cihaz.Registers, r + 2 + 2 * j, BitConverter.SingleToUInt32Bits(k * 10 + j + 0.25f));
            }
        }

        List<ArsivKaydi> kayitlar = Oku(cihaz);

        Assert.Equal(kayitSayisi, kayitlar.Count);
        for (int k = 0; k < kayitSayisi; k++)
        {
            ArsivKaydi kayit = kayitlar[k];
            Assert.Equal(new DateTime(1970, 1, 1, 1, 0, 0).AddDays(k), kayit.Zaman);
            Assert.Equal(new[] { k * 10 + 0.25f, k * 10 + 1.25f, k * 10 + 2.25f, k * 10 + 3.25f },
                new[] { kayit.AktifAlinan, kayit.AktifVerilen, kayit.Enduktif, kayit.Kapasitif });
        }
    }

    /// <summary>
    /// Kayıtlar 65535'i aşan adreslerde: cihaz istisna ile cevap verir, TCP okuması yine de true
    /// döner; okuyucu bunu başarısızlık sayar.
    /// </summary>
    [Fact]
    public void IstisnaCevabiBasarisizdir()
    {
        using var cihaz = new Device.ModbusSlave(0);
        // Two records from register 65530 need 20 registers, reaching 65549, so the slave's read
        // range check fails and it answers with exception code 2.
        Yaz32(cihaz.Registers, GOSTERGE, (65530u << 16) | 2);

        Assert.Null(Oku(cihaz));
    }
}
