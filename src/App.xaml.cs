using System.Windows;

namespace ElroVio
{
    /// <summary>
    /// App.xaml etkileşim mantığı: program MainWindow ile başlar.
    /// </summary>
    public partial class App : Application
    {
    }
}
