/*
 * Monthly archive window. Window_Loaded keeps the MainWindow Owner in mWin. The archive button
 * reads through mWin.rwd from Sabitler.AYLIK_ARSIV_ADRES into lvArsiv, and the export button works
 * on whatever lvArsiv holds at that moment. The title comes from the current UI culture's resource
 * set, and the list and button texts come from Utils.ArsivMetinleri.
 */
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using static ElroVio.OzelDurumlar;

namespace ElroVio
{
    /// <summary>
    /// aylikWindow.xaml etkileşim mantığı: aylık enerji arşivi.
    /// Okuma, listeleme ve Excel'e aktarma üç arşiv penceresinde ortaktır (Utils); pencereler
    /// yalnızca arşiv adresinde ve başlıkta ayrılır.
    /// </summary>
    public partial class aylikWindow : Window
    {
        Assembly asm = Assembly.Load("ElroVio");

        CultureInfo ci;
        ResourceManager rm;

        MainWindow mWin;

        public aylikWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Owner must be a MainWindow set before showing. Any other type fails this cast, and a
            // null Owner leaves mWin null for the archive button.
            mWin = (MainWindow)this.Owner;

            ci = Thread.CurrentThread.CurrentUICulture;
            rm = new ResourceManager("ElroVio.lang." + ci.TwoLetterISOLanguageName, asm);
            lblArsiv.Content = rm.GetString("Aylik", ci);
            // The title is set here because it is the only text that differs between the archive
            // windows. Utils fills in the rest.
            Utils.ArsivMetinleri(lvArsiv, btnArsivAl, btnExcelAktar, btnExit, rm, ci);
        }

        private void lblArsiv_MouseDown(object sender, MouseButtonEventArgs e)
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

        private void btnArsivAl_Click(object sender, RoutedEventArgs e)
        {
            // The device is read through the owner's rwd. The export button and this window are
            // passed along with the list so Utils can work on them after reading.
            Utils.ArsivListele(mWin.rwd, Sabitler.AYLIK_ARSIV_ADRES, lvArsiv, btnExcelAktar, this, rm, ci);
        }

        private void btnExcelAktar_Click(object sender, RoutedEventArgs e)
        {
            // Exports the rows currently in lvArsiv. Without a prior archive read, the list may be
            // empty.
            Utils.ArsivExcelAktar(lvArsiv, rm, ci);
        }
    }
}
