using System.Windows;
using System.Windows.Input;

namespace ElroVio
{
    /// <summary>
    /// sorguWindow.xaml etkileşim mantığı: sorguyu başlatır, durdurur ve tarama aralığını
    /// (saniye) ayarlar. MainWindow bir kez oluşturur ve her seferinde ShowDialog ile yeniden
    /// açar; bu yüzden kapanış pencereyi gizler. Metinlerini MainWindow.DilDegistir, düğmelerin
    /// durumunu Metodlar.SorguGorunum verir.
    /// </summary>
    public partial class sorguWindow : Window
    {
        public sorguWindow()
        {
            InitializeComponent();

            // Sorgu adımı, pencere hiç açılmasa da ilk değerle başlar.
            Data.sorguSettings.sorguStep = numSorguStep.Value * 1000;
        }

        private void lblQuery_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// Slider saniye verir; worker_DoWork milisaniye okur.
        /// </summary>
        private void numSorguStep_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Data.sorguSettings.sorguStep = e.NewValue * 1000;
        }

        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            ((MainWindow)Owner).SorguBaslat();
        }

        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            ((MainWindow)Owner).SorguDurdur();
        }

        private void btnExitSorgu_Click(object sender, RoutedEventArgs e)
        {
            this.Hide();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Hide();
            }
        }

        /// <summary>
        /// Alt+F4 gibi kapanışlar da pencereyi yok etmez, gizler; uygulama kapanırken iptal
        /// yok sayılır.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
            this.Hide();
        }
    }
}
