using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;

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
            uint versiyon = 0;
            if (mWin.rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.FIRMWARE_ADRES, 2))
            {
                mWin.rwd.intRegs.TryGetValue(strAdres(OzelDurumlar.Sabitler.FIRMWARE_ADRES), out versiyon);
            }
            OzelDurumlar.Sabitler.BAUDREATE_115200 = versiyon >= VERSIYON_BAUDRATE_115200;
            OzelDurumlar.Sabitler.FLAGS_DI = versiyon >= VERSIYON_FLAGS_DI;
            OzelDurumlar.Sabitler.DBL_COUNTER = versiyon >= VERSIYON_DBL_COUNTER;
            OzelDurumlar.Sabitler.DIO_LOGLAR = versiyon >= VERSIYON_DIO_LOGLAR;
            OzelDurumlar.Sabitler.YENI_VERSIYON_MU = versiyon >= VERSIYON_YENI;
        }
    }
}
