using System;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Excel = Microsoft.Office.Interop.Excel;

namespace ElroVio
{
    /// <summary>
    /// Pencerelerin ortak kullandığı yardımcılar: görsel ağaçta arama, pencereyi öne getirme,
    /// register adresini metne çevirme ve cihaz yazılım sürümüne göre özellik bayrakları.
    /// </summary>
    class Utils
    {
        /// <summary>
        /// Yazılım sürümü major*100 + minor olarak okunur; 215, 2.15 demektir. Her bayrak, açıldığı
        /// sürümden itibaren geçerlidir.
        /// </summary>
        public const uint VERSIYON_BAUDRATE_115200 = 110;
        public const uint VERSIYON_FLAGS_DI = 120;
        public const uint VERSIYON_DBL_COUNTER = 130;
        public const uint VERSIYON_DIO_LOGLAR = 140;
        public const uint VERSIYON_YENI = 200;

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(int hwnd);

        /// <summary>
        /// Verilen elemanın altında, istenen tipteki ilk elemanı derinlik öncelikli arar. Yolda
        /// her FrameworkElement'in şablonu uygulanır; böylece henüz gösterilmemiş sekmelerdeki
        /// listelerin grup panelleri de bulunur.
        /// </summary>
        public static Visual GetDescendantByType(Visual element, Type type)
        {
            if (element == null)
            {
                return null;
            }
            if (element.GetType() == type)
            {
                return element;
            }
            Visual foundElement = null;
            if (element is FrameworkElement)
            {
                (element as FrameworkElement).ApplyTemplate();
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                Visual visual = VisualTreeHelper.GetChild(element, i) as Visual;
                foundElement = GetDescendantByType(visual, type);
                if (foundElement != null)
                {
                    break;
                }
            }
            return foundElement;
        }

        /// <summary>
        /// Sıfır tabanlı register numarasını, listelerde ve rwd tablolarında kullanılan 4xxxx
        /// adresine çevirir: 0 "40001" olur.
        /// </summary>
        public static string strAdres(ushort adres)
        {
            return (adres + 40001).ToString();
        }

        /// <summary>
        /// Cihazın yazılım sürümünü okur ve sürüme bağlı özellik bayraklarını ayarlar. Okuma
        /// başarısız olursa bayrakların hepsi kapalı kalır.
        /// </summary>
        public static void VersiyonKontrol(MainWindow mWin)
        {
            uint versiyon;
            RegisterOku(mWin.rwd, OzelDurumlar.Sabitler.FIRMWARE_ADRES, out versiyon);
            OzelDurumlar.Sabitler.BAUDREATE_115200 = versiyon >= VERSIYON_BAUDRATE_115200;
            OzelDurumlar.Sabitler.FLAGS_DI = versiyon >= VERSIYON_FLAGS_DI;
            OzelDurumlar.Sabitler.DBL_COUNTER = versiyon >= VERSIYON_DBL_COUNTER;
            OzelDurumlar.Sabitler.DIO_LOGLAR = versiyon >= VERSIYON_DIO_LOGLAR;
            OzelDurumlar.Sabitler.YENI_VERSIYON_MU = versiyon >= VERSIYON_YENI;
        }

        /// <summary>
        /// Cihaz zamanı 1970-01-01'den beri geçen saniyedir ve yerel saat olarak okunur
        /// (MainWindow.FillDynamicData'daki datetime kuralı). Gösterim biçimi iki dilde aynıdır.
        /// </summary>
        public static readonly DateTime CIHAZ_ZAMAN_BASLANGIC = new DateTime(1970, 1, 1, 0, 0, 0, 0, DateTimeKind.Local);
        public const string ZAMAN_BICIMI = "dd.MM.yyyy HH:mm:ss";

        /// <summary>
        /// Bir arşiv kaydı 10 register'dır (zaman ve dört float); en çok 12 kayıt (120 register)
        /// bir istekte okunur.
        /// </summary>
        public const int ARSIV_KAYIT_REGISTER = 10;
        public const int ARSIV_BLOK_KAYIT = 12;

        /// <summary>
        /// Arşivi okur. adres'teki register çifti göstergedir: üst word kayıtların ilk register'ı,
        /// alt word kayıt sayısı. Okuma başarısızsa null, kayıt yoksa boş liste döner. TCP'de
        /// okuma, cihaz istisna ile yanıt verse de true döndüğünden, gereken anahtarların
        /// tablolarda olup olmadığına da bakılır.
        /// </summary>
        public static List<ArsivKaydi> ArsivOku(NorvetroComRWD rwd, ushort adres)
        {
            uint gosterge;
            if (!RegisterOku(rwd, adres, out gosterge))
            {
                return null;
            }
            ushort ilkRegister = (ushort)(gosterge >> 16);
            int kayitSayisi = (int)(gosterge & 0xFFFF);
            List<ArsivKaydi> kayitlar = new List<ArsivKaydi>();
            while (kayitlar.Count < kayitSayisi)
            {
                int blokKayit = Math.Min(kayitSayisi - kayitlar.Count, ARSIV_BLOK_KAYIT);
                ushort blokAdres = (ushort)(ilkRegister + kayitlar.Count * ARSIV_KAYIT_REGISTER);
                if (!rwd.ReadDefaultSettings(blokAdres, (byte)(blokKayit * ARSIV_KAYIT_REGISTER)))
                {
                    return null;
                }
                for (int k = 0; k < blokKayit; k++)
                {
                    ushort r = (ushort)(blokAdres + k * ARSIV_KAYIT_REGISTER);
                    uint saniye;
                    if (!rwd.intRegs.TryGetValue(strAdres(r), out saniye))
                    {
                        return null;
                    }
                    kayitlar.Add(new ArsivKaydi
                    {
                        Zaman = CIHAZ_ZAMAN_BASLANGIC.AddSeconds(saniye),
                        AktifAlinan = rwd.floatRegs[strAdres((ushort)(r + 2))],
                        AktifVerilen = rwd.floatRegs[strAdres((ushort)(r + 4))],
                        Enduktif = rwd.floatRegs[strAdres((ushort)(r + 6))],
                        Kapasitif = rwd.floatRegs[strAdres((ushort)(r + 8))]
                    });
                }
            }
            return kayitlar;
        }

        /// <summary>
        /// adres'teki register çiftini uint32 olarak okur. TCP'de okuma, cihaz istisna ile yanıt
        /// verse de true döndüğünden değerin intRegs'te olup olmadığına da bakılır.
        /// </summary>
        public static bool RegisterOku(NorvetroComRWD rwd, ushort adres, out uint deger)
        {
            deger = 0;
            return rwd.ReadDefaultSettings(adres, 2) && rwd.intRegs.TryGetValue(strAdres(adres), out deger);
        }

        /// <summary>
        /// Başarısız bir okuma/yazmanın uyarı metni: seri hatta rwd.modbusStatus; TCP'de durum
        /// OnException ile durum çubuğuna geldiğinden dil kaynağındaki genel metin.
        /// </summary>
        public static string HataMetni(NorvetroComRWD rwd, ResourceManager rm, CultureInfo ci)
        {
            return Data.tcpSettings.cnnTCP ? rm.GetString("msgIletisimHata", ci) : rwd.modbusStatus;
        }

        /// <summary>
        /// Arşiv pencerelerinin (saatlik, günlük, aylık) ortak metinleri: sütun başlıkları ve
        /// düğmeler.
        /// </summary>
        public static void ArsivMetinleri(ListView lv, Button btnArsivAl, Button btnExcelAktar, Button btnExit, ResourceManager rm, CultureInfo ci)
        {
            GridView grd = (GridView)lv.View;
            grd.Columns[0].Header = rm.GetString("colArsiv0", ci);
            grd.Columns[1].Header = rm.GetString("colArsiv1", ci);
            grd.Columns[2].Header = rm.GetString("colArsiv2", ci);
            grd.Columns[3].Header = rm.GetString("colArsiv3", ci);
            grd.Columns[4].Header = rm.GetString("colArsiv4", ci);
            btnArsivAl.Content = rm.GetString("btnArsivAl", ci);
            btnExcelAktar.Content = rm.GetString("cntExcelAktar", ci);
            btnExit.Content = rm.GetString("btnExit", ci);
        }

        /// <summary>
        /// Arşiv pencerelerinin btnArsivAl'ı: arşivi okur, her kaydı gösterilecek metinler olarak
        /// listeye koyar ve kayıt varsa Excel düğmesini açar. Okuma başarısızsa ya da kayıt yoksa
        /// uyarır ve listeyi boşaltır.
        /// </summary>
        public static void ArsivListele(NorvetroComRWD rwd, ushort adres, ListView lv, Button btnExcelAktar, Window sahip, ResourceManager rm, CultureInfo ci)
        {
            List<ArsivKaydi> kayitlar = ArsivOku(rwd, adres);
            List<string[]> satirlar = new List<string[]>();
            if (kayitlar == null)
            {
                Metodlar.AlertGoster(HataMetni(rwd, rm, ci), Brushes.DarkRed, sahip);
            }
            else if (kayitlar.Count == 0)
            {
                Metodlar.AlertGoster(rm.GetString("msgArsivBos", ci), Brushes.DarkRed, sahip);
            }
            else
            {
                foreach (ArsivKaydi k in kayitlar)
                {
                    satirlar.Add(new string[]
                    {
                        k.Zaman.ToString(ZAMAN_BICIMI, ci),
                        string.Format(ci, "{0:#,0.0}", k.AktifAlinan),
                        string.Format(ci, "{0:#,0.0}", k.AktifVerilen),
                        string.Format(ci, "{0:#,0.0}", k.Enduktif),
                        string.Format(ci, "{0:#,0.0}", k.Kapasitif)
                    });
                }
            }
            lv.ItemsSource = satirlar;
            btnExcelAktar.IsEnabled = satirlar.Count > 0;
        }

        /// <summary>
        /// Arşiv listesini, başlıklarıyla, MainWindow.ExcelExport gibi yeni bir Excel çalışma
        /// kitabına yazar ve gösterir. Excel'in kurulu olmaması dahil her hata mesaj kutusunda
        /// biter.
        /// </summary>
        public static void ArsivExcelAktar(ListView lv, ResourceManager rm, CultureInfo ci)
        {
            try
            {
                Excel.Application excelApp = new Excel.Application();
                Excel.Workbook excelWorkBook = excelApp.Workbooks.Add(Excel.XlSheetType.xlWorksheet);
                Excel.Worksheet excelSheet = (Excel.Worksheet)excelWorkBook.ActiveSheet;
                GridView grd = (GridView)lv.View;
                Excel.Range range = excelSheet.get_Range("a1", "e1");
                range.EntireRow.Font.Bold = true;
                // Metin biçimi, yazılan tarih ve sayıların Excel'ce yeniden yorumlanmasını önler.
                range.EntireColumn.NumberFormat = "@";
                range.EntireColumn.HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;
                for (int j = 0; j < grd.Columns.Count; j++)
                {
                    excelSheet.Cells[1, j + 1] = grd.Columns[j].Header;
                }
                int i = 1;
                foreach (string[] satir in lv.Items)
                {
                    i++;
                    for (int j = 0; j < satir.Length; j++)
                    {
                        excelSheet.Cells[i, j + 1] = satir[j];
                    }
                }
                excelSheet.Columns.AutoFit();
                excelApp.Visible = true;
                SetForegroundWindow(excelApp.Hwnd);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, rm.GetString("Caution", ci), MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }
    }

    /// <summary>
    /// Arşivden okunan bir kayıt: zaman ve dört enerji (aktif alınan, aktif verilen, endüktif,
    /// kapasitif).
    /// </summary>
    public class ArsivKaydi
    {
        public DateTime Zaman { get; set; }
        public float AktifAlinan { get; set; }
        public float AktifVerilen { get; set; }
        public float Enduktif { get; set; }
        public float Kapasitif { get; set; }
    }
}
