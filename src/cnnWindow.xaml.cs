/*
 * Edits and saves the serial and TCP connection settings kept in the static Data.portSettings and
 * Data.tcpSettings. DosyaOku first resets them to defaults and then, if the XML file exists,
 * overwrites them from it. DosyaYaz writes the same nine elements back. On load the window fills
 * its controls from whatever Data holds. Save checks only the selected connection type, copies it
 * into Data, writes the file, and has the owner MainWindow refresh its port display before
 * closing.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Net;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;

namespace ElroVio
{
    /// <summary>
    /// cnnWindow.xaml etkileşim mantığı: seri port ve TCP bağlantı ayarları.
    /// </summary>
    public partial class cnnWindow : Window
    {
        Assembly asm = Assembly.Load("ElroVio");

        CultureInfo ci;
        ResourceManager rm;


        MainWindow mWin;

        public cnnWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// %APPDATA%\NorvetroCom\baglanti.xml
        /// </summary>
        static string DosyaYolu()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "NorvetroCom", "baglanti.xml");
        }

        /// <summary>
        /// Port ve TCP ayarlarını Data'ya okur; dosya yoksa varsayılanlar kalır.
        /// </summary>
        public static void DosyaOku()
        {
            // Defaults are set before the file check, so a missing file leaves a known state. That
            // state is: no serial port, 38400 baud, slave 1, TCP off, TCP port 502, TCP slave 1,
            // and timeouts of 3000 and 1000.
            Data.portSettings.port = null;
            Data.portSettings.baudRate = (int)Data.baudRateListe.baud_38400;
            Data.portSettings.slaveID = 1;
            Data.tcpSettings.cnnTCP = false;
            Data.tcpSettings.ipAdresi = null;
            Data.tcpSettings.port_tcp = 502;
            Data.tcpSettings.slaveID_tcp = 1;
            Data.tcpSettings.cnnTimeout = 3000;
            Data.tcpSettings.resTimeout = 1000;

            string dosya = DosyaYolu();
            if (File.Exists(dosya))
            {
                XmlDocument doc = new XmlDocument();
                // If an element is missing, kok[...] returns null and the read throws part-way.
                // Fields already read keep their file values and the rest keep the defaults.
                doc.Load(dosya);
                XmlElement kok = doc.DocumentElement;
                Data.portSettings.port = kok["port"].InnerText;
                Data.portSettings.baudRate = int.Parse(kok["baudRate"].InnerText);
                Data.portSettings.slaveID = byte.Parse(kok["slaveID"].InnerText);
                // bool.Parse reads the "True" or "False" text that bool.ToString produced in
                // DosyaYaz.
                Data.tcpSettings.cnnTCP = bool.Parse(kok["cnnTCP"].InnerText);
                Data.tcpSettings.ipAdresi = kok["ipAdresi"].InnerText;
                Data.tcpSettings.port_tcp = ushort.Parse(kok["port_tcp"].InnerText);
                Data.tcpSettings.slaveID_tcp = byte.Parse(kok["slaveID_tcp"].InnerText);
                Data.tcpSettings.cnnTimeout = ushort.Parse(kok["cnnTimeout"].InnerText);
                Data.tcpSettings.resTimeout = ushort.Parse(kok["resTimeout"].InnerText);
            }
        }

        /// <summary>
        /// Data'daki güncel port ve TCP ayarlarını dosyaya yazar; klasör yoksa oluşturur.
        /// </summary>
        public static void DosyaYaz()
        {
            string dosya = DosyaYolu();
            // CreateDirectory does nothing if the folder already exists, so it can run on every
            // save.
            Directory.CreateDirectory(Path.GetDirectoryName(dosya));
            // The writer creates or overwrites the file, and leaving the using block flushes and
            // closes it.
            using (XmlTextWriter yazici = new XmlTextWriter(dosya, System.Text.Encoding.UTF8))
            {
                yazici.Formatting = Formatting.Indented;
                yazici.WriteStartDocument();
                yazici.WriteStartElement("baglanti");
                // A null port or IP is written as an empty element. DosyaOku then reads it back as
                // an empty string, not null.
                yazici.WriteElementString("port", Data.portSettings.port);
                // Numbers use the invariant culture so the file's text does not change with the UI
                // culture.
                yazici.WriteElementString("baudRate", Data.portSettings.baudRate.ToString(CultureInfo.InvariantCulture));
                yazici.WriteElementString("slaveID", Data.portSettings.slaveID.ToString(CultureInfo.InvariantCulture));
                yazici.WriteElementString("cnnTCP", Data.tcpSettings.cnnTCP.ToString());
                yazici.WriteElementString("ipAdresi", Data.tcpSettings.ipAdresi);
                yazici.WriteElementString("port_tcp", Data.tcpSettings.port_tcp.ToString(CultureInfo.InvariantCulture));
                yazici.WriteElementString("slaveID_tcp", Data.tcpSettings.slaveID_tcp.ToString(CultureInfo.InvariantCulture));
                yazici.WriteElementString("cnnTimeout", Data.tcpSettings.cnnTimeout.ToString(CultureInfo.InvariantCulture));
                yazici.WriteElementString("resTimeout", Data.tcpSettings.resTimeout.ToString(CultureInfo.InvariantCulture));
                yazici.WriteEndElement();
                yazici.WriteEndDocument();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Kept so Save can ask the owner to redraw its port status. Owner must be a
            // MainWindow.
            mWin = (MainWindow)this.Owner;

            ci = Thread.CurrentThread.CurrentUICulture;
            rm = new ResourceManager("ElroVio.lang." + ci.TwoLetterISOLanguageName, asm);
            lblCnnSettings.Content = rm.GetString("CnnSettings", ci);
            rbSeri.Content = rm.GetString("rbSeri", ci);
            rbTCP.Content = rm.GetString("rbTCP", ci);
            lblPort.Content = rm.GetString("lblPort", ci);
            lblBaudRate.Content = rm.GetString("lblBaudRate", ci);
            lblSlaveID.Content = rm.GetString("lblSlaveID", ci);
            lblIpAdresi.Content = rm.GetString("lblIpAdresi", ci);
            lblPortTCP.Content = rm.GetString("lblPortTCP", ci);
            // The TCP slave label reuses the serial slave label's text.
            lblSlaveIDTCP.Content = rm.GetString("lblSlaveID", ci);
            lblCnnTimeout.Content = rm.GetString("lblCnnTimeout", ci);
            lblResTimeout.Content = rm.GetString("lblResTimeout", ci);
            btnSave.Content = rm.GetString("btnSave", ci);
            btnExit.Content = rm.GetString("btnExit", ci);

            // Kayıtlı port artık yoksa hiçbir satır seçilmez.
            cmbPort.ItemsSource = SerialPort.GetPortNames();
            cmbPort.SelectedItem = Data.portSettings.port;
            // The slider holds a list position, not a baud rate. baudRateToIndeks maps the rate to
            // it here, and indeksToBaudRate maps it back on save.
            sldBaudRate.Value = Metodlar.baudRateToIndeks(Data.portSettings.baudRate);
            txtSlaveID.Text = Data.portSettings.slaveID.ToString();
            rbTCP.IsChecked = Data.tcpSettings.cnnTCP;
            // Exactly one radio button ends up checked, matching cnnTCP.
            rbSeri.IsChecked = !Data.tcpSettings.cnnTCP;
            txtIpAdresi.Text = Data.tcpSettings.ipAdresi;
            txtPortTCP.Text = Data.tcpSettings.port_tcp.ToString();
            txtSlaveIDTCP.Text = Data.tcpSettings.slaveID_tcp.ToString();
            txtCnnTimeout.Text = Data.tcpSettings.cnnTimeout.ToString();
            txtResTimeout.Text = Data.tcpSettings.resTimeout.ToString();
        }

        private void lblCnnSettings_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// Hatalı alanın adıyla uyarı gösterir; pencere açık kalır.
        /// </summary>
        private void HataGoster(Label alan)
        {
            // The label's displayed text is passed as the first format argument, so the warning
            // names the field the user sees.
            Metodlar.AlertGoster(string.Format(rm.GetString("msgHataliDeger", ci), alan.Content), Brushes.DarkRed, this);
        }

        /// <summary>
        /// Seçili bağlantı türünün alanları denetlenir ve Data'ya yazılır; diğer türün ayarları
        /// olduğu gibi kalır. Hatalı bir alan uyarı verir ve hiçbir şey kaydedilmez.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so it is compared with true. A null state counts as
            // serial.
            if (rbTCP.IsChecked == true)
            {
                if (!IPAddress.TryParse(txtIpAdresi.Text.Trim(), out IPAddress ip)) { HataGoster(lblIpAdresi); return; }
                // The ranges come from the types: port and timeouts 0 to 65535, slave ID 0 to 255.
                // For example, 70000 or 256 fails and shows the warning.
                if (!ushort.TryParse(txtPortTCP.Text, out ushort portTcp)) { HataGoster(lblPortTCP); return; }
                if (!byte.TryParse(txtSlaveIDTCP.Text, out byte slaveIdTcp)) { HataGoster(lblSlaveIDTCP); return; }
                if (!ushort.TryParse(txtCnnTimeout.Text, out ushort cnnTimeout)) { HataGoster(lblCnnTimeout); return; }
                if (!ushort.TryParse(txtResTimeout.Text, out ushort resTimeout)) { HataGoster(lblResTimeout); return; }

                Data.tcpSettings.ipAdresi = ip.ToString();
                Data.tcpSettings.port_tcp = portTcp;
                Data.tcpSettings.slaveID_tcp = slaveIdTcp;
                Data.tcpSettings.cnnTimeout = cnnTimeout;
                Data.tcpSettings.resTimeout = resTimeout;
            }
            else
            {
                // A serial connection cannot be saved without a port, so this gets its own message
                // instead of the per-field warning.
                if (cmbPort.SelectedItem == null)
                {
                    Metodlar.AlertGoster(rm.GetString("msgPortSettingsAlert", ci), Brushes.DarkRed, this);
                    return;
                }
                if (!byte.TryParse(txtSlaveID.Text, out byte slaveId)) { HataGoster(lblSlaveID); return; }

                Data.portSettings.port = (string)cmbPort.SelectedItem;
                // The (int) cast truncates the slider value before it is mapped back to a baud
                // rate.
                Data.portSettings.baudRate = Metodlar.indeksToBaudRate((int)sldBaudRate.Value);
                Data.portSettings.slaveID = slaveId;
            }
            // Set after both branches, so the chosen type becomes active while the other type's
            // saved fields stay as they were.
            Data.tcpSettings.cnnTCP = rbTCP.IsChecked == true;

            // Runs after Data is updated, so if writing throws, Data already holds the new values.
            DosyaYaz();
            // The owner redraws from the Data values just saved.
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
