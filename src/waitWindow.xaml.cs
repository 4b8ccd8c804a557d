using System.Windows;
using System.Windows.Input;

namespace ElroVio
{
    /// <summary>
    /// waitWindow.xaml etkileşim mantığı: cihaz cevap verirken gösterilen bekleme penceresi.
    /// Metni, progWait'in görünürlüğünü, çerçeve rengini ve sahibini çağıran verir; Show ile
    /// açar ve işi bitince Close ile kapatır. Çağıranın işi sürerken kendiliğinden kapanmaz,
    /// bu yüzden düğmesi yoktur ve Escape ile kapanmaz.
    /// </summary>
    public partial class waitWindow : Window
    {
        public waitWindow()
        {
            InitializeComponent();
        }

        private void lblwaitMessage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
    }
}
