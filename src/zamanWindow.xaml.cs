/*
 * Shows the analyzer's clock beside the PC's clock and lets the user set the device clock from the
 * PC. Window_Loaded takes the owning MainWindow and uses its rwd connection for every device
 * access. It also loads the language resources for the current UI culture and fills the labels,
 * then calls ZamanOku. Reading and writing both treat the device time as a count of seconds since
 * Utils.CIHAZ_ZAMAN_BASLANGIC, held at Sabitler.TARIH_SAAT_ADRES. A successful write is followed
 * by a fresh read, and any failure shows the text from Utils.HataMetni in a dark red alert.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using static ElroVio.OzelDurumlar;

namespace ElroVio
{
    /// <summary>
    /// zamanWindow.xaml etkileşim mantığı: cihazın ve bilgisayarın tarih/saatini gösterir,
    /// bilgisayarın zamanını cihaza yazar.
    /// </summary>
    public partial class zamanWindow : Window
    {
        Assembly asm = Assembly.Load("ElroVio");

        CultureInfo ci;
        ResourceManager rm;

        MainWindow mWin;

        public zamanWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Owner must be a MainWindow before the window loads: a missing Owner leaves mWin null
            // and ZamanOku then throws, and an Owner of another type fails this cast.
            mWin = (MainWindow)this.Owner;

            ci = Thread.CurrentThread.CurrentUICulture;
            // The base name comes from the two-letter language code, so a Turkish UI reads
            // ElroVio.lang.tr; ci is also used below to format both times.
            rm = new ResourceManager("ElroVio.lang." + ci.TwoLetterISOLanguageName, asm);
            lblZaman.Content = rm.GetString("Zaman", ci);
            lblCihazZamani.Content = rm.GetString("lblCihazZamani", ci);
            lblPcZamani.Content = rm.GetString("lblPcZamani", ci);
            btnZamanYaz.Content = rm.GetString("btnZamanYaz", ci);
            btnExit.Content = rm.GetString("btnExit", ci);

            ZamanOku();
        }

        /// <summary>
        /// Cihazın zamanını okur ve bilgisayarın o anki zamanıyla yan yana gösterir. Okuma
        /// başarısızsa cihaz zamanı "-" kalır ve uyarı çıkar.
        /// </summary>
        private void ZamanOku()
        {
            uint saniye;
            // The PC time is taken before the device is queried, so the two shown values differ by
            // at least the read's duration.
            lblPcZamaniDeger.Content = DateTime.Now.ToString(Utils.ZAMAN_BICIMI, ci);
            if (Utils.RegisterOku(mWin.rwd, Sabitler.TARIH_SAAT_ADRES, out saniye))
            {
                // A reading of 90061 seconds, for example, shows the start moment plus 1 day, 1
                // hour, 1 minute and 1 second.
                lblCihazZamaniDeger.Content = Utils.CIHAZ_ZAMAN_BASLANGIC.AddSeconds(saniye).ToString(Utils.ZAMAN_BICIMI, ci);
            }
            else
            {
                lblCihazZamaniDeger.Content = "-";
                Metodlar.AlertGoster(Utils.HataMetni(mWin.rwd, rm, ci), Brushes.DarkRed, this);
            }
        }

        /// <summary>
        /// Bilgisayarın zamanını, aynı kuralla saniyeye çevirip cihaza yazar ve geri okur.
        /// </summary>
        private void btnZamanYaz_Click(object sender, RoutedEventArgs e)
        {
            // The cast drops fractional seconds, so 12.9 s after the start writes 12; ZamanOku
            // uses the same start, so the read-back matches the written value.
            uint saniye = (uint)(DateTime.Now - Utils.CIHAZ_ZAMAN_BASLANGIC).TotalSeconds;
            if (mWin.rwd.WriteRegisters(Sabitler.TARIH_SAAT_ADRES, saniye))
            {
                ZamanOku();
            }
            else
            {
                Metodlar.AlertGoster(Utils.HataMetni(mWin.rwd, rm, ci), Brushes.DarkRed, this);
            }
        }

        private void lblZaman_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // WPF's DragMove throws unless the left button is down, which is why it is checked
                // first.
                this.DragMove();
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
