/*
 * Shows a message that the caller supplies. On load it sets only the title and the OK button text,
 * taken from the resource set named after the current UI culture's two-letter code. It can be
 * dragged by its title and closes with OK or Escape.
 */
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace ElroVio
{
    /// <summary>
    /// alertWindow.xaml etkileşim mantığı: Metodlar.AlertGoster'in mesajını gösterir;
    /// mesaj, çerçeve rengi ve sahip pencere çağıran tarafından verilir.
    /// </summary>
    public partial class alertWindow : Window
    {
        Assembly asm = Assembly.Load("ElroVio");

        CultureInfo ci;
        ResourceManager rm;

        public alertWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ci = Thread.CurrentThread.CurrentUICulture;
            // The base name follows the culture. For example, a "tr" UI culture gives
            // ElroVio.lang.tr, so each supported language needs its own resource set.
            rm = new ResourceManager("ElroVio.lang." + ci.TwoLetterISOLanguageName, asm);
            lblBaslik.Content = rm.GetString("Caution", ci);
            btnTamam.Content = rm.GetString("btnTamam", ci);
        }

        private void lblBaslik_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove may only be called while the left button is held. Otherwise WPF throws
            // InvalidOperationException.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void btnTamam_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }
    }
}
