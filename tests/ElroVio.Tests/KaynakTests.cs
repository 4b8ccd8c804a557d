/*
 * Checks each model's XML register map against the register blocks the program reads for that
 * model, and checks the language and alarm resources. The map test first sets
 * Data.portSettings.deviceModel and runs OzelDurumlar.Getir, so that the Sabitler addresses and
 * counts read by Bloklar are the ones for that model. It then checks in both directions that rows
 * fall inside blocks and blocks hold rows. After that it rebuilds each list in view order and
 * checks the rows the code reaches by index. The ListView names and the GetString calls are read
 * from the source files on disk, under the root that Kok finds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text.RegularExpressions;
using System.Xml;
using ElroVio;
using Xunit;
using S = ElroVio.OzelDurumlar.Sabitler;

/// <summary>
/// The register maps (read through Properties.Resources, as ModelAyarla reads them) against the
/// blocks Sorgula reads for each model, and the language resources.
/// </summary>
[Collection("Data")]
public class KaynakTests
{
    /// <summary>
    /// Every record must have exactly these child elements, in this order; combo rows add Combo0 to
    /// Combo23 after them.
    /// </summary>
    private static readonly string[] Alanlar = { "Bolum", "Adres", "Sira", "Grup", "Tip", "ReadWrite", "BirimOzel", "AltLimit", "UstLimit", "UstLimitOzel", "Register", "Birim" };
    /// <summary>
    /// Float and integer types are both read from 'f' blocks in steps of 2 registers, and double
    /// types from 'd' blocks in steps of 4. "string" belongs to 's' blocks, and any other Tip maps
    /// to '?', which no block matches.
    /// </summary>
    private static readonly string[] FloatTipleri = { "float", "float2", "float3", "ctr", "acc", "bos", "counter", "counter3", "counter4" };
    private static readonly string[] IntTipleri = { "integer", "datetime", "alarm_id", "alarm_durum", "combo", "bit" };
    private static readonly string[] DoubleTipleri = { "double", "double3" };
    private static readonly string[] Modeller = { "606100", "606101", "606102", "606103", "606400", "606110", "606120", "606130", "606131" };

    /// <summary>
    /// 606131 and any code not listed here fall to the default arm and use the MIBETEC map.
    /// </summary>
    private static string Harita(string model) => model switch
    {
        "606100" => ElroVio.Properties.Resources.kaynak_320P,
        "606101" => ElroVio.Properties.Resources.kaynak_370P,
        "606102" => ElroVio.Properties.Resources.kaynak_322P,
        "606103" => ElroVio.Properties.Resources.kaynak_324P,
        "606400" => ElroVio.Properties.Resources.kaynak_DNPT,
        "606110" => ElroVio.Properties.Resources.kaynak_BRALEVEX,
        "606120" => ElroVio.Properties.Resources.kaynak_SIEMENS,
        "606130" => ElroVio.Properties.Resources.kaynak_MIBETEC320,
        _ => ElroVio.Properties.Resources.kaynak_MIBETEC,
    };

    private static string Kok
    {
        get
        {
            // Walks up from the test output folder to the first ancestor that has a src folder; if
            // none has one, Parent eventually becomes null and the loop throws.
            DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(d.FullName, "src")))
            {
                d = d.Parent;
            }
            return d.FullName;
        }
    }

    private static List<XmlElement> Kayitlar(string xml)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xml);
        // Only record elements directly under the monalyzer root count; records anywhere else are
        // ignored.
        return doc.SelectNodes("/monalyzer/record").Cast<XmlElement>().ToList();
    }

    /// <summary>
    /// The blocks Sorgula reads for each list family under the model Getir was run for:
    /// 'f' ReadDefaultSettings, 'd' ReadDefaultSettingsDouble, 's' ReadDefaultSettingsString.
    /// The last flag marks the version-dependent accumulator blocks, which need no row of their own.
    /// </summary>
    private static Dictionary<string, (int Adres, int Miktar, char Tur, bool Kosullu)[]> Bloklar(string model)
    {
        // f and d build non-conditional block tuples of kind 'f' or 'd' from an address and a
        // register count.
        var f = new Func<int, int, (int, int, char, bool)>((a, n) => (a, n, 'f', false));
        var d = new Func<int, int, (int, int, char, bool)>((a, n) => (a, n, 'd', false));
        var sayac = new List<(int, int, char, bool)> { f(S.SAYACLAR1_ADRES, S.SAYACLAR1_MIKTAR), f(S.SAYACLAR2_ADRES, S.SAYACLAR2_MIKTAR), f(S.SAYACLAR3_ADRES, S.SAYACLAR3_MIKTAR) };
        // Other models fill the double counters by position, not through FillDynamicData.
        if (model == "606130" || model == "606131")
        {
            sayac.Add(d(S.DOUBLE_SAYACLAR_ADRES, S.DOUBLE_SAYACLAR_MIKTAR));
        }
        return new Dictionary<string, (int, int, char, bool)[]>
        {
            ["lvAnlikDegerler"] = new[] { f(S.ANLIK_DEGERLER1_ADRES, S.ANLIK_DEGERLER1_MIKTAR), f(S.ANLIK_DEGERLER2_ADRES, S.ANLIK_DEGERLER2_MIKTAR), f(S.ANLIK_DEGERLER3_ADRES, S.ANLIK_DEGERLER3_MIKTAR), f(S.ANLIK_DEGERLER4_ADRES, S.ANLIK_DEGERLER4_MIKTAR), f(S.ANLIK_DEGERLER5_ADRES, S.ANLIK_DEGERLER5_MIKTAR) },
            ["lvHarmonik"] = new[] { f(S.HARMONIK1_ADRES, S.HARMONIK1_MIKTAR), f(S.HARMONIK2_ADRES, S.HARMONIK2_MIKTAR), f(S.HARMONIK3_ADRES, S.HARMONIK3_MIKTAR), f(S.HARMONIK4_ADRES, S.HARMONIK4_MIKTAR) },
            ["lvAlarmlar"] = new[] { f(S.ALARMLAR1_ADRES, S.ALARMLAR1_MIKTAR) },
            ["lvSayaclar"] = sayac.ToArray(),
            ["lvEnergy"] = new[] { d(S.ENERGY1_ADRES, S.ENERGY1_MIKTAR), d(S.ENERGY2_ADRES, S.ENERGY2_MIKTAR), d(S.ENERGY3_ADRES, S.ENERGY3_MIKTAR) },
            ["lvDemand"] = new[] { f(S.DEMAND1_ADRES, S.DEMAND1_MIKTAR), f(S.DEMAND2_ADRES, S.DEMAND2_MIKTAR), f(S.DEMAND3_ADRES, S.DEMAND3_MIKTAR), f(S.DEMAND4_ADRES, S.DEMAND4_MIKTAR), f(S.DEMAND5_ADRES, S.DEMAND5_MIKTAR) },
            ["lvAlarmDurumlari"] = new[] { f(S.ALARM_DURUMLARI1_ADRES, S.ALARM_DURUMLARI1_MIKTAR), f(S.ALARM_DURUMLARI2_ADRES, S.ALARM_DURUMLARI2_MIKTAR), f(S.ALARM_DURUMLARI3_ADRES, S.ALARM_DURUMLARI3_MIKTAR), f(S.ALARM_DURUMLARI4_ADRES, S.ALARM_DURUMLARI4_MIKTAR) },
            ["lvAkumulator"] = new[] { f(S.AKUMULATOR1_ADRES, S.AKUMULATOR1_MIKTAR), f(S.AKUMULATOR2_ADRES, S.AKUMULATOR2_MIKTAR), f(S.AKUMULATOR3_ADRES, S.AKUMULATOR3_MIKTAR), f(S.AKUMULATOR4_ADRES, S.AKUMULATOR4_MIKTAR),
                (S.AKUMULATOR_YENI_VERSIYON_ADRES, S.AKUMULATOR_YENI_VERSIYON_MIKTAR, 'f', true), (S.AKUMULATOR_FLAG_DI_ADRES, S.AKUMULATOR_FLAG_DI_MIKTAR, 'f', true) },
            ["lvLoglar"] = new[] { f(S.LOGLAR_ADRES, S.LOGLAR_MIKTAR) },
            ["lvTemelAyarlar"] = new[] { f(S.TEMEL_AYARLAR1_ADRES, S.TEMEL_AYARLAR1_MIKTAR), f(S.TEMEL_AYARLAR2_ADRES, S.TEMEL_AYARLAR2_MIKTAR), f(S.TEMEL_AYARLAR_YENI_VERSIYON_ADRES, S.TEMEL_AYARLAR_YENI_VERSIYON_MIKTAR),
                (S.TEMEL_AYARLAR_STRING1_ADRES, S.TEMEL_AYARLAR_STRING1_MIKTAR, 's', false), (S.TEMEL_AYARLAR_STRING2_ADRES, S.TEMEL_AYARLAR_STRING2_MIKTAR, 's', false) },
            ["lvAlarmAyarlar"] = new[] { f(S.ALARM_AYARLARI1_ADRES, S.ALARM_AYARLARI1_MIKTAR), f(S.ALARM_AYARLARI2_ADRES, S.ALARM_AYARLARI2_MIKTAR) },
            ["lvEnergyAyarlar"] = new[] { f(S.ENERGY_AYARLARI_ADRES, S.ENERGY_AYARLARI_MIKTAR) },
            ["lvDIOAyarlar"] = new[] { f(S.DIO_AYARLARI1_ADRES, S.DIO_AYARLARI1_MIKTAR), f(S.DIO_AYARLARI2_ADRES, S.DIO_AYARLARI2_MIKTAR) },
            ["lvAOAyarlar"] = new[] { f(S.AO_AYARLARI_ADRES, S.AO_AYARLARI_MIKTAR) },
        };
    }

    /// <summary>
    /// The first five digits of Adres are a 4xxxx holding-register number, and subtracting 40001
    /// gives the zero-based register: "41361" gives 1360. Bit rows carry two more digits, so
    /// "4136105" also gives 1360.
    /// </summary>
    private static int Register(XmlElement r) => int.Parse(r["Adres"].InnerText.Substring(0, 5)) - 40001;

    [Theory]
    [InlineData("606100")]
    [InlineData("606101")]
    [InlineData("606102")]
    [InlineData("606103")]
    [InlineData("606400")]
    [InlineData("606110")]
    [InlineData("606120")]
    [InlineData("606130")]
    [InlineData("606131")]
    public void HaritaOkunanBloklaraUyar(string model)
    {
        // These are static settings shared with other tests, which is why the class is in the Data
        // collection.
        Data.portSettings.deviceModel = model;
        OzelDurumlar.Getir();
        var bloklar = Bloklar(model);
        List<XmlElement> kayitlar = Kayitlar(Harita(model));
        // Only ListView tags written exactly as <ListView x:Name="..." are found by this pattern.
        var listeler = new[] { "MainWindow.xaml", "SetWindow.xaml" }
            .SelectMany(x => Regex.Matches(File.ReadAllText(Path.Combine(Kok, "src", x)), "<ListView x:Name=\"(\\w+)\"").Select(m => m.Groups[1].Value));

        // Every list gets rows, every record names a list and has its elements, addresses are unique.
        Assert.Equal(listeler.OrderBy(x => x), kayitlar.Select(r => r["Bolum"].InnerText).Distinct().OrderBy(x => x));
        foreach (XmlElement r in kayitlar)
        {
            var adlar = r.ChildNodes.Cast<XmlNode>().Select(n => n.Name).ToArray();
            // Combo rows need the 12 shared elements followed by the 24 Combo elements, in order.
            var beklenen = r["Tip"]?.InnerText == "combo" ? Alanlar.Concat(Enumerable.Range(0, 24).Select(i => "Combo" + i)) : Alanlar;
            Assert.Equal(beklenen, adlar);
        }
        // Uniqueness is checked on the full Adres text, so bit rows with different bit digits may
        // share one register.
        Assert.Equal(kayitlar.Count, kayitlar.Select(r => r["Adres"].InnerText).Distinct().Count());

        // Each row lies in a block its tab reads, of the kind its Tip is read from, at the block's step.
        foreach (XmlElement r in kayitlar)
        {
            string tip = r["Tip"].InnerText, adres = r["Adres"].InnerText;
            // Bit rows are 7 characters long (register plus bit index) and all others 5; the bit
            // index must be 00 to 31.
            Assert.Equal(tip == "bit" ? 7 : 5, adres.Length);
            Assert.True(tip != "bit" || int.Parse(adres.Substring(5)) < 32, adres);
            Assert.Contains(r["ReadWrite"].InnerText, new[] { "RO", "RW" });
            char tur = FloatTipleri.Contains(tip) || IntTipleri.Contains(tip) ? 'f' : DoubleTipleri.Contains(tip) ? 'd' : tip == "string" ? 's' : '?';
            int reg = Register(r), adim = tur == 'd' ? 4 : 2;
            // Trailing digits are stripped from Bolum to find the list family, so "lvSayaclar1"
            // uses the "lvSayaclar" blocks.
            var aile = bloklar[Regex.Replace(r["Bolum"].InnerText, "\\d+$", "")];
            // Take a float row at register 1364 and a block at 1360 with 10 registers: 1364 >=
            // 1360, 4 % 2 == 0 and 1366 <= 1370, so it passes. A string row must sit exactly at
            // its block's start, and blocks with Miktar 0 for this model never match.
            Assert.True(aile.Any(b => b.Tur == tur && b.Miktar > 0 && (tur == 's' ? reg == b.Adres : reg >= b.Adres && (reg - b.Adres) % adim == 0 && reg + adim <= b.Adres + b.Miktar)),
                model + " " + r["Bolum"].InnerText + " " + adres + " " + tip);
        }
        // Every block a tab reads holds at least one row of that tab.
        foreach (var aile in bloklar)
        {
            var satirlar = kayitlar.Where(r => Regex.Replace(r["Bolum"].InnerText, "\\d+$", "") == aile.Key).Select(Register).ToList();
            // Conditional blocks are skipped here, and so are blocks that are empty for this
            // model.
            foreach (var b in aile.Value.Where(b => b.Miktar > 0 && !b.Kosullu))
            {
                Assert.True(satirlar.Any(reg => reg >= b.Adres && reg < b.Adres + b.Miktar), model + " " + aile.Key + " " + b.Adres);
            }
        }

        // Rows the code reaches by position, in the order of the list's view: sorted by Sira (one
        // width inside a list), then grouped by Grup, groups in the order of their first row.
        var liste = kayitlar.GroupBy(r => r["Bolum"].InnerText).ToDictionary(g => g.Key,
            g => g.OrderBy(r => r["Sira"].InnerText, StringComparer.Ordinal).GroupBy(r => r["Grup"].InnerText).SelectMany(x => x).ToList());
        foreach (var l in liste.Values)
        {
            // Sira is sorted as text, which matches numeric order only when all values in a list
            // have the same width ("9" sorts after "10"), so each list must use a single width.
            Assert.Single(l.Select(r => r["Sira"].InnerText.Length).Distinct());
        }
        if (model != "606130" && model != "606131")
        {
            foreach (string ad in new[] { "lvSayaclar1", "lvSayaclar2" })
            {
                // Index 63 is the last of the ten positions checked (0, 7, ..., 63), so each list
                // needs at least 64 rows.
                Assert.True(liste[ad].Count >= 64, ad);
                Assert.All(Enumerable.Range(0, 10), i => Assert.Equal("bos", liste[ad][i * 7]["Tip"].InnerText));
            }
        }
        var temel2 = liste["lvTemelAyarlar2"];
        // With m2 = 10, the list must have 8 rows: index 2 is the read-only integer version
        // register, and indexes 6 and 7 are the two writable strings.
        int m2 = S.TEMEL_AYARLAR2_MIKTAR, yazi1 = m2 > 0 ? m2 / 2 + 1 : 0;
        Assert.Equal(m2 / 2 + 3, temel2.Count);
        Assert.Equal((S.TEMEL_AYARLAR_YENI_VERSIYON_ADRES, "integer", "RO"), (Register(temel2[2]), temel2[2]["Tip"].InnerText, temel2[2]["ReadWrite"].InnerText));
        Assert.Equal((S.TEMEL_AYARLAR_STRING1_ADRES, "string", "RW"), (Register(temel2[yazi1]), temel2[yazi1]["Tip"].InnerText, temel2[yazi1]["ReadWrite"].InnerText));
        Assert.Equal((S.TEMEL_AYARLAR_STRING2_ADRES, "string", "RW"), (Register(temel2[yazi1 + 1]), temel2[yazi1 + 1]["Tip"].InnerText, temel2[yazi1 + 1]["ReadWrite"].InnerText));
        foreach (string ad in new[] { "lvAlarmDurumlari1", "lvAlarmDurumlari2", "lvAlarmDurumlari3" })
        {
            var l = liste[ad];
            // Alarm status lists come in groups of four rows: datetime, alarm id, status and
            // float2, at register offsets 0, 2, 4 and 6 from the group's first row.
            Assert.Equal(0, l.Count % 4);
            for (int k = 0; k < l.Count; k += 4)
            {
                Assert.Equal(new[] { "datetime", "alarm_id", "alarm_durum", "float2" }, l.Skip(k).Take(4).Select(r => r["Tip"].InnerText));
                Assert.Equal(new[] { 0, 2, 4, 6 }, l.Skip(k).Take(4).Select(r => Register(r) - Register(l[k])));
                // The alarm id row's BirimOzel must name the Adres of the float2 row in its group.
                Assert.Equal(l[k + 3]["Adres"].InnerText, l[k + 1]["BirimOzel"].InnerText);
                // The companion registers come from the same read as the alarm id.
                Assert.Contains(bloklar["lvAlarmDurumlari"], b => Register(l[k]) >= b.Adres && Register(l[k + 3]) + 2 <= b.Adres + b.Miktar);
            }
        }
        var loglar = liste["lvLoglar"];
        // There must be 1 to 28 log rows, and row k must be a datetime at LOGLAR_ADRES + 4 * k;
        // row 3, for example, sits 12 registers in.
        Assert.InRange(loglar.Count, 1, 28);
        Assert.All(Enumerable.Range(0, loglar.Count), k => Assert.Equal((S.LOGLAR_ADRES + 4 * k, "datetime"), (Register(loglar[k]), loglar[k]["Tip"].InnerText)));
        // Single fails unless exactly one row sits at the baud rate register.
        XmlElement baud = liste["lvTemelAyarlar1"].Single(r => Register(r) == S.BAUDRATE_ADRES);
        Assert.Equal("combo", baud["Tip"].InnerText);
        // Empty Combo slots are dropped, and the rest must be these seven rates in this order.
        Assert.Equal(new[] { "2400", "4800", "9600", "19200", "38400", "57600", "115200" }, Enumerable.Range(0, 24).Select(i => baud["Combo" + i].InnerText).Where(c => c != ""));
        XmlElement kole = liste["lvTemelAyarlar1"].Single(r => Register(r) == S.KOLE_ID_ADRES);
        // The slave id row must be an integer limited to 1 through 247.
        Assert.Equal(("integer", "1", "247"), (kole["Tip"].InnerText, kole["AltLimit"].InnerText, kole["UstLimit"].InnerText));
    }

    private static HashSet<string> Anahtarlar(string dil)
    {
        // Reading the invariant set without trying parents returns only the keys of the
        // ElroVio.lang.<dil> resource itself.
        ResourceManager rm = new ResourceManager("ElroVio.lang." + dil, typeof(Data).Assembly);
        return new HashSet<string>(rm.GetResourceSet(CultureInfo.InvariantCulture, true, false).Cast<DictionaryEntry>().Select(e => (string)e.Key));
    }

    [Fact]
    public void DilKaynaklariTam()
    {
        HashSet<string> en = Anahtarlar("en"), tr = Anahtarlar("tr");
        // Every English key must also exist in Turkish; Turkish may have extra keys.
        Assert.Empty(en.Except(tr));
        // Every key a source file passes to GetString exists in English (and so in Turkish).
        var okunan = Directory.GetFiles(Path.Combine(Kok, "src"), "*.cs")
            .SelectMany(f => Regex.Matches(File.ReadAllText(f), "GetString\\(\"([^\"]+)\"").Select(m => m.Groups[1].Value));
        // Only literal string first arguments are found, so keys built at run time are not
        // checked.
        Assert.Empty(okunan.Distinct().Except(en));
        // Turkish translates the register, group and combo texts of the maps and the alarm descriptions.
        var metinler = Modeller.SelectMany(m => Kayitlar(Harita(m)))
            .SelectMany(r => new[] { "Register", "Grup" }.Concat(Enumerable.Range(0, 24).Select(i => "Combo" + i)).Select(a => r[a]?.InnerText ?? ""))
            .Concat(Kayitlar(ElroVio.Properties.Resources.kaynak_alarm_id).Concat(Kayitlar(ElroVio.Properties.Resources.kaynak_alarm_durum)).Select(r => r["Aciklama"].InnerText))
            .Where(t => t != "" && !Regex.IsMatch(t, "^\\d+$"));
        // The map and alarm texts themselves serve as the Turkish resource keys; empty and purely
        // numeric texts are left out.
        Assert.Empty(metinler.Distinct().Except(tr));
    }

    [Fact]
    public void AlarmTablolariVeYardimDosyalari()
    {
        var id = Kayitlar(ElroVio.Properties.Resources.kaynak_alarm_id);
        var durum = Kayitlar(ElroVio.Properties.Resources.kaynak_alarm_durum);
        // Each alarm id record must have exactly these three elements, in this order, and the ids
        // and status values must each be unique.
        Assert.All(id, r => Assert.Equal(new[] { "Alarm_ID", "Aciklama", "Birim" }, r.ChildNodes.Cast<XmlNode>().Select(n => n.Name)));
        Assert.Equal(id.Count, id.Select(r => r["Alarm_ID"].InnerText).Distinct().Count());
        Assert.Equal(durum.Count, durum.Select(r => r["Alarm_Durum"].InnerText).Distinct().Count());
        Assert.Subset(durum.Select(r => r["Alarm_Durum"].InnerText).ToHashSet(), new HashSet<string> { "0", "1" });
        // Each help resource must start with the five ASCII bytes "%PDF-".
        Assert.All(new[] { ElroVio.Properties.Resources.NorvetroComHelp_tr, ElroVio.Properties.Resources.NorvetroComHelp_eng },
            pdf => Assert.StartsWith("%PDF-", System.Text.Encoding.ASCII.GetString(pdf, 0, 5)));
    }
}
