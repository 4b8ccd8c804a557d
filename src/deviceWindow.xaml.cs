/*
 * Lets the user pick the device model from the constants of Data.modelNo and keeps the choice in
 * model.xml. DosyaOku loads the stored code into Data.portSettings.deviceModel. On load the window
 * lists every constant and selects the saved one. OK stores the selected code, writes the file,
 * and has the owner MainWindow rebuild for the model and refresh its port status. modelKodlari
 * maps a list index straight back to a code, so the display text never has to be parsed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;

namespace ElroVio
{
    /// <summary>
    /// deviceWindow.xaml etkileşim mantığı: cihaz modelinin seçimi ve saklanması.
    /// </summary>
    public partial class deviceWindow : Window
    {
        Assembly asm = Assembly.Load("ElroVio");

        CultureInfo ci;
        ResourceManager rm;


        MainWindow mWin;

        /// <summary>
        /// Listedeki sırayla model kodları; sıra Metodlar.modelSiraGetir ile aynıdır.
        /// </summary>
        List<string> modelKodlari = new List<string>();

        public deviceWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// %APPDATA%\NorvetroCom\model.xml
        /// </summary>
        static string DosyaYolu()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "NorvetroCom", "model.xml");
        }

        /// <summary>
        /// Kayıtlı modeli Data.portSettings.deviceModel'e okur; dosya yoksa model boş kalır.
        /// </summary>
        public static void DosyaOku()
        {
            string dosya = DosyaYolu();
            if (File.Exists(dosya))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(dosya);
                // The root element needs a deviceModel child. If it is absent, the indexer returns
                // null and InnerText throws.
                Data.portSettings.deviceModel = doc.DocumentElement["deviceModel"].InnerText;
            }
        }

        /// <summary>
        /// Data.portSettings.deviceModel'i dosyaya yazar; klasör yoksa oluşturur.
        /// </summary>
        static void DosyaYaz()
        {
            string dosya = DosyaYolu();
            // CreateDirectory does nothing if the folder already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(dosya));
            using (XmlTextWriter yazici = new XmlTextWriter(dosya, System.Text.Encoding.UTF8))
            {
                yazici.Formatting = Formatting.Indented;
                yazici.WriteStartDocument();
                yazici.WriteStartElement("model");
                // A null model is written as an empty element, which DosyaOku reads back as an
                // empty string.
                yazici.WriteElementString("deviceModel", Data.portSettings.deviceModel);
                yazici.WriteEndElement();
                yazici.WriteEndDocument();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Owner must be a MainWindow, because OK calls ModelAyarla and PortDurumuGoster on it.
            mWin = (MainWindow)this.Owner;

            ci = Thread.CurrentThread.CurrentUICulture;
            rm = new ResourceManager("ElroVio.lang." + ci.TwoLetterISOLanguageName, asm);
            lblDeviceModel.Content = rm.GetString("DeviceModel", ci);
            btnOK.Content = rm.GetString("btnTamam", ci);
            btnExit.Content = rm.GetString("btnExit", ci);

            // Kodlar, yanlarında sabitin adıyla, Data.modelNo'daki sırayla listelenir.
            foreach (FieldInfo model in typeof(Data.modelNo).GetFields())
            {
                // GetValue(null) works here only because the fields are static or const. The same
                // value is added to both lists, so row i and modelKodlari[i] always match.
                modelKodlari.Add(model.GetValue(null).ToString());
                // Each row shows the code, three spaces, and the constant's name, for example
                // "value   NAME".
                lstModel.Items.Add(model.GetValue(null) + "   " + model.Name);
            }
            // Kayıtlı model yoksa -1: hiçbir satır seçilmez.
            lstModel.SelectedIndex = Metodlar.modelSiraGetir(Data.portSettings.deviceModel);
        }

        private void lblDeviceModel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// Seçilen modeli kaydeder ve ana pencereyi o modele göre yeniden kurar.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // SelectedIndex is -1 when the user picked nothing or no saved model matched a row.
            if (lstModel.SelectedIndex < 0)
            {
                Metodlar.AlertGoster(rm.GetString("msgModelSec", ci), Brushes.DarkRed, this);
                return;
            }
            // The index maps through modelKodlari, which was filled in the same order as the rows.
            Data.portSettings.deviceModel = modelKodlari[lstModel.SelectedIndex];
            // Data and the file both hold the new code before the owner is asked to rebuild.
            DosyaYaz();
            mWin.ModelAyarla();
            mWin.PortDurumuGoster();
            this.Close();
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
