/*
 * Shows an about dialog: on load it fills the title, version line and close button with texts for
 * the current UI language, and it closes on the button or on Escape.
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
    /// aboutWindow.xaml etkileşim mantığı: program adını ve derlemenin sürümünü gösterir.
    /// </summary>
    public partial class aboutWindow : Window
    {
        Assembly asm = Assembly.Load("ElroVio");

        CultureInfo ci;
        ResourceManager rm;

        public aboutWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The culture is read when the window loads; a culture such as tr-TR gives the resource
        /// set ElroVio.lang.tr.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ci = Thread.CurrentThread.CurrentUICulture;
            rm = new ResourceManager("ElroVio.lang." + ci.TwoLetterISOLanguageName, asm);
            lblBaslik.Content = rm.GetString("About", ci);
            // The version comes from the executing assembly's metadata, appended after the
            // localized label with one space.
            lblVersiyon.Text = rm.GetString("lblVersiyon", ci) + " " + Assembly.GetExecutingAssembly().GetName().Version;
            btnExit.Content = rm.GetString("btnExit", ci);
        }

        private void lblBaslik_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, hence the check.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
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
