/*
 * Runs NorvetroComRWD over Modbus TCP against an in-process ModbusSlave. Tests write raw words
 * into the slave's register array, then check how the reader decodes them into its float, uint,
 * double and string tables, or how writes land in that array. Each test gets a new slave and
 * connection from the constructor, and Dispose disconnects before disposing the slave. Error codes
 * raised through OnException are collected in hatalar. The Data collection keeps these tests from
 * running alongside others that change the static Data settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Device;
using ElroVio;
using Xunit;

/// <summary>
/// NorvetroComRWD, Modbus TCP üzerinden stubs/Device'a karşı.
/// </summary>
[Collection("Data")]
public class NorvetroComRWDTests : IDisposable
{
    private readonly ModbusSlave cihaz = new ModbusSlave(0);
    private readonly NorvetroComRWD rwd = new NorvetroComRWD();
    private readonly List<byte> hatalar = new List<byte>();

    public NorvetroComRWDTests()
    {
        Data.tcpSettings.cnnTCP = true;
        Data.tcpSettings.slaveID_tcp = 7;
        rwd.timeout = 2000;
        // Only the exception code byte is kept, so tests can assert no errors or an exact list of
        // codes.
        rwd.OnException += (id, unit, function, exception) => hatalar.Add(exception);
        rwd.connect("127.0.0.1", (ushort)cihaz.Port, true, 2000);
    }

    public void Dispose()
    {
        rwd.disconnect();
        cihaz.Dispose();
    }

    /// <summary>
    /// A zero-based register r shows up in the reader's keys as 40001 + r, so 2084 becomes "42085".
    /// </summary>
    private void Yaz(int register, params ushort[] kelimeler)
    {
        Array.Copy(kelimeler, 0, cihaz.Registers, register, kelimeler.Length);
    }

    [Fact]
    public void CiftRegisterFloatVeUintOlarakAdresSirasiylaOkunur()
    {
        // High word first: 0x4148 0x0000 is the IEEE float 0x41480000 = 12.5, and 0x0001 0x0005
        // gives 0x00010005.
        Yaz(2084, 0x4148, 0x0000, 0x0001, 0x0005); // 12.5f, sonra 0x00010005
        Assert.True(rwd.ReadDefaultSettings(2084, 4));
        // Each register pair is keyed by its first register, and the same key appears in both the
        // float and uint tables.
        Assert.Equal(new[] { "42085", "42087" }, rwd.intRegs.Keys);
        Assert.Equal(12.5f, rwd.floatRegs["42085"]);
        Assert.Equal(0x00010005u, rwd.intRegs["42087"]);
        // values holds the raw bytes, two per register: 4 registers give 8 bytes.
        Assert.Equal(8, rwd.values.Length);
    }

    [Fact]
    public void DoubleVeStringOkunur()
    {
        // The first four words hold 0.0, and 0x4202A05F20000000 is 1e10.
        Yaz(1366, 0, 0, 0, 0, 0x4202, 0xA05F, 0x2000, 0x0000); // 0.0, sonra 1e10
        Assert.True(rwd.ReadDefaultSettingsDouble(1366, 8));
        Assert.Equal(new[] { 0.0, 1e10 }, rwd.doubleRegs.Values);
        Assert.Equal("41371", rwd.doubleRegs.Keys.Last());

        // Each register holds two characters, and each register gets its own key; the trailing
        // zero bytes must add nothing to the joined text.
        Yaz(300, 0x4142, 0x4300, 0x0000);
        Assert.True(rwd.ReadDefaultSettingsString(300, 3));
        Assert.Equal(new[] { "40301", "40302", "40303" }, rwd.stringRegs.Keys);
        Assert.Equal("ABC", string.Concat(rwd.stringRegs.Values));
    }

    [Fact]
    public void UzunBlokParcalarlaOkunurSifirMiktarTablolariBosaltir()
    {
        Yaz(3130, 0x1234, 0x5678);
        // 132 registers exceed the 125-register limit of one Modbus read. The pair at 3130 lies
        // beyond 3000 + 125, so its value shows that the reader fetched a second part; 132
        // registers make 66 pairs.
        Assert.True(rwd.ReadDefaultSettings(3000, 132));
        Assert.Equal(66, rwd.intRegs.Count);
        Assert.Equal(0x12345678u, rwd.intRegs["43131"]);

        // A zero quantity still returns true and empties both tables without raising an error.
        Assert.True(rwd.ReadDefaultSettings(3000, 0));
        Assert.Empty(rwd.intRegs);
        Assert.Empty(rwd.floatRegs);
        Assert.Empty(hatalar);
    }

    [Fact]
    public void YazmalarCihazaKelimeOlarakUlasir()
    {
        // The 0xFFFF fill makes the string write's zero padding visible below.
        Yaz(2200, Enumerable.Repeat((ushort)0xFFFF, 12).ToArray());
        Assert.True(rwd.WriteRegisters(948, 0x01020304));
        Assert.True(rwd.WriteRegistersString(2200, "SAYAC-01"));
        Assert.True(rwd.ResetValues(1900, 1));
        Assert.True(rwd.ResetSave(true));
        Assert.True(rwd.SaveSettingsAndReset());

        Assert.Equal(new ushort[] { 0x0102, 0x0304 }, cihaz.Registers.Skip(948).Take(2));
        // "SAYAC-01" packs two characters per word ('S' 0x53, 'A' 0x41 gives 0x5341), and the
        // remaining 8 of the 12 words are set to zero.
        Assert.Equal(new ushort[] { 0x5341, 0x5941, 0x432D, 0x3031, 0, 0, 0, 0, 0, 0, 0, 0 },
            cihaz.Registers.Skip(2200).Take(12));
        Assert.Equal(1, cihaz.Registers[1900]);
        Assert.Equal(2, cihaz.Registers[1918]);
        Assert.Equal(1, cihaz.Registers[1920]);
    }

    [Theory]
    [InlineData(true, (ushort)65500, (byte)100, (byte)2)]  // adres aralığı 65535'i aşar
    [InlineData(false, (ushort)0, (byte)2, (byte)253)]     // bağlı değil
    public void OkumaHatasiOnExceptionIleBildirilirSonDegerlerKalir(bool bagli, ushort adres, byte miktar, byte kod)
    {
        // A first good read sets values to 0x12 0x34 0 0, so the test can see that a failed read
        // leaves it unchanged.
        Yaz(0, 0x1234);
        Assert.True(rwd.ReadDefaultSettings(0, 2));
        if (!bagli)
        {
            rwd.disconnect();
        }
        // A failed read still returns true; the failure shows only through OnException and the
        // emptied intRegs.
        Assert.True(rwd.ReadDefaultSettings(adres, miktar));
        Assert.Equal(new byte[] { 0x12, 0x34, 0, 0 }, rwd.values);
        Assert.Empty(rwd.intRegs);
        Assert.Equal(new[] { kod }, hatalar);
    }
}
