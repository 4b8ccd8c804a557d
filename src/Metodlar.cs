using MessageBox = System.Windows.MessageBox;
using Path = System.IO.Path;
using Color = System.Windows.Media.Color;
using Point = System.Windows.Point;
using System;
using System.Data;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Windows.Media;
using System.Resources;
using System.Reflection;
using Excel = Microsoft.Office.Interop.Excel;


namespace ElroVio
{
    /// <summary>
    /// Static helpers shared by the windows for mapping list positions, status bars, enabling
    /// controls and adapting screens to older firmware flags.
    /// </summary>
    class Metodlar
    {
        /// <summary>
        /// Log Kanalını, comboBox için indise çevirir.
        /// </summary>
        /// <param name="gelenDeger">Log Kanalı</param>
        /// <returns>comoboBox indisi</returns>
        public static int logKanalToIndeks(int gelenDeger)
        {
            int sayac=1;
            // Enum.GetValues yields values sorted by their numeric value, not by declaration
            // order, so positions follow that sorting.
            foreach (var logno in Enum.GetValues(typeof(Data.LOG_KANAL)))
            {
                if ((int)logno == gelenDeger)
                {
                    return sayac;
                }
                sayac++;
            }
            return -1;
        }

        /// <summary>
        /// baudRateListe'deki tipi comboBox indise çevirir.
        /// ComboBox o tipi listesindeki sıradaki numaranın indisine göre çalışır.
        /// indexto0yap'sız halini kullanmak için, ornek: 0 girince 1 yerine 0 yapabilmek için kullanılıyor
        /// aksi takdirde indeks 1 kayıyor.
        /// </summary>
        /// <param name="gelenDeger">BaudRateListe tipi</param>
        /// <returns>comboBox indisi</returns>
        public static int baudRateToIndeks(int gelenDeger)
        {
            int sayac = 0;
            foreach (var baudno in Enum.GetValues(typeof(Data.baudRateListe)))
            {
                if ((int)baudno == gelenDeger)
                {
                    return sayac;
                }
                sayac++;
            }
            return -1;
        }

        /// <summary>
        /// Seçilen comboBox indisini, baudRate değerine çevirir.
        /// Bunun tercih edilme sebebi, direk dönüştürme yapıldıgında indis math.pow(2,x) (2 üzeri x) şeklinde dönüştürülüyor.
        /// Böylece indis olarak giriyoruz, skoruz bizden baud rate üretiyor.
        /// Sadece baudRateListe (Sabit.cs) enumundaki degerleri dönüştürür, bu degerlerden daha fazlası dönüştürülemiyor.
        /// </summary>
        /// <param name="gelenIndeks"></param>
        /// <returns></returns>
        public static int indeksToBaudRate(int gelenIndeks)
        {
            int sayac = 0;
            foreach (var baudno in Enum.GetValues(typeof(Data.baudRateListe)))
            {
                if (sayac == gelenIndeks)
                {
                    return (int)baudno;
                }
                sayac++;
            }
            return -1;
        }

        /// <summary>
        /// Bu metod, verilen model ismini modelNo listesinde gezerek indis olarak döndürür.
        /// Böylece plugin konstruktoruna dogru indis göndermiş oluyor.
        /// </summary>
        /// <param name="model"></param>
        /// <returns>modelNo'daki indisi</returns>
        public static int modelSiraGetir(string model)
        {
            int sayac = 0;
            foreach (var modelismi in typeof(Data.modelNo).GetFields())
            {
                if (modelismi.GetValue(null).ToString() == model)
                {
                    return sayac;
                }
                sayac++;
            }      
            return -1;
        }

        /// <summary>
        /// Alert Penceresi ile mesaj gösteriliyor.
        /// </summary>
        /// <param name="mesaj">Pencerede gösterilen mesaj</param>
        /// <param name="renk">Çerçeve rengi</param>
        /// <param name="sahip">Ebeveyn Pencere</param>
        public static void AlertGoster(string mesaj, System.Windows.Media.Brush renk, System.Windows.Window sahip)
        {
            if (sahip != null)
            {
                alertWindow alertWin = new alertWindow();
                alertWin.lblAlertMessage.Text = mesaj;
                alertWin.BorderBrush = renk;
                alertWin.Owner = sahip;
                alertWin.ShowDialog();
            }
        }

        /// <summary>
        /// Hata, Uyarı, Başarı Durumlarındaki bildirimler gizleniyor.
        /// Default mod'a dönülüyor.
        /// </summary>
        /// <param name="mWin">MainWindow</param>
        /// <param name="setWin">setWindow</param>
        public static void StatusBarReset(MainWindow mWin, setWindow setWin = null)
        {
            if (mWin != null)
            {
                //Ana Sayfa
                mWin.lblStatus.Text = "";
                mWin.statusMain.Background = Brushes.Snow;
            }
            if (setWin != null)
            {
                // Ayarlar Sayfası
                setWin.lblStatusAyarlar.Text = "";
                setWin.statusAyarlar.Background = Brushes.Snow;
            }
        }

        /// <summary>
        /// Hata, Uyarı veya Başarılı Durumlarına Göre Yazı ve Arkaplan Rengi Değiştiriliyor.
        /// Başarı: Yeşil, Hata ise Kırmızı
        /// </summary>
        /// <param name="mesaj">Gösterilecek Mesaj</param>
        /// <param name="yaziRengi">Yazı Rengi</param>
        /// <param name="arkaplanRengi">Arkaplan Rengi</param>
        /// <param name="mWin">MainWindow</param>
        /// <param name="setWin">setWindow</param>
        public static void StatusBarAlert(string mesaj, Brush yaziRengi, Brush arkaplanRengi, MainWindow mWin, setWindow setWin = null)
        {
            if (mWin != null)
            {
                //Ana Sayfa
                mWin.lblStatus.Text = mesaj;
                mWin.statusMain.Background = arkaplanRengi;
                mWin.lblStatus.Foreground = yaziRengi;
                mWin.TimerStatus.Start();
            }
            if (setWin != null)
            {
                // Ayarlar Sayfası
                setWin.lblStatusAyarlar.Text = mesaj;
                setWin.statusAyarlar.Background = arkaplanRengi;
                setWin.lblStatusAyarlar.Foreground = yaziRengi;
                setWin.TimerStatusAyarlar.Start();
            }
        }

        /// <summary>
        /// MainWindow'daki comPort arayüzünü değiştirir. Port durumlarındaki renklendirmeye göre de calisir.
        /// </summary>
        /// <param name="fgRenk">Yazı Rengi</param>
        /// <param name="bgRenk">Arkaplan Rengi</param>
        /// <param name="mWin">MainWindow</param>
        public static void PortGorunum(Brush fgRenk, Brush bgRenk, MainWindow mWin)
        {
            mWin.lblPortStatus.Foreground = fgRenk;
            mWin.statusPort.Background = bgRenk;
        }

        /// <summary>
        /// Bağlantı durumuna göre MainWindow'da verilen arayüzlerin aktiflik durumlarını değiştirir.
        /// </summary>
        /// <param name="acik"></param>
        /// <param name="kapali"></param>
        /// <param name="mWin"></param>
        public static void BaglantiGorunum(bool acik, bool kapali, MainWindow mWin)
        {
            mWin.DeviceModel.IsEnabled = kapali;
            mWin.CnnSettings.IsEnabled = kapali;
            mWin.OpenConnection.IsEnabled = kapali;
            mWin.CloseConnection.IsEnabled = acik;
            mWin.Sorgu.IsEnabled = acik;
            mWin.cntOpenConnection.IsEnabled = kapali;
            mWin.cntCloseConnection.IsEnabled = acik;
        }

        /// <summary>
        /// Sorgu durumuna göre MainWindow['da verilen arayüzlerin aktiflik durumlarını değiştirir.
        /// </summary>
        /// <param name="acik"></param>
        /// <param name="kapali"></param>
        /// <param name="mWin"></param>
        public static void SorguGorunum(bool acik, bool kapali, MainWindow mWin)
        {
            mWin.sorguWin.btnStart.IsEnabled = kapali;
            mWin.sorguWin.btnStop.IsEnabled = acik;
            mWin.cntSorguStart.IsEnabled = kapali;
            mWin.sorguWin.numSorguStep.IsEnabled = kapali;
            mWin.cntSorguStop.IsEnabled = acik;
            mWin.DeviceSettings.IsEnabled = acik;
            mWin.Arsiv.IsEnabled = acik;
        }

        /// <summary>
        /// Nesnelerin margin oranları güncelleniyor.
        /// </summary>
        /// <param name="nesne">Control nesnesi</param>
        /// <param name="deger">Eklenilecek deger</param>
        /// <param name="kenar">Hangi yönde margin artışı</param>
        public static void MarginAyarla(System.Windows.Controls.Control nesne, double deger, string kenar)
        {
            Thickness kalinlik = nesne.Margin;
            switch (kenar)
            {
                case "ust":
                    kalinlik.Top = deger;
                    break;
                case "alt":
                    kalinlik.Bottom = deger;
                    break;
                case "sol":
                    kalinlik.Left = deger;
                    break;
                case "sag":
                    kalinlik.Right = deger;
                    break;
            }
            nesne.Margin = kalinlik;
        }

        /// <summary>
        /// Verilen Nesnelerde margin ayarlamacası yapıyor.
        /// Margin da manual olarak ayarlanabiliyor. Margin ayarlamasını kapatmaya kolaylık sağlıyor.
        /// </summary>
        /// <param name="gorunum">Scroll Aç/Kapat</param>
        /// <param name="nesneler">Uygulanacak elemanlar</param>
        public static void ScrollGorunum(ScrollBarVisibility gorunum, params System.Windows.Controls.Control[] nesneler)
        {
            foreach (System.Windows.Controls.Control kontroller in nesneler)
            {
                ScrollViewer.SetVerticalScrollBarVisibility(kontroller, gorunum);
                // A hidden bar gets an 18 right margin. Any other visibility (Visible, Auto,
                // Disabled) gets 2.
                if(gorunum == ScrollBarVisibility.Hidden) 
                {
                    MarginAyarla(kontroller, 18, "sag");
                }
                else
                {
                    MarginAyarla(kontroller, System.Convert.ToDouble(2), "sag");
                }

            }
        }

        /// <summary>
        /// GroupBox'lar açılıp kapatılıyor.
        /// </summary>
        /// <param name="durum"></param>
        /// <param name="nesneler"></param>
        /// 
        public static void ExpanderGorunum(bool durum, params System.Windows.Controls.Control[] nesneler)
        {
            foreach (System.Windows.Controls.Control itemControl in nesneler)
            {
                StackPanel childGetir = (StackPanel)Utils.GetDescendantByType(itemControl, typeof(StackPanel));

                foreach (GroupItem item in childGetir.Children)
                {
                    Expander detayGetir = (Expander)Utils.GetDescendantByType(item, typeof(Expander));
                    detayGetir.IsExpanded = durum;
                }
            }
        }

        /// <summary>
        /// Ayarlar sayfasındaki Vendor ve OEM üretici parametreleri düzenlenerek ayarlar sayfasında gizleniyor.
        /// </summary>
        /// <param name="durum"></param>
        /// <param name="setWin"></param>
        public static void ListeGizle(Visibility durum, setWindow setWin)
        {
            setWin.lvDIOAyarlar2.Visibility = durum;
            setWin.lvDIOAyarlar3.Visibility = durum;
        }

        /// <summary>
        /// Eski versiyonlardan yeni versiyonlara geçiş yapıldığında, yeni versiyonda hata yaratan nesneleri resetliyor.
        /// </summary>
        /// <param name="mWin"></param>
        public static void EskiVersiyonListeDuzenle(MainWindow mWin)
        {
            // Without the new-version flag the energy tab is disabled. The second accumulator list
            // is collapsed only when FLAGS_DI is also off.
            if(OzelDurumlar.Sabitler.YENI_VERSIYON_MU)
            {
                // Enerji Haplarının Geliştirlmesiyle Birlikte, Enerji Sekmesi Desteği Eklendi
                mWin.tabEnergy.IsEnabled = true;
                mWin.lvAkumulator3.Visibility = Visibility.Visible;
            }
            else
            {
                if(!OzelDurumlar.Sabitler.FLAGS_DI)
                {
                    mWin.lvAkumulator2.Visibility = Visibility.Collapsed;
                }
                mWin.tabEnergy.IsEnabled = false;
                mWin.lvAkumulator3.Visibility = Visibility.Collapsed;
                
                /* Sekme Tipi Enerji seçili kalmışsa, sekmeyi değiştiriyor. */
                if(mWin.tcNorvetroCom.SelectedIndex == 4)
                {
                    mWin.tcNorvetroCom.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Eski Sürümlerden yeni Sürümlere geçerken MainWindow tarafında hata yaratacak nesneleri reset atıyor
        /// </summary>
        /// <param name="mWin"></param>
        /// <param name="resetWin"></param>
        public static void EskiVersiyonResetDuzenle(MainWindow mWin, resetWindow resetWin)
        {
            if (OzelDurumlar.Sabitler.YENI_VERSIYON_MU)
            {
                resetWin.CheckRunHour.IsEnabled = true;
            }
            else
            {
                resetWin.CheckRunHour.IsEnabled = false;
            }

        }

        /// <summary>
        /// Eski Sürümlerden yeni Sürümlere geçerken Ayarlar Penceresinde hata yaratacak nesneleri resetliyor.
        /// </summary>
        /// <param name="mWin"></param>
        public static void EskiVersiyonAyarlar(MainWindow mWin, setWindow setWin)
        {
            // Only applies to old versions. Newer versions leave the rows as loaded.
            if (!OzelDurumlar.Sabitler.YENI_VERSIYON_MU)
            {
                //HWID'i Gizliyor
                setWin.lvTemelAyarlar2.Items.MoveCurrentToPosition(2);
                Hucre deger = (Hucre)setWin.lvTemelAyarlar2.Items.CurrentItem;
                deger.Tip = "string";
                deger.Deger = "";
                deger.Birim = "";
                deger.ReadWriteDurum = "RO";

                //DIO Kanal 1-2 counter (3-4 {reservedaccum} bunları gizlyor)
                foreach (Hucre item in setWin.lvDIOAyarlar1.Items)
                {
                    if (item.Tip == "counter3" || item.Tip == "counter4")
                    {
                        item.Tip = "counter";
                        item.AltLimit = "1"; /*!! ALT LIMIT LONG CAST EDILEMIYOR, DEVICE METODU BOZULUYOR */
                    }
                }
                foreach (Hucre item in setWin.lvDIOAyarlar2.Items)
                {
                    if (item.Tip == "counter3" || item.Tip == "counter4")
                    {
                        item.Tip = "counter";
                        item.AltLimit = "1"; /*!! ALT LIMIT LONG CAST EDILEMIYOR, DEVICE METODU BOZULUYOR */
                    }
                }

                //Eski Versiyon 115200 baudrate okumuyor
                if(!OzelDurumlar.Sabitler.BAUDREATE_115200)
                {
                    foreach (Hucre comboBoxVerileri in setWin.lvTemelAyarlar1.Items)
                    {
                        // Row 42085 holds the baud list. Position 6 is the seventh entry, drawn as
                        // 115200 on the baud slider.
                        if(comboBoxVerileri.Adres == "42085")
                        {
                            // RemoveAt throws on an index past the end. That is swallowed, so a
                            // list with fewer than seven entries is left as it is.
                            try{ comboBoxVerileri.ComboListe.RemoveAt(6); }
                            catch(Exception) { }    
                        }
                    }
                }
            }
        }

        /// <summary>
        /// DIO özelliklerine göre ExtLog ekranını değiştirir.
        /// </summary>
        /// <param name="mWin"></param>
        public static void LogEkranDuzenle(MainWindow mWin)
        {
            if (OzelDurumlar.Sabitler.DIO_LOGLAR)
            {
                mWin.tabLoglar.IsEnabled = true;
            }
            else
            {
                mWin.tabLoglar.IsEnabled = false;
                // Index 8 is the log tab. It is moved off when the tab gets disabled.
                if (mWin.tcNorvetroCom.SelectedIndex == 8)
                {
                    mWin.tcNorvetroCom.SelectedIndex = 0;
                }
            }
        }
    }
}
