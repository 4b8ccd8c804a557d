/*
 * Fills a shared table of start addresses and lengths for the data blocks of several device
 * models. Getir first writes one default layout into the static fields of Sabitler. It then
 * switches on Data.portSettings.deviceModel and overwrites only the fields that differ for that
 * model. Other code reads the result from Sabitler, so Getir has to run after the model string is
 * set and before anything reads an address or a length. In the default layout most blocks sit end
 * to end: a block's address plus its length gives the next block's address.
 */
using System.Windows;
using System.Windows.Controls;

namespace ElroVio
{
    class OzelDurumlar
    {
        /// <summary>
        /// Every call rewrites all address and length fields with the defaults before the switch
        /// runs. A second call after a model change therefore sets a fresh layout, and no value
        /// from the earlier model is left behind. The boolean fields of Sabitler are not written
        /// here.
        /// </summary>
        public static void Getir()
        {
           
            // Defaults. The model cases below assign only the fields they change, so a value
            // changed here also changes every model whose case does not set that field again.
            Sabitler.DOUBLE_SAYACLAR_ADRES = 1366;
            Sabitler.DOUBLE_SAYACLAR_MIKTAR = 80;
            Sabitler.BAUDRATE_ADRES = 2084;
            Sabitler.KOLE_ID_ADRES = 2086;
            Sabitler.TARIH_SAAT_ADRES = 948;
            Sabitler.INFO1_ADRES = 944;
            Sabitler.INFO2_ADRES = 2260;
            Sabitler.FIRMWARE_ADRES = 2262;
            Sabitler.SAATLIK_ARSIV_ADRES = 1360;
            Sabitler.GUNLUK_ARSIV_ADRES = 1362;
            Sabitler.AYLIK_ARSIV_ADRES = 1364;
            // An address of 0 with a nonzero length, as here, is a real block at the start of the
            // map. Pairs with both address and length set to 0 describe an empty block.
            Sabitler.ANLIK_DEGERLER1_ADRES = 0;
            Sabitler.ANLIK_DEGERLER2_ADRES = 152;
            Sabitler.ANLIK_DEGERLER3_ADRES = 276;
            Sabitler.ANLIK_DEGERLER4_ADRES = 0;
            Sabitler.ANLIK_DEGERLER5_ADRES = 0;
            Sabitler.ANLIK_DEGERLER1_MIKTAR = 48;
            Sabitler.ANLIK_DEGERLER2_MIKTAR = 20;
            Sabitler.ANLIK_DEGERLER3_MIKTAR = 20;
            Sabitler.ANLIK_DEGERLER4_MIKTAR = 0;
            Sabitler.ANLIK_DEGERLER5_MIKTAR = 0;
            // The live-value and harmonic blocks take turns: 0+48=48, 48+104=152, 152+20=172,
            // 172+104=276, 276+20=296, and 296+104=400, which is where ALARMLAR1 starts.
            Sabitler.HARMONIK1_ADRES = 48;
            Sabitler.HARMONIK2_ADRES = 172;
            Sabitler.HARMONIK3_ADRES = 296;
            Sabitler.HARMONIK4_ADRES = 0;
            Sabitler.HARMONIK1_MIKTAR = 104;
            Sabitler.HARMONIK2_MIKTAR = 104;
            Sabitler.HARMONIK3_MIKTAR = 104;
            Sabitler.HARMONIK4_MIKTAR = 0;
            Sabitler.ALARMLAR1_ADRES = 400;
            Sabitler.ALARMLAR1_MIKTAR = 4;
            // The chain goes on from 404: 404+112=516, 516+112=628, and 628+56=684, which is
            // DEMAND1_ADRES.
            Sabitler.SAYACLAR1_ADRES = 404;
            Sabitler.SAYACLAR2_ADRES = 516;
            Sabitler.SAYACLAR3_ADRES = 628;
            Sabitler.SAYACLAR1_MIKTAR = 112;
            Sabitler.SAYACLAR2_MIKTAR = 112;
            Sabitler.SAYACLAR3_MIKTAR = 56;
            Sabitler.ENERGY1_ADRES = 1458;
            Sabitler.ENERGY2_ADRES = 1578;
            Sabitler.ENERGY3_ADRES = 0;
            Sabitler.ENERGY1_MIKTAR = 120;
            Sabitler.ENERGY2_MIKTAR = 120;
            Sabitler.ENERGY3_MIKTAR = 0;
            // Four demand blocks of 64 each run from 684 to 940, where AKUMULATOR1 starts.
            // AKUMULATOR1 ends at 944, which is INFO1_ADRES.
            Sabitler.DEMAND1_ADRES = 684;
            Sabitler.DEMAND2_ADRES = 748;
            Sabitler.DEMAND3_ADRES = 812;
            Sabitler.DEMAND4_ADRES = 876;
            Sabitler.DEMAND5_ADRES = 0;
            Sabitler.DEMAND1_MIKTAR = 64;
            Sabitler.DEMAND2_MIKTAR = 64;
            Sabitler.DEMAND3_MIKTAR = 64;
            Sabitler.DEMAND4_MIKTAR = 64;
            Sabitler.DEMAND5_MIKTAR = 0;
            // Alarm status blocks: 960+120=1080, 1080+40=1120, 1120+120=1240, and 1240+120=1360,
            // where the three archive addresses start (1360, 1362, 1364). DOUBLE_SAYACLAR follows
            // at 1366 and ends at 1446.
            Sabitler.ALARM_DURUMLARI1_ADRES = 960;
            Sabitler.ALARM_DURUMLARI2_ADRES = 1080;
            Sabitler.ALARM_DURUMLARI3_ADRES = 1120;
            Sabitler.ALARM_DURUMLARI4_ADRES = 1240;
            Sabitler.ALARM_DURUMLARI1_MIKTAR = 120;
            Sabitler.ALARM_DURUMLARI2_MIKTAR = 40;
            Sabitler.ALARM_DURUMLARI3_MIKTAR = 120;
            Sabitler.ALARM_DURUMLARI4_MIKTAR = 120;
            Sabitler.AKUMULATOR1_ADRES = 940;
            Sabitler.AKUMULATOR2_ADRES = 950;
            Sabitler.AKUMULATOR3_ADRES = 1446;
            Sabitler.AKUMULATOR4_ADRES = 1448;
            // This block starts at AKUMULATOR3 and has length 12, so it covers AKUMULATOR3 (2) and
            // AKUMULATOR4 (10) together: 1446+12=1458, the start of ENERGY1. The FLAG_DI block has
            // the same start and the same length as AKUMULATOR3.
            Sabitler.AKUMULATOR_YENI_VERSIYON_ADRES = 1446;
            Sabitler.AKUMULATOR_FLAG_DI_ADRES = 1446;
            Sabitler.AKUMULATOR1_MIKTAR = 4;
            Sabitler.AKUMULATOR2_MIKTAR = 10;
            Sabitler.AKUMULATOR3_MIKTAR = 2;
            Sabitler.AKUMULATOR4_MIKTAR = 10;
            Sabitler.AKUMULATOR_YENI_VERSIYON_MIKTAR = 12;
            Sabitler.AKUMULATOR_FLAG_DI_MIKTAR = 2;
            Sabitler.LOGLAR_ADRES = 1698;
            Sabitler.LOGLAR_MIKTAR = 112;
            // TEMEL_AYARLAR1 ends at 2000+88=2088, which is ALARM_AYARLARI1_ADRES. Its range
            // therefore includes the addresses given below for ENERGY_AYARLARI, DIO_AYARLARI1,
            // BAUDRATE and KOLE_ID.
            Sabitler.TEMEL_AYARLAR1_ADRES = 2000;
            Sabitler.TEMEL_AYARLAR2_ADRES = 2250;
            Sabitler.TEMEL_AYARLAR_YENI_VERSIYON_ADRES = 2390;
            Sabitler.TEMEL_AYARLAR_STRING1_ADRES = 2266;
            Sabitler.TEMEL_AYARLAR_STRING2_ADRES = 2278;
            Sabitler.TEMEL_AYARLAR1_MIKTAR = 88;
            Sabitler.TEMEL_AYARLAR2_MIKTAR = 10;
            Sabitler.TEMEL_AYARLAR_YENI_VERSIYON_MIKTAR = 2;
            Sabitler.TEMEL_AYARLAR_STRING1_MIKTAR = 12;
            Sabitler.TEMEL_AYARLAR_STRING2_MIKTAR = 12;
            Sabitler.ALARM_AYARLARI1_ADRES = 2088;
            Sabitler.ALARM_AYARLARI2_ADRES = 2178;
            Sabitler.ALARM_AYARLARI1_MIKTAR = 90; 
            Sabitler.ALARM_AYARLARI2_MIKTAR = 72;
            // Settings chain: 2010+50=2060 (DIO_AYARLARI1), then 2060+24=2084 (BAUDRATE_ADRES).
            // Later, 2088+90=2178, 2178+72=2250, 2266+12=2278, 2278+12=2290, 2290+60=2350, and
            // 2350+40=2390.
            Sabitler.ENERGY_AYARLARI_ADRES = 2010;
            Sabitler.ENERGY_AYARLARI_MIKTAR = 50;
            Sabitler.DIO_AYARLARI1_ADRES = 2060;
            Sabitler.DIO_AYARLARI2_ADRES = 2290;
            Sabitler.DIO_AYARLARI1_MIKTAR = 24;
            Sabitler.DIO_AYARLARI2_MIKTAR = 60;
            Sabitler.AO_AYARLARI_ADRES = 2350;
            Sabitler.AO_AYARLARI_MIKTAR = 40;

            // There is no default label. A model string that matches no case, including null,
            // leaves the defaults above unchanged. Case labels compare whole strings exactly.
            switch (Data.portSettings.deviceModel)
            {
                // These four models use the default layout exactly as written. Each empty case
                // still needs its break, because C# does not let a case fall through into the next
                // one.
                case ("606100"):
                    break;
                case ("606101"):
                    break;
                case ("606102"):
                    break;
                case ("606103"):
                    break;
                case ("606400"):
                    // For this model, TEMEL_AYARLAR2 moves four up from the default 2250 and gets
                    // length 0, which makes it an empty block.
                    Sabitler.TEMEL_AYARLAR2_ADRES = 2254;
                    Sabitler.TEMEL_AYARLAR2_MIKTAR = 0;
                    break;
                case ("606110"):
                    // From DOUBLE_SAYACLAR on, every block sits 64 higher than the default (1366
                    // to 1430). DEMAND5 takes the freed range 1366 to 1430, since 1366+64=1430.
                    Sabitler.DOUBLE_SAYACLAR_ADRES = 1430;
                    Sabitler.DOUBLE_SAYACLAR_MIKTAR = 80;
                    // The live and harmonic blocks still end at 400: 0+80=80, 80+104=184,
                    // 184+4=188, 188+104=292, 292+4=296, and 296+104=400. ALARMLAR1 and the fields
                    // that follow can therefore keep their defaults.
                    Sabitler.ANLIK_DEGERLER1_ADRES = 0;
                    Sabitler.ANLIK_DEGERLER2_ADRES = 184;
                    Sabitler.ANLIK_DEGERLER3_ADRES = 292;
                    Sabitler.ANLIK_DEGERLER4_ADRES = 0;
                    Sabitler.ANLIK_DEGERLER5_ADRES = 0;
                    Sabitler.ANLIK_DEGERLER1_MIKTAR = 80;
                    Sabitler.ANLIK_DEGERLER2_MIKTAR = 4;
                    Sabitler.ANLIK_DEGERLER3_MIKTAR = 4;
                    Sabitler.ANLIK_DEGERLER4_MIKTAR = 0;
                    Sabitler.ANLIK_DEGERLER5_MIKTAR = 0;
                    Sabitler.HARMONIK1_ADRES = 80;
                    Sabitler.HARMONIK2_ADRES = 188;
                    Sabitler.HARMONIK3_ADRES = 296;
                    Sabitler.HARMONIK4_ADRES = 0;
                    Sabitler.HARMONIK1_MIKTAR = 104;
                    Sabitler.HARMONIK2_MIKTAR = 104;
                    Sabitler.HARMONIK3_MIKTAR = 104;
                    Sabitler.HARMONIK4_MIKTAR = 0;
                    Sabitler.ENERGY1_ADRES = 1522;
                    Sabitler.ENERGY2_ADRES = 1642;
                    Sabitler.ENERGY3_ADRES = 0;
                    Sabitler.ENERGY1_MIKTAR = 120;
                    Sabitler.ENERGY2_MIKTAR = 120;
                    Sabitler.ENERGY3_MIKTAR = 0;
                    Sabitler.DEMAND5_ADRES = 1366;
                    Sabitler.DEMAND5_MIKTAR = 64;
                    // These lines write the same values as the defaults. Editing the default lines
                    // above therefore does not change this model for these fields.
                    Sabitler.AKUMULATOR1_ADRES = 940; 
                    Sabitler.AKUMULATOR2_ADRES = 950;
                    Sabitler.AKUMULATOR3_ADRES = 1510;
                    Sabitler.AKUMULATOR4_ADRES = 1512;
                    // The new-version block covers AKUMULATOR3 and AKUMULATOR4 here too.
                    Sabitler.AKUMULATOR_YENI_VERSIYON_ADRES = 1510;
                    // The FLAG_DI block is emptied. AKUMULATOR_YENI_VERSIYON_MIKTAR is not written
                    // in this case, so it keeps the default 12, and 1510+12=1522 is the start of
                    // ENERGY1.
                    Sabitler.AKUMULATOR_FLAG_DI_ADRES = 0;
                    Sabitler.AKUMULATOR1_MIKTAR = 4;
                    Sabitler.AKUMULATOR2_MIKTAR = 10;
                    Sabitler.AKUMULATOR3_MIKTAR = 2;
                    Sabitler.AKUMULATOR4_MIKTAR = 10;
                    Sabitler.AKUMULATOR_FLAG_DI_MIKTAR = 0; 
                    // Logs follow the second energy block: 1642+120=1762, which is again 64 above
                    // the default 1698.
                    Sabitler.LOGLAR_ADRES = 1762;
                    Sabitler.LOGLAR_MIKTAR = 112;
                    break;
                case ("606120"):
                    // This model uses five live-value blocks and four harmonic blocks. From 230 on
                    // they sit end to end: 230+42=272, 272+132=404 (ANLIK_DEGERLER5), and
                    // 404+2=406.
                    Sabitler.ANLIK_DEGERLER1_ADRES = 0;
                    Sabitler.ANLIK_DEGERLER2_ADRES = 84;
                    Sabitler.ANLIK_DEGERLER3_ADRES = 154;
                    Sabitler.ANLIK_DEGERLER4_ADRES = 230;
                    Sabitler.ANLIK_DEGERLER5_ADRES = 404;
                    Sabitler.ANLIK_DEGERLER1_MIKTAR = 24;
                    Sabitler.ANLIK_DEGERLER2_MIKTAR = 10;
                    Sabitler.ANLIK_DEGERLER3_MIKTAR = 10;
                    Sabitler.ANLIK_DEGERLER4_MIKTAR = 42;
                    Sabitler.ANLIK_DEGERLER5_MIKTAR = 2;
                    Sabitler.HARMONIK1_ADRES = 24;
                    Sabitler.HARMONIK2_ADRES = 94;
                    Sabitler.HARMONIK3_ADRES = 164;
                    Sabitler.HARMONIK4_ADRES = 272;
                    Sabitler.HARMONIK1_MIKTAR = 60;
                    Sabitler.HARMONIK2_MIKTAR = 60;
                    Sabitler.HARMONIK3_MIKTAR = 60;
                    Sabitler.HARMONIK4_MIKTAR = 132;
                    // Alarms move to 406, right after ANLIK_DEGERLER5, and SAYACLAR1 moves to 410.
                    // Its length shrinks to 106 so that 410+106=516 still meets the default
                    // SAYACLAR2. Fields not written here, such as demand, energy and logs, keep
                    // their defaults.
                    Sabitler.ALARMLAR1_ADRES = 406;
                    Sabitler.ALARMLAR1_MIKTAR = 4;
                    Sabitler.SAYACLAR1_ADRES = 410;
                    Sabitler.SAYACLAR2_ADRES = 516;
                    Sabitler.SAYACLAR3_ADRES = 628;
                    Sabitler.SAYACLAR1_MIKTAR = 106;
                    Sabitler.SAYACLAR2_MIKTAR = 112;
                    Sabitler.SAYACLAR3_MIKTAR = 56;
                    break;
                // Both model strings reach the same assignments, because stacked labels with no
                // statements between them share one case block.
                case ("606130"):
                case ("606131"):
                    // Most measurement blocks in this case sit 220 below the defaults, for example
                    // DEMAND1 at 684-220=464 and ALARM_DURUMLARI1 at 960-220=740. DOUBLE_SAYACLAR
                    // grows from 80 to 120, so the blocks after it are only 180 lower:
                    // 1146+120=1266 (AKUMULATOR3).
                    Sabitler.DOUBLE_SAYACLAR_ADRES = 1146;
                    Sabitler.DOUBLE_SAYACLAR_MIKTAR = 120;
                    Sabitler.BAUDRATE_ADRES = 2104;
                    Sabitler.KOLE_ID_ADRES = 2106;
                    Sabitler.TARIH_SAAT_ADRES = 728;
                    Sabitler.INFO1_ADRES = 724;
                    Sabitler.INFO2_ADRES = 2280;
                    Sabitler.FIRMWARE_ADRES = 2282;
                    Sabitler.SAATLIK_ARSIV_ADRES = 1140;
                    Sabitler.GUNLUK_ARSIV_ADRES = 1142;
                    Sabitler.AYLIK_ARSIV_ADRES = 1144;
                    // All three counter blocks become empty for these models: both address and
                    // length are 0.
                    Sabitler.SAYACLAR1_ADRES = 0;
                    Sabitler.SAYACLAR2_ADRES = 0;
                    Sabitler.SAYACLAR3_ADRES = 0;
                    Sabitler.SAYACLAR1_MIKTAR = 0;
                    Sabitler.SAYACLAR2_MIKTAR = 0;
                    Sabitler.SAYACLAR3_MIKTAR = 0;
                    // A third energy block is added here: 1278+120=1398, 1398+120=1518, and
                    // 1518+120=1638, which is LOGLAR_ADRES.
                    Sabitler.ENERGY1_ADRES = 1278;
                    Sabitler.ENERGY2_ADRES = 1398;
                    Sabitler.ENERGY3_ADRES = 1518;
                    Sabitler.ENERGY1_MIKTAR = 120;
                    Sabitler.ENERGY2_MIKTAR = 120;
                    Sabitler.ENERGY3_MIKTAR = 120;
                    Sabitler.DEMAND1_ADRES = 464;
                    Sabitler.DEMAND2_ADRES = 528;
                    Sabitler.DEMAND3_ADRES = 592;
                    Sabitler.DEMAND4_ADRES = 656;
                    Sabitler.DEMAND5_ADRES = 0;
                    Sabitler.DEMAND1_MIKTAR = 64;
                    Sabitler.DEMAND2_MIKTAR = 64;
                    Sabitler.DEMAND3_MIKTAR = 64;
                    Sabitler.DEMAND4_MIKTAR = 64;
                    Sabitler.DEMAND5_MIKTAR = 0;
                    Sabitler.ALARM_DURUMLARI1_ADRES = 740;
                    Sabitler.ALARM_DURUMLARI2_ADRES = 860;
                    Sabitler.ALARM_DURUMLARI3_ADRES = 900;
                    Sabitler.ALARM_DURUMLARI4_ADRES = 1020;
                    Sabitler.ALARM_DURUMLARI1_MIKTAR = 120;
                    Sabitler.ALARM_DURUMLARI2_MIKTAR = 40;
                    Sabitler.ALARM_DURUMLARI3_MIKTAR = 120;
                    Sabitler.ALARM_DURUMLARI4_MIKTAR = 120;
                    Sabitler.AKUMULATOR1_ADRES = 720;
                    Sabitler.AKUMULATOR2_ADRES = 730;
                    Sabitler.AKUMULATOR3_ADRES = 1266;
                    Sabitler.AKUMULATOR4_ADRES = 1268;
                    // Both the new-version block and the FLAG_DI block are emptied for these
                    // models.
                    Sabitler.AKUMULATOR_YENI_VERSIYON_ADRES = 0;
                    Sabitler.AKUMULATOR_FLAG_DI_ADRES = 0;
                    Sabitler.AKUMULATOR1_MIKTAR = 4;
                    Sabitler.AKUMULATOR2_MIKTAR = 10;
                    Sabitler.AKUMULATOR3_MIKTAR = 2;
                    Sabitler.AKUMULATOR4_MIKTAR = 10;
                    Sabitler.AKUMULATOR_YENI_VERSIYON_MIKTAR = 0;
                    Sabitler.AKUMULATOR_FLAG_DI_MIKTAR = 0; 
                    Sabitler.LOGLAR_ADRES = 1638;
                    Sabitler.LOGLAR_MIKTAR = 112;
                    // The settings addresses sit 20 above the defaults (2084 to 2104, 2250 to
                    // 2270, 2390 to 2410). TEMEL_AYARLAR1 grows by the same 20 to 108, so
                    // 2000+108=2108 still ends at ALARM_AYARLARI1.
                    Sabitler.TEMEL_AYARLAR1_ADRES = 2000;
                    Sabitler.TEMEL_AYARLAR2_ADRES = 2270;
                    Sabitler.TEMEL_AYARLAR_YENI_VERSIYON_ADRES = 2410;
                    Sabitler.TEMEL_AYARLAR_STRING1_ADRES = 2286;
                    Sabitler.TEMEL_AYARLAR_STRING2_ADRES = 2298;
                    Sabitler.TEMEL_AYARLAR1_MIKTAR = 108;
                    Sabitler.TEMEL_AYARLAR2_MIKTAR = 10;
                    Sabitler.TEMEL_AYARLAR_YENI_VERSIYON_MIKTAR = 2;
                    Sabitler.TEMEL_AYARLAR_STRING1_MIKTAR = 12;
                    Sabitler.TEMEL_AYARLAR_STRING2_MIKTAR = 12;
                    Sabitler.ALARM_AYARLARI1_ADRES = 2108;
                    Sabitler.ALARM_AYARLARI2_ADRES = 2198;
                    Sabitler.ALARM_AYARLARI1_MIKTAR = 90;
                    Sabitler.ALARM_AYARLARI2_MIKTAR = 72;
                    Sabitler.ENERGY_AYARLARI_ADRES = 2010;
                    // ENERGY_AYARLARI also grows by 20 to 70, so 2010+70=2080 meets the moved
                    // DIO_AYARLARI1.
                    Sabitler.ENERGY_AYARLARI_MIKTAR = 70; 
                    Sabitler.DIO_AYARLARI1_ADRES = 2080;
                    Sabitler.DIO_AYARLARI2_ADRES = 2310;
                    Sabitler.DIO_AYARLARI1_MIKTAR = 24;
                    Sabitler.DIO_AYARLARI2_MIKTAR = 60;
                    Sabitler.AO_AYARLARI_ADRES = 2370;
                    Sabitler.AO_AYARLARI_MIKTAR = 40;
                    break;
            }
        }
        /// <summary>
        /// The struct holds only static fields, so its values are shared by the whole program and
        /// no instance is needed or used. Getir rewrites them, so values read before a call can
        /// change after it.
        /// </summary>
        public struct Sabitler
        {
            /// <summary>
            /// Addresses are ushort (0 to 65535) and lengths are byte. A constant length above 255
            /// would not compile in the assignments above.
            /// </summary>
            public static ushort DOUBLE_SAYACLAR_ADRES;
            public static byte DOUBLE_SAYACLAR_MIKTAR;
            /// <summary>
            /// Getir does not assign these five flags. They stay false, the static default, until
            /// code elsewhere sets them.
            /// </summary>
            public static bool YENI_VERSIYON_MU;
            public static bool FLAGS_DI;
            public static bool DBL_COUNTER;
            public static bool DIO_LOGLAR;
            public static bool BAUDREATE_115200;
            public static ushort BAUDRATE_ADRES;
            public static ushort KOLE_ID_ADRES;
            public static ushort TARIH_SAAT_ADRES;
            public static ushort INFO1_ADRES;
            public static ushort INFO2_ADRES;
            public static ushort FIRMWARE_ADRES;

            public static ushort SAATLIK_ARSIV_ADRES;
            public static ushort GUNLUK_ARSIV_ADRES;
            public static ushort AYLIK_ARSIV_ADRES;
            public static ushort ANLIK_DEGERLER1_ADRES;
            public static ushort ANLIK_DEGERLER2_ADRES;
            public static ushort ANLIK_DEGERLER3_ADRES;
            public static ushort ANLIK_DEGERLER4_ADRES;
            public static ushort ANLIK_DEGERLER5_ADRES;
            public static byte ANLIK_DEGERLER1_MIKTAR;
            public static byte ANLIK_DEGERLER2_MIKTAR;
            public static byte ANLIK_DEGERLER3_MIKTAR;
            public static byte ANLIK_DEGERLER4_MIKTAR;
            public static byte ANLIK_DEGERLER5_MIKTAR;
            public static ushort HARMONIK1_ADRES;
            public static ushort HARMONIK2_ADRES;
            public static ushort HARMONIK3_ADRES;
            public static ushort HARMONIK4_ADRES;
            public static byte HARMONIK1_MIKTAR;
            public static byte HARMONIK2_MIKTAR;
            public static byte HARMONIK3_MIKTAR;
            public static byte HARMONIK4_MIKTAR;
            public static ushort ALARMLAR1_ADRES;
            public static byte ALARMLAR1_MIKTAR;
            public static ushort SAYACLAR1_ADRES;
            public static ushort SAYACLAR2_ADRES;
            public static ushort SAYACLAR3_ADRES;
            public static byte SAYACLAR1_MIKTAR;
            public static byte SAYACLAR2_MIKTAR;
            public static byte SAYACLAR3_MIKTAR;
            public static ushort ENERGY1_ADRES;
            public static ushort ENERGY2_ADRES;
            public static ushort ENERGY3_ADRES;
            public static byte ENERGY1_MIKTAR;
            public static byte ENERGY2_MIKTAR;
            public static byte ENERGY3_MIKTAR;
            public static ushort DEMAND1_ADRES;
            public static ushort DEMAND2_ADRES;
            public static ushort DEMAND3_ADRES;
            public static ushort DEMAND4_ADRES;
            public static ushort DEMAND5_ADRES;
            public static byte DEMAND1_MIKTAR;
            public static byte DEMAND2_MIKTAR;
            public static byte DEMAND3_MIKTAR;
            public static byte DEMAND4_MIKTAR;
            public static byte DEMAND5_MIKTAR;
            public static ushort ALARM_DURUMLARI1_ADRES;
            public static ushort ALARM_DURUMLARI2_ADRES;
            public static ushort ALARM_DURUMLARI3_ADRES;
            public static ushort ALARM_DURUMLARI4_ADRES;
            public static byte ALARM_DURUMLARI1_MIKTAR;
            public static byte ALARM_DURUMLARI2_MIKTAR;
            public static byte ALARM_DURUMLARI3_MIKTAR;
            public static byte ALARM_DURUMLARI4_MIKTAR;
            public static ushort AKUMULATOR1_ADRES;
            public static ushort AKUMULATOR2_ADRES;
            public static ushort AKUMULATOR3_ADRES;
            public static ushort AKUMULATOR4_ADRES;

            public static ushort AKUMULATOR_YENI_VERSIYON_ADRES;
            public static ushort AKUMULATOR_FLAG_DI_ADRES;
            public static byte AKUMULATOR1_MIKTAR;
            public static byte AKUMULATOR2_MIKTAR;
            public static byte AKUMULATOR3_MIKTAR;
            public static byte AKUMULATOR4_MIKTAR;
            public static byte AKUMULATOR_YENI_VERSIYON_MIKTAR;
            public static byte AKUMULATOR_FLAG_DI_MIKTAR;
            public static ushort LOGLAR_ADRES;
            public static byte LOGLAR_MIKTAR;
            public static ushort TEMEL_AYARLAR1_ADRES;
            public static ushort TEMEL_AYARLAR2_ADRES;
            public static ushort TEMEL_AYARLAR_YENI_VERSIYON_ADRES;
            public static ushort TEMEL_AYARLAR_STRING1_ADRES;
            public static ushort TEMEL_AYARLAR_STRING2_ADRES;
            public static byte TEMEL_AYARLAR1_MIKTAR;
            public static byte TEMEL_AYARLAR2_MIKTAR;
            public static byte TEMEL_AYARLAR_YENI_VERSIYON_MIKTAR;
            public static byte TEMEL_AYARLAR_STRING1_MIKTAR;
            public static byte TEMEL_AYARLAR_STRING2_MIKTAR;
            public static ushort ALARM_AYARLARI1_ADRES;
            public static ushort ALARM_AYARLARI2_ADRES;
            public static byte ALARM_AYARLARI1_MIKTAR;
            public static byte ALARM_AYARLARI2_MIKTAR;
            public static ushort ENERGY_AYARLARI_ADRES;
            public static byte ENERGY_AYARLARI_MIKTAR;
            public static ushort DIO_AYARLARI1_ADRES;
            public static ushort DIO_AYARLARI2_ADRES;
            public static byte DIO_AYARLARI1_MIKTAR;
            public static byte DIO_AYARLARI2_MIKTAR;
            public static ushort AO_AYARLARI_ADRES;
            public static byte AO_AYARLARI_MIKTAR;

        }
    }
}
