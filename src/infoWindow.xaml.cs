/*
 * Needs two things from its caller. The first is a MainWindow as Owner, whose rwd does the
 * register reads. The second is an already shown waitWindow passed to the constructor. The reads
 * run directly in the Loaded handler, so the value labels appear only after all of them return.
 * The wait window is closed after the reads, whether they succeed or fail.
 */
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
    /// infoWindow.xaml etkileşim mantığı: cihazın seri numarasını, donanım ve yazılım sürümünü ve
    /// bildirdiği model kodunu gösterir.
    /// </summary>
    public partial class infoWindow : Window
    {
        Assembly asm = Assembly.Load("ElroVio");

        CultureInfo ci;
        ResourceManager rm;

        MainWindow mWin;

        /// <summary>
        /// MainWindow'un açtığı bekleme penceresi; bilgiler okununca kapatılır.
        /// </summary>
        waitWindow bekleWin;

        public infoWindow(waitWindow w)
        {
            InitializeComponent();
            bekleWin = w;
        }

        /// <summary>
        /// Dört değeri okur, bekleme penceresini kapatır ve gösterir. Bir okuma başarısızsa uyarır
        /// ve gösterecek bilgi olmadığından pencereyi kapatır.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The cast requires a MainWindow Owner, because every read below goes through
            // mWin.rwd.
            mWin = (MainWindow)this.Owner;

            ci = Thread.CurrentThread.CurrentUICulture;
            rm = new ResourceManager("ElroVio.lang." + ci.TwoLetterISOLanguageName, asm);
            lblInfo.Content = rm.GetString("DeviceInfo", ci);
            lblSeriNo.Content = rm.GetString("lblSeriNo", ci);
            lblDonanim.Content = rm.GetString("lblDonanim", ci);
            lblYazilim.Content = rm.GetString("lblYazilim", ci);
            lblModelKodu.Content = rm.GetString("lblModelKodu", ci);
            btnExit.Content = rm.GetString("btnExit", ci);

            // Model kodu TEDAŞ modellerinde başka bir adrestedir.
            ushort modelAdres = (ushort)Data.MODEL_ADRESLERI.MODEL_GENEL;
            // Only these two model codes switch to MODEL_TEDAS. Any other code, including an empty
            // one, reads from MODEL_GENEL.
            if (Data.portSettings.deviceModel == Data.modelNo.NORVETRO_TEDAS320 || Data.portSettings.deviceModel == Data.modelNo.NORVETRO_TEDAS)
            {
                modelAdres = (ushort)Data.MODEL_ADRESLERI.MODEL_TEDAS;
            }
            uint seriNo = 0, donanim = 0, yazilim = 0, model = 0;
            // && stops at the first failed read. For example, a failed firmware read skips the
            // model read and leaves okundu false.
            bool okundu = Utils.RegisterOku(mWin.rwd, Sabitler.INFO1_ADRES, out seriNo)
                && Utils.RegisterOku(mWin.rwd, Sabitler.INFO2_ADRES, out donanim)
                && Utils.RegisterOku(mWin.rwd, Sabitler.FIRMWARE_ADRES, out yazilim)
                && Utils.RegisterOku(mWin.rwd, modelAdres, out model);
            // Closed before either branch, so the wait window is gone both when values are shown
            // and when the alert appears.
            bekleWin.Close();
            if (okundu)
            {
                // The serial number and hardware value are shown as plain unsigned numbers.
                lblSeriNoDeger.Content = seriNo.ToString();
                lblDonanimDeger.Content = donanim.ToString();
                // major*100 + minor: 215, 2.15 olarak gösterilir.
                lblYazilimDeger.Content = string.Format("{0}.{1:00}", yazilim / 100, yazilim % 100);
                lblModelKoduDeger.Content = model.ToString();
            }
            else
            {
                // The alert text comes from Utils.HataMetni for the owner's rwd, localized through
                // this window's resources.
                Metodlar.AlertGoster(Utils.HataMetni(mWin.rwd, rm, ci), Brushes.DarkRed, this);
                // The value labels were never filled, so the window closes right after the alert
                // instead of showing empty fields.
                this.Close();
            }
        }

        private void lblInfo_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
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
