/*
 * Checks the register layout that OzelDurumlar.Getir writes into the static Sabitler fields for
 * the model in Data.portSettings.deviceModel. Known default models, an unknown one and null all
 * get one layout whose blocks run back to back, and certain models move or empty blocks. Because
 * Getir changes shared static state, each check calls it first and the class sits in the Data
 * collection. The last test ensures that each call rebuilds the layout rather than keeping the
 * previous model's changes.
 */
using ElroVio;
using Xunit;
using S = ElroVio.OzelDurumlar.Sabitler;

[Collection("Data")]
public class OzelDurumlarTests
{
    /// <summary>
    /// Getir takes no argument, so the model is passed through the shared Data setting first.
    /// </summary>
    private static void Getir(string model)
    {
        Data.portSettings.deviceModel = model;
        OzelDurumlar.Getir();
    }

    [Theory]
    [InlineData("606100")]
    [InlineData("606103")]
    [InlineData("999999")]
    [InlineData(null)]
    public void VarsayilanYerlesim(string model)
    {
        Getir(model);
        // The default blocks run back to back, as OzelDurumlar's comments describe.
        Assert.Equal(S.HARMONIK1_ADRES, S.ANLIK_DEGERLER1_ADRES + S.ANLIK_DEGERLER1_MIKTAR);
        Assert.Equal(S.ALARMLAR1_ADRES, S.HARMONIK3_ADRES + S.HARMONIK3_MIKTAR);
        Assert.Equal(S.AKUMULATOR1_ADRES, S.DEMAND4_ADRES + S.DEMAND4_MIKTAR);
        Assert.Equal(S.LOGLAR_ADRES, S.ENERGY2_ADRES + S.ENERGY2_MIKTAR);
        Assert.Equal(S.ALARM_AYARLARI1_ADRES, S.TEMEL_AYARLAR1_ADRES + S.TEMEL_AYARLAR1_MIKTAR);
        Assert.Equal((2250, 10, 2084, 2086), (S.TEMEL_AYARLAR2_ADRES, S.TEMEL_AYARLAR2_MIKTAR, S.BAUDRATE_ADRES, S.KOLE_ID_ADRES));
        // DEMAND5 and HARMONIK4 are empty by default; only 606110 and 606120 below give them room.
        Assert.Equal((0, 0, 1446, 2), (S.DEMAND5_MIKTAR, S.HARMONIK4_MIKTAR, S.AKUMULATOR_FLAG_DI_ADRES, S.AKUMULATOR_FLAG_DI_MIKTAR));
    }

    [Fact]
    public void ModelOzelYerlesimleri()
    {
        Getir("606400");
        // 606400 moves TEMEL_AYARLAR2 up by 4, to 2254, and gives it no registers.
        Assert.Equal((2254, 0), (S.TEMEL_AYARLAR2_ADRES, S.TEMEL_AYARLAR2_MIKTAR));

        Getir("606110");
        Assert.Equal((80, 184, 4), (S.ANLIK_DEGERLER1_MIKTAR, S.ANLIK_DEGERLER2_ADRES, S.ANLIK_DEGERLER2_MIKTAR));
        Assert.Equal((1366, 64, 1430, 1762), (S.DEMAND5_ADRES, S.DEMAND5_MIKTAR, S.DOUBLE_SAYACLAR_ADRES, S.LOGLAR_ADRES));
        Assert.Equal((0, 0), (S.AKUMULATOR_FLAG_DI_ADRES, S.AKUMULATOR_FLAG_DI_MIKTAR));
        Assert.Equal(S.ENERGY1_ADRES, S.AKUMULATOR4_ADRES + S.AKUMULATOR4_MIKTAR);
        // The new-version accumulator block starts at AKUMULATOR3 and ends exactly where ENERGY1
        // begins.
        Assert.Equal((S.AKUMULATOR3_ADRES, S.ENERGY1_ADRES), (S.AKUMULATOR_YENI_VERSIYON_ADRES, S.AKUMULATOR_YENI_VERSIYON_ADRES + S.AKUMULATOR_YENI_VERSIYON_MIKTAR));

        Getir("606120");
        Assert.Equal((404, 2, 272, 132), (S.ANLIK_DEGERLER5_ADRES, S.ANLIK_DEGERLER5_MIKTAR, S.HARMONIK4_ADRES, S.HARMONIK4_MIKTAR));
        // Alarms start at 406, right after ANLIK_DEGERLER5 (404 + 2), and counters start at 410.
        Assert.Equal((406, 410, 106), (S.ALARMLAR1_ADRES, S.SAYACLAR1_ADRES, S.SAYACLAR1_MIKTAR));
        // 410 + 106 = 516, the SAYACLAR2 address checked again in the last test.
        Assert.Equal(S.SAYACLAR2_ADRES, S.SAYACLAR1_ADRES + S.SAYACLAR1_MIKTAR);

        // Both 606130 models share one layout: the counter blocks are empty and the baud and
        // slave-id addresses sit 20 higher than the default 2084 and 2086.
        foreach (string model in new[] { "606130", "606131" })
        {
            Getir(model);
            Assert.Equal((0, 0, 0), (S.SAYACLAR1_MIKTAR, S.SAYACLAR2_MIKTAR, S.SAYACLAR3_MIKTAR));
            Assert.Equal((2104, 2106, 728, 2282), (S.BAUDRATE_ADRES, S.KOLE_ID_ADRES, S.TARIH_SAAT_ADRES, S.FIRMWARE_ADRES));
            Assert.Equal((1518, 120, 1146, 120), (S.ENERGY3_ADRES, S.ENERGY3_MIKTAR, S.DOUBLE_SAYACLAR_ADRES, S.DOUBLE_SAYACLAR_MIKTAR));
            Assert.Equal(S.DIO_AYARLARI1_ADRES, S.ENERGY_AYARLARI_ADRES + S.ENERGY_AYARLARI_MIKTAR);
        }
    }

    [Fact]
    public void SonrakiModelOncekininFarkiniTasimaz()
    {
        Getir("606131");
        Getir("606120");
        // The baud address is 606120's 2084, not 606131's 2104, so the earlier model's changes are
        // gone.
        Assert.Equal((516, 112, 2084, 1698), (S.SAYACLAR2_ADRES, S.SAYACLAR2_MIKTAR, S.BAUDRATE_ADRES, S.LOGLAR_ADRES));
        Getir("606100");
        // Back to the default: ANLIK_DEGERLER5 and HARMONIK4 are empty again and SAYACLAR1 returns
        // from 410 to 404.
        Assert.Equal((0, 404, 0, 2250), (S.ANLIK_DEGERLER5_MIKTAR, S.SAYACLAR1_ADRES, S.HARMONIK4_MIKTAR, S.TEMEL_AYARLAR2_ADRES));
    }
}
