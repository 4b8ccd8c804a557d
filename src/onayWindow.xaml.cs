using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace ElroVio
{
    /// <summary>
    /// onayWindow.xaml etkileşim mantığı: cihaza yazmadan önce onay sorar. Çağıran
    /// lblOnayMessage'ı ve sahibi verip ShowDialog ile açar, sonra Onaylandi'ya bakar.
    /// </summary>
    public partial class onayWindow : Window
    {
        Assembly asm = Assembly.Load("ElroVio");

        CultureInfo ci;
        ResourceManager rm;

        /// <summary>
        /// Yalnızca Evet'e basılınca true olur; Hayır, Escape ya da başka bir kapanışta false kalır.
        /// </summary>
        public bool Onaylandi;

        public onayWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ci = Thread.CurrentThread.CurrentUICulture;
            rm = new ResourceManager("ElroVio.lang." + ci.TwoLetterISOLanguageName, asm);
            lblBaslik.Content = rm.GetString("lblOnay", ci);
            btnEvet.Content = rm.GetString("btnEvet", ci);
            btnHayir.Content = rm.GetString("btnHayir", ci);
        }

        private void lblBaslik_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void btnEvet_Click(object sender, RoutedEventArgs e)
        {
            Onaylandi = true;
            this.Close();
        }

        private void btnHayir_Click(object sender, RoutedEventArgs e)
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
