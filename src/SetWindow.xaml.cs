/*
 * Settings screen for a connected device. It shows fifteen ListViews of Hucre rows and switches
 * between a view state and an edit state with the EditSettings, CancelChanges, SaveChanges and
 * FileSettings buttons. In edit state, rows whose ReadWriteDurum is "RW" become editable and
 * per-type key handlers mark as handled the keys a row type does not accept. Enter stores a
 * range-clamped value in editDeger or stringEditDeger, and focus loss copies it into Deger, while
 * doubleDeger and stringDeger keep the device value for comparison and rollback. Save writes only
 * the rows that differ through MainWindow's rwd object, then applies baud-rate or slave-ID changes
 * to the connection and polls again through Sorgula. Export and Import move editable values to and
 * from XML tagged with the model family and the system culture name; closing rolls back edits and
 * only hides the window.
 */
using Microsoft.Win32;
using System;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml;

namespace ElroVio
{
    public partial class setWindow : System.Windows.Window
    {
        /// <summary>
        /// Win32 codes checked in WndProc. The low four bits of a WM_SYSCOMMAND wParam are masked
        /// off before the value is compared with SC_MOVE.
        /// </summary>
        private const int WM_SYSCOMMAND = 0x0112;
        private const int SC_MOVE = 0xF010;

        /// <summary>
        /// Owner cast to MainWindow in Window_Loaded, and null until then. It supplies the register
        /// reader/writer rwd, connection open and close calls, Sorgula polling, the sorguBekle flag
        /// and the tab index saved on hide.
        /// </summary>
        MainWindow mWin;

        System.Globalization.CultureInfo ci;
        System.Globalization.CultureInfo sysci;
        /// <summary>
        /// Strings come from the resource set named "ElroVio.lang." plus the UI culture's
        /// two-letter code, e.g. "ElroVio.lang.tr". It is rebuilt on activation, so a culture
        /// change shows up the next time the window is activated.
        /// </summary>
        ResourceManager rm; Assembly asm = Assembly.Load("ElroVio");
        /// <summary>
        /// Confirmation dialog. A new instance is made for each question, and its Onaylandi is read
        /// after ShowDialog returns.
        /// </summary>
        onayWindow onayWin;

        /// <summary>
        /// ListView whose row was selected last, so its selection and rwEditDurum can be cleared
        /// when another list takes over, or on Save and Cancel. ChangeModeAll also overwrites it,
        /// which leaves it at lvAOAyarlar1 after each full pass over the lists.
        /// </summary>
        ListView lastLW;

        private Dispatcher uiDispatcher;

        /// <summary>
        /// Filled by PortAyarlariDegisti with the baud-rate combo index the user chose, or -1 when
        /// the rate is unchanged. Serial saves convert it with Metodlar.indeksToBaudRate. TCP saves
        /// only use it to decide whether to ask the extra confirmation.
        /// </summary>
        private Int32 degisenBaudRate;
        /// <summary>
        /// Filled by PortAyarlariDegisti with the new slave ID parsed from the row text, or 0 when
        /// it is unchanged. This field and degisenBaudRate keep their previous values when
        /// lvTemelAyarlar1 has no row at the matching address.
        /// </summary>
        private byte degisenSlaveID;

        /// <summary>
        /// One-shot status timer. Its Tick resets the status bar and stops the timer, so each Start
        /// gives a single reset 5000 ms later.
        /// </summary>
        public DispatcherTimer TimerStatusAyarlar = new DispatcherTimer();

        /// <summary>
        /// ayarlarDegisti becomes true after any register write in WriteRegisters, and it makes
        /// SaveRegisters call SaveAndReset. SaveChanges_Click clears it on every path that follows
        /// a write attempt.
        /// </summary>
        bool ayarlarDegisti;
        /// <summary>
        /// editMode is true from a key press in a value editor until Enter, Escape or focus loss
        /// ends the entry. While it is set, Window_Closing refuses to close or hide.
        /// </summary>
        bool editMode;

        public setWindow()
        {
            InitializeComponent();

            // Cultures and resources are read here as well as on activation, so rm is usable from
            // construction on.
            ci = Thread.CurrentThread.CurrentUICulture;
            sysci = Thread.CurrentThread.CurrentCulture;
            rm = new ResourceManager("ElroVio.lang." + ci.TwoLetterISOLanguageName, asm);
            // Hooked here, since SourceInitialized fires before Loaded.
            this.SourceInitialized += new EventHandler(setWindow_SourceInitialized);
        }

        /// <summary>
        /// Runs once the window is loaded under its owner. It binds mWin and prepares the status
        /// timer without starting it.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The owner must be a MainWindow: any other owner type makes this cast throw
            // InvalidCastException, and a null owner leaves mWin null.
            mWin = (MainWindow)Owner;

            this.uiDispatcher = Dispatcher.CurrentDispatcher;
            TimerStatusAyarlar.Tick += new EventHandler(TimerStatusAyarlar_Tick);
            TimerStatusAyarlar.Interval = TimeSpan.FromMilliseconds(5000);
        }

        /// <summary>
        /// Each activation places the window on its owner's top-left corner and reloads culture and
        /// strings.
        /// </summary>
        private void Window_Activated(object sender, EventArgs e)
        {
            // Together with the SC_MOVE block in WndProc, this keeps the window at the main
            // window's position.
            this.Top = Owner.Top;
            this.Left = Owner.Left;

            ci = Thread.CurrentThread.CurrentUICulture;
            sysci = Thread.CurrentThread.CurrentCulture;
            rm = new ResourceManager("ElroVio.lang." + ci.TwoLetterISOLanguageName, asm);
        }

        /// <summary>
        /// Escape closes the settings screen, but only in view state.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // EditSettings is enabled only in view state, so Escape does nothing while
                // editing; edits must be saved or cancelled first.
                if (this.EditSettings.IsEnabled)
                {
                    // Stores the main window's current tab index in aktifTab before hiding, as
                    // Window_Closing also does.
                    mWin.aktifTab = mWin.tcNorvetroCom.SelectedIndex;
                    this.Hide();
                }
            }
        }

        /// <summary>
        /// Turns every close request into a hide. The instance is never destroyed here, and its
        /// lists keep their rows.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // While a text entry is in progress, closing is refused outright and nothing is
            // discarded.
            if (editMode)
            {
                e.Cancel = true;
                return;
            }

            // Otherwise unsaved edits are rolled back to the device values and edit state is left
            // before hiding.
            CancelSettings();

            e.Cancel = true;
            if (mWin != null)
                mWin.aktifTab = mWin.tcNorvetroCom.SelectedIndex;
            this.Hide();
            return;
        }

        /// <summary>
        /// Attaches WndProc to this window's HWND, which exists once SourceInitialized is raised.
        /// </summary>
        private void setWindow_SourceInitialized(object sender, EventArgs e)
        {
            WindowInteropHelper windowInteropHelper = new WindowInteropHelper(this);
            HwndSource source = HwndSource.FromHwnd(windowInteropHelper.Handle);
            source.AddHook(WndProc);
        }

        /// <summary>
        /// Marks system move commands handled and passes every other message on, so the window
        /// cannot be moved through the system menu or by dragging its title bar. The mask matters:
        /// a title-bar drag arrives as SC_MOVE plus a hit-test code, e.g. 0xF012, and 0xF012 &amp;
        /// 0xfff0 gives 0xF010.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case WM_SYSCOMMAND:
                    int command = wParam.ToInt32() & 0xfff0;

                    if (command == SC_MOVE)
                    {
                        handled = true;
                    }
                    break;

                default: break;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Writes
        /// &lt;Header&gt;&lt;Cell&gt;&lt;Model&gt;…&lt;/Model&gt;&lt;/Cell&gt;&lt;/Header&gt;.
        /// Models 606100–606103 and 606400 share the tag "BASE", so a file exported from any of
        /// them imports into the others. 606110, 606120, 606130 and 606131 are written as their own
        /// code. Any other model gets an empty Cell with no Model element.
        /// </summary>
        private void ModelXMLYaz(System.Xml.XmlTextWriter yaz, String Header)
        {
            String satir = String.Empty;

            yaz.WriteStartElement(Header);
            yaz.WriteStartElement("Cell");   //Cell           

            if (Data.portSettings.deviceModel == "606100" || Data.portSettings.deviceModel == "606102" ||
                Data.portSettings.deviceModel == "606101" || Data.portSettings.deviceModel == "606103" ||
                Data.portSettings.deviceModel == "606400")
            {
                yaz.WriteElementString("Model", "BASE");

            }
            else
            if (Data.portSettings.deviceModel == "606130" || Data.portSettings.deviceModel == "606131")
            {
                yaz.WriteElementString("Model", Data.portSettings.deviceModel);

            }
            else
            if (Data.portSettings.deviceModel == "606110")
            {
                yaz.WriteElementString("Model", Data.portSettings.deviceModel);

            }
            else
            if (Data.portSettings.deviceModel == "606120")
            {
                yaz.WriteElementString("Model", Data.portSettings.deviceModel);

            }

            yaz.WriteEndElement();

            yaz.WriteEndElement();
        }

        /// <summary>
        /// Returns the Model text of the last node that xpath matches, or an empty string when
        /// nothing matches. A matched Cell without a Model child makes node["Model"] null and
        /// throws NullReferenceException, which Import_Click's catch shows as an alert.
        /// </summary>
        private String ModelXMLOku(System.Xml.XmlDocument xml, String xpath)
        {
            XmlNodeList nodelist = xml.SelectNodes(xpath);
            String satir = String.Empty;

            foreach (XmlNode node in nodelist)
            {
                satir = node["Model"].InnerText;
            }

            return satir;
        }

        /// <summary>
        /// Exported numbers use sysci's decimal separator, so the file is tagged with sysci.Name
        /// (e.g. "tr-TR"). DilXMLOku reads the tag back for Import_Click's culture check.
        /// </summary>
        private void DilXMLYaz(System.Xml.XmlTextWriter yaz, String Header)
        {
            String satir = String.Empty;

            yaz.WriteStartElement(Header);
            yaz.WriteStartElement("Cell");   //Cell           

            yaz.WriteElementString("Dil", this.sysci.Name);

            yaz.WriteEndElement();

            yaz.WriteEndElement();
        }

        /// <summary>
        /// Same rules as ModelXMLOku, for the Dil element: the last match wins, no match gives an
        /// empty string, and a missing Dil child throws.
        /// </summary>
        private String DilXMLOku(System.Xml.XmlDocument xml, String xpath)
        {
            XmlNodeList nodelist = xml.SelectNodes(xpath);
            String satir = String.Empty;

            foreach (XmlNode node in nodelist)
            {
                satir = node["Dil"].InnerText;
            }

            return satir;
        }

        /// <summary>
        /// Writes one Cell with Adres and Deger for each row whose ReadWrite is true. The baud-rate
        /// and slave-ID rows are skipped, so exported files carry no port settings. The section
        /// element is written even when no row qualifies.
        /// </summary>
        private void ListeXMLYaz(System.Xml.XmlTextWriter yaz, String Header, ListView lv)
        {
            String satir = String.Empty;

            yaz.WriteStartElement(Header);

            foreach (Hucre item in lv.Items)
            {
                // String values are trimmed in place on the row itself, not only in the file, and
                // this happens before the ReadWrite test.
                if (item.Tip == "string")
                    item.Deger = item.Deger.Trim();

                if (item.ReadWrite && item.Adres != Utils.strAdres(OzelDurumlar.Sabitler.BAUDRATE_ADRES)
                      && item.Adres != Utils.strAdres(OzelDurumlar.Sabitler.KOLE_ID_ADRES))
                {
                    yaz.WriteStartElement("Cell");

                    yaz.WriteElementString("Adres", item.Adres);

                    // Combos store their list index (ComboDeger) rather than the shown text, so
                    // the file does not depend on the language of the combo entries.
                    if (item.Tip == "combo")
                    {
                        yaz.WriteElementString("Deger", item.ComboDeger.ToString());
                    }
                    else
                    {
                        // Numbers become plain sysci text: UI group separators are removed first,
                        // then the UI decimal separator is swapped. The order matters when ci
                        // groups with '.' and sysci uses '.' for decimals. With ci tr-TR and sysci
                        // en-US, "1.234,5" → "1234,5" → "1234.5"; swapping first would give
                        // "1.234.5" and then "12345".
                        satir = item.Deger;
                        satir = satir.Replace(ci.NumberFormat.NumberGroupSeparator, "");
                        satir = satir.Replace(ci.NumberFormat.NumberDecimalSeparator, this.sysci.NumberFormat.NumberDecimalSeparator);

                        yaz.WriteElementString("Deger", satir);
                    }

                    yaz.WriteEndElement();
                }
            }

            yaz.WriteEndElement();
        }

        /// <summary>
        /// For each Cell under xpath, finds editable rows with the same Adres and loads the value
        /// into the edit fields (Deger, editDeger, ComboDeger, stringEditDeger). doubleDeger and
        /// stringDeger keep the device values, so Save later treats each imported value as a
        /// change. Cells with no matching editable row are ignored, and a Cell without Adres or
        /// Deger, or with text that does not parse, throws to Import_Click.
        /// </summary>
        private void ListeXMLOku(System.Xml.XmlDocument xml, String xpath, ListView lv)
        {
            Double aDeger;
            XmlNodeList nodelist = xml.SelectNodes(xpath);
            String satir = String.Empty;

            foreach (XmlNode node in nodelist)
            {
                foreach (Hucre item in lv.Items)
                {
                    if (item.ReadWrite)
                    {
                        if (node["Adres"].InnerText == item.Adres)
                        {
                            String readdDeger = node["Deger"].InnerText;

                            satir = readdDeger;
                            // Both '.' and ',' become sysci's decimal separator, so files from
                            // either convention parse. ListeXMLYaz writes no group separators, so
                            // every '.' or ',' here is read as a decimal point.
                            satir = satir.Replace(".", this.sysci.NumberFormat.NumberDecimalSeparator);
                            satir = satir.Replace(",", this.sysci.NumberFormat.NumberDecimalSeparator);

                            if (item.Tip == "float")
                            {
                                // Parsed with sysci and shown with ci at the type's decimal count,
                                // e.g. 12.34 on a float row shows as "12,3" in a tr-TR UI. aDeger
                                // is a Double but receives Convert.ToSingle's float, so editDeger
                                // carries float precision for these types.
                                aDeger = Convert.ToSingle(satir);
                                item.Deger = String.Format(ci, "{0:#,0.0}", aDeger);
                                item.editDeger = aDeger;
                            }
                            else
                                if (item.Tip == "float2")
                                {
                                    aDeger = Convert.ToSingle(satir);
                                    item.Deger = String.Format(ci, "{0:#,0.00}", aDeger);
                                    item.editDeger = aDeger;
                                }
                                else
                                    if (item.Tip == "float3" || item.Tip == "counter3")
                                {
                                    aDeger = Convert.ToSingle(satir);
                                    item.Deger = String.Format(ci, "{0:#,0.000}", aDeger);
                                    item.editDeger = aDeger;
                                }
                                else
                                    if (item.Tip == "counter4")
                                {
                                    aDeger = Convert.ToSingle(satir);
                                    item.Deger = String.Format(ci, "{0:#,0.0000}", aDeger);
                                    item.editDeger = aDeger;
                                }
                                else
                                    if (item.Tip == "integer" || item.Tip == "ctr")
                                {
                                    // Integer and ctr rows parse the raw file text, without the
                                    // separator swap, using sysci.
                                    aDeger = Convert.ToDouble(readdDeger);
                                    item.Deger = String.Format(ci, "{0:#,0}", aDeger);
                                    item.editDeger = aDeger;
                                }
                                else
                                    if (item.Tip == "counter")
                                {
                                    aDeger = Convert.ToDouble(satir);
                                    item.Deger = String.Format(ci, "{0:#,0.0}", aDeger);
                                    item.editDeger = aDeger;
                                }
                                else
                                    if (item.Tip == "combo")
                                {
                                    // ComboDeger takes the stored index, and ComboDegerGetir looks
                                    // up its text. An index outside ComboListe brings up the exit
                                    // prompt there.
                                    item.ComboDeger = Convert.ToSingle(readdDeger);
                                    ComboDegerGetir(item, lv);
                                }
                                else
                                    if (item.Tip == "string")
                                {
                                    // Strings are taken verbatim; ListeXMLYaz trimmed them on
                                    // export.
                                    item.Deger = readdDeger;
                                    item.stringEditDeger = readdDeger;
                                }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cancelling the dialog leaves satir null and returns before any file is touched. The
        /// document is &lt;Settings&gt; with the model and culture tags first, then one section per
        /// list; Import_Click finds each section by the same element name.
        /// </summary>
        private void Export_Click(object sender, RoutedEventArgs e)
        {
            String satir = null;

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.RestoreDirectory = true;
            saveFileDialog.Filter = "Xml documents (.xml)|*.xml";
            if (saveFileDialog.ShowDialog() == true)
            {
                satir = saveFileDialog.FileName;
            }

            if (satir == null)
                return;

            XmlTextWriter TW = null;

            try
            {
                // XmlTextWriter creates or overwrites the chosen file. On any exception the writer
                // is closed, releasing the file, and the exception text goes to an alert instead
                // of the success message.
                TW = new XmlTextWriter(satir, System.Text.Encoding.UTF8);
                TW.Formatting = Formatting.Indented;
                TW.WriteStartDocument();
                TW.WriteStartElement("Settings");

                ModelXMLYaz(TW, "CihazModeli");
                DilXMLYaz(TW, "SistemDili");
                ListeXMLYaz(TW, "TemelAyarlar1", this.lvTemelAyarlar1);
                ListeXMLYaz(TW, "TemelAyarlar2", this.lvTemelAyarlar2);
                ListeXMLYaz(TW, "AlarmAyarlar1", this.lvAlarmAyarlar1);
                ListeXMLYaz(TW, "AlarmAyarlar2", this.lvAlarmAyarlar2);
                ListeXMLYaz(TW, "AlarmAyarlar3", this.lvAlarmAyarlar3);
                ListeXMLYaz(TW, "AlarmAyarlar4", this.lvAlarmAyarlar4);
                ListeXMLYaz(TW, "AlarmAyarlar5", this.lvAlarmAyarlar5);
                ListeXMLYaz(TW, "AlarmAyarlar6", this.lvAlarmAyarlar6);
                ListeXMLYaz(TW, "EnergyAyarlar1", this.lvEnergyAyarlar1);
                ListeXMLYaz(TW, "EnergyAyarlar2", this.lvEnergyAyarlar2);
                ListeXMLYaz(TW, "EnergyAyarlar3", this.lvEnergyAyarlar3);
                ListeXMLYaz(TW, "DIOAyarlar1", this.lvDIOAyarlar1);
                ListeXMLYaz(TW, "DIOAyarlar2", this.lvDIOAyarlar2);
                ListeXMLYaz(TW, "DIOAyarlar3", this.lvDIOAyarlar3);
                ListeXMLYaz(TW, "AOAyarlar1", this.lvAOAyarlar1);

                TW.WriteEndElement();
                TW.Close();

                Console.WriteLine("XML dosyası oluşturuldu ve veriler eklendi.");
            }
            catch (Exception ae)
            {
                if (TW != null)
                    TW.Close();
                Metodlar.AlertGoster(ae.Message, Brushes.DarkRed, this);
                return;
            }

            // Reached only when no exception was thrown, since the catch returns.
            Metodlar.StatusBarAlert(rm.GetString("msgFileSaveSuccess", ci), Brushes.DarkGreen, Brushes.LightGreen, null, this);
        }

        /// <summary>
        /// Loads the chosen XML and checks its model tag against the connected model's family and
        /// its culture tag against sysci.Name. Only when both match are the fifteen sections copied
        /// into the lists. The variable named saveFileDialog is an OpenFileDialog here.
        /// </summary>
        private void Import_Click(object sender, RoutedEventArgs e)
        {
            String satir = null;

            OpenFileDialog saveFileDialog = new OpenFileDialog();
            saveFileDialog.RestoreDirectory = true;
            saveFileDialog.Filter = "Xml documents (.xml)|*.xml";
            if (saveFileDialog.ShowDialog() == true)
            {
                satir = saveFileDialog.FileName;
            }

            if (satir == null)
                return;

            XmlDocument xml = new XmlDocument();
            // A null XmlResolver keeps XmlDocument from resolving external resources, such as a
            // DTD, while loading.
            xml.XmlResolver = null;

            try
            {
                xml.Load(satir);

                // Mirrors ModelXMLYaz: the BASE family must find "BASE", and 606110, 606120,
                // 606130 and 606131 their exact model code. For a model outside these groups no
                // model check is made.
                if (Data.portSettings.deviceModel == "606100" || Data.portSettings.deviceModel == "606102" ||
                Data.portSettings.deviceModel == "606101" || Data.portSettings.deviceModel == "606103" ||
                Data.portSettings.deviceModel == "606400")
                {
                    if (ModelXMLOku(xml, "/Settings/CihazModeli/Cell") != "BASE")
                    {
                        Metodlar.AlertGoster(rm.GetString("msgDosyaOkuModel", ci), Brushes.DarkRed, this);
                        return;
                    }

                }
                else
                    if (Data.portSettings.deviceModel == "606130" || Data.portSettings.deviceModel == "606131")
                {
                    if (ModelXMLOku(xml, "/Settings/CihazModeli/Cell") != Data.portSettings.deviceModel)
                    {
                        Metodlar.AlertGoster(rm.GetString("msgDosyaOkuModel", ci), Brushes.DarkRed, this);
                        return;
                    }

                }
                else
                    if (Data.portSettings.deviceModel == "606110")
                {
                    if (ModelXMLOku(xml, "/Settings/CihazModeli/Cell") != Data.portSettings.deviceModel)
                    {
                        Metodlar.AlertGoster(rm.GetString("msgDosyaOkuModel", ci), Brushes.DarkRed, this);
                        return;
                    }

                }
                else
                    if (Data.portSettings.deviceModel == "606120")
                {
                    if (ModelXMLOku(xml, "/Settings/CihazModeli/Cell") != Data.portSettings.deviceModel)
                    {
                        Metodlar.AlertGoster(rm.GetString("msgDosyaOkuModel", ci), Brushes.DarkRed, this);
                        return;
                    }

                }

                // The culture tag must equal sysci.Name exactly, so a file tagged "en-US" is
                // refused on a system whose culture is "tr-TR".
                if (DilXMLOku(xml, "/Settings/SistemDili/Cell") != this.sysci.Name)
                {
                    Metodlar.AlertGoster(rm.GetString("msgDosyaOkuDil", ci), Brushes.DarkRed, this);
                    return;
                }

                // Sections are read into rows that are editable now. If an exception stops the
                // import partway, lists read before it keep their imported values, because nothing
                // here rolls them back.
                ListeXMLOku(xml, "/Settings/TemelAyarlar1/Cell", this.lvTemelAyarlar1);
                ListeXMLOku(xml, "/Settings/TemelAyarlar2/Cell", this.lvTemelAyarlar2);
                ListeXMLOku(xml, "/Settings/AlarmAyarlar1/Cell", this.lvAlarmAyarlar1);
                ListeXMLOku(xml, "/Settings/AlarmAyarlar2/Cell", this.lvAlarmAyarlar2);
                ListeXMLOku(xml, "/Settings/AlarmAyarlar3/Cell", this.lvAlarmAyarlar3);
                ListeXMLOku(xml, "/Settings/AlarmAyarlar4/Cell", this.lvAlarmAyarlar4);
                ListeXMLOku(xml, "/Settings/AlarmAyarlar5/Cell", this.lvAlarmAyarlar5);
                ListeXMLOku(xml, "/Settings/AlarmAyarlar6/Cell", this.lvAlarmAyarlar6);
                ListeXMLOku(xml, "/Settings/EnergyAyarlar1/Cell", this.lvEnergyAyarlar1);
                ListeXMLOku(xml, "/Settings/EnergyAyarlar2/Cell", this.lvEnergyAyarlar2);
                ListeXMLOku(xml, "/Settings/EnergyAyarlar3/Cell", this.lvEnergyAyarlar3);
                ListeXMLOku(xml, "/Settings/DIOAyarlar1/Cell", this.lvDIOAyarlar1);
                ListeXMLOku(xml, "/Settings/DIOAyarlar2/Cell", this.lvDIOAyarlar2);
                ListeXMLOku(xml, "/Settings/DIOAyarlar3/Cell", this.lvDIOAyarlar3);
                ListeXMLOku(xml, "/Settings/AOAyarlar1/Cell", this.lvAOAyarlar1);
            }
            catch (Exception ae)
            {
                Metodlar.AlertGoster(ae.Message, Brushes.DarkRed, this);
                return;
            }

            Metodlar.StatusBarAlert(rm.GetString("msgFileReadSuccess", ci), Brushes.DarkGreen, Brushes.LightGreen, null, this);

            // Enables Save for the imported values; they reach the device only when Save is
            // pressed and confirmed.
            this.SaveChanges.IsEnabled = true;
        }

        /// <summary>
        /// Enters edit state: Edit is disabled, Cancel, Save and File are enabled, every "RW" row
        /// becomes editable, and row selection starts driving rwEditDurum. CancelSettings or
        /// SaveRegisters remove the handlers added here, and Edit stays disabled until one of them
        /// has run, so the handlers are not added twice in one session.
        /// </summary>
        private void EditSettings_Click(object sender, RoutedEventArgs e)
        {
            EditSettings.IsEnabled = false;
            CancelChanges.IsEnabled = true;
            SaveChanges.IsEnabled = true;
            FileSettings.IsEnabled = true;

            ChangeModeAll(true, this.lvTemelAyarlar1, "RW");
            ChangeModeAll(true, this.lvTemelAyarlar2, "RW");
            ChangeModeAll(true, this.lvAlarmAyarlar1, "RW");
            ChangeModeAll(true, this.lvAlarmAyarlar2, "RW");
            ChangeModeAll(true, this.lvAlarmAyarlar3, "RW");
            ChangeModeAll(true, this.lvAlarmAyarlar4, "RW");
            ChangeModeAll(true, this.lvAlarmAyarlar5, "RW");
            ChangeModeAll(true, this.lvAlarmAyarlar6, "RW");
            ChangeModeAll(true, this.lvEnergyAyarlar1, "RW");
            ChangeModeAll(true, this.lvEnergyAyarlar2, "RW");
            ChangeModeAll(true, this.lvEnergyAyarlar3, "RW");
            ChangeModeAll(true, this.lvDIOAyarlar1, "RW");
            ChangeModeAll(true, this.lvDIOAyarlar2, "RW");
            ChangeModeAll(true, this.lvDIOAyarlar3, "RW");
            ChangeModeAll(true, this.lvAOAyarlar1, "RW");

            lvTemelAyarlar1.SelectionChanged += new SelectionChangedEventHandler(lv_SelectionChanged);
            lvTemelAyarlar2.SelectionChanged += new SelectionChangedEventHandler(lv_SelectionChanged);
            lvAlarmAyarlar1.SelectionChanged += new SelectionChangedEventHandler(lv_SelectionChanged);
            lvAlarmAyarlar2.SelectionChanged += new SelectionChangedEventHandler(lv_SelectionChanged);
            lvAlarmAyarlar3.SelectionChanged += new SelectionChangedEventHandler(lv_SelectionChanged);
            lvAlarmAyarlar4.SelectionChanged += new SelectionChangedEventHandler(lv_SelectionChanged);
            lvAlarmAyarlar5.SelectionChanged += new SelectionChangedEventHandler(lv_SelectionChanged);
            lvAlarmAyarlar6.SelectionChanged += new SelectionChangedEventHandler(lv_SelectionChanged);
            lvEnergyAyarlar1.SelectionChanged += new SelectionChangedEventHandler(lv_SelectionChanged);
            lvEnergyAyarlar2.SelectionChanged += new SelectionChangedEventHandler(lv_SelectionChanged);
            lvEnergyAyarlar3.SelectionChanged += new SelectionChangedEventHandler(lv_SelectionChanged);
            lvDIOAyarlar1.SelectionChanged += new SelectionChangedEventHandler(lv_SelectionChanged);
            lvDIOAyarlar2.SelectionChanged += new SelectionChangedEventHandler(lv_SelectionChanged);
            lvDIOAyarlar3.SelectionChanged += new SelectionChangedEventHandler(lv_SelectionChanged);
            lvAOAyarlar1.SelectionChanged += new SelectionChangedEventHandler(lv_SelectionChanged);
        }

        /// <summary>
        /// Cancel button: discards all edits in every list and returns to view state.
        /// </summary>
        private void CancelChanges_Click(object sender, RoutedEventArgs e)
        {
            CancelSettings();
        }

        /// <summary>
        /// Leaves edit state and discards edits. The open row is closed first, then each list is
        /// locked and its shown values are rebuilt from doubleDeger and stringDeger by
        /// FillCancelChanges. Window_Closing also calls this. Removing a handler that is not
        /// attached has no effect, so the event removals also work when called from view state.
        /// </summary>
        private void CancelSettings()
        {
            // EditSettings is enabled before the rows are restored, so cmbAyarlar_SelectionChanged
            // ignores any combo changes the restore raises. FillCancelChanges sets combo text
            // itself through ComboDegerGetir.
            EditSettings.IsEnabled = true;
            CancelChanges.IsEnabled = false;
            SaveChanges.IsEnabled = false;
            FileSettings.IsEnabled = false;

            // Closes the row that is open for editing before the lists are locked.
            LastLWKapat(lastLW);

            ChangeModeAll(false, this.lvTemelAyarlar1, "RW");
            FillCancelChanges(lvTemelAyarlar1);
            ChangeModeAll(false, this.lvTemelAyarlar2, "RW");
            FillCancelChanges(lvTemelAyarlar2);
            ChangeModeAll(false, this.lvAlarmAyarlar1, "RW");
            FillCancelChanges(lvAlarmAyarlar1);
            ChangeModeAll(false, this.lvAlarmAyarlar2, "RW");
            FillCancelChanges(lvAlarmAyarlar2);
            ChangeModeAll(false, this.lvAlarmAyarlar3, "RW");
            FillCancelChanges(lvAlarmAyarlar3);
            ChangeModeAll(false, this.lvAlarmAyarlar4, "RW");
            FillCancelChanges(lvAlarmAyarlar4);
            ChangeModeAll(false, this.lvAlarmAyarlar5, "RW");
            FillCancelChanges(lvAlarmAyarlar5);
            ChangeModeAll(false, this.lvAlarmAyarlar6, "RW");
            FillCancelChanges(lvAlarmAyarlar6);
            ChangeModeAll(false, this.lvEnergyAyarlar1, "RW");
            FillCancelChanges(lvEnergyAyarlar1);
            ChangeModeAll(false, this.lvEnergyAyarlar2, "RW");
            FillCancelChanges(lvEnergyAyarlar2);
            ChangeModeAll(false, this.lvEnergyAyarlar3, "RW");
            FillCancelChanges(lvEnergyAyarlar3);
            ChangeModeAll(false, this.lvDIOAyarlar1, "RW");
            FillCancelChanges(lvDIOAyarlar1);
            ChangeModeAll(false, this.lvDIOAyarlar2, "RW");
            FillCancelChanges(lvDIOAyarlar2);
            ChangeModeAll(false, this.lvDIOAyarlar3, "RW");
            FillCancelChanges(lvDIOAyarlar3);
            ChangeModeAll(false, this.lvAOAyarlar1, "RW");
            FillCancelChanges(lvAOAyarlar1);

            lvTemelAyarlar1.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvTemelAyarlar2.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvAlarmAyarlar1.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvAlarmAyarlar2.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvAlarmAyarlar3.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvAlarmAyarlar4.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvAlarmAyarlar5.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvAlarmAyarlar6.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvEnergyAyarlar1.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvEnergyAyarlar2.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvEnergyAyarlar3.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvDIOAyarlar1.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvDIOAyarlar2.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvDIOAyarlar3.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvAOAyarlar1.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
        }

        /// <summary>
        /// Confirms, writes, and then applies side effects in an order that depends on the link
        /// type. Over TCP, port changes are detected first, and a baud change must be confirmed
        /// before anything is written. Over serial, registers are written first and a new baud rate
        /// or slave ID is then applied to the local port. Each path ends in view state with a
        /// success message, in edit state with an error message, or in unchanged edit state when a
        /// question is declined before writing.
        /// </summary>
        private void SaveChanges_Click(object sender, RoutedEventArgs e)
        {
            // Returns at once when the Save button is disabled, e.g. while txtAyarlar_KeyDown has
            // disabled it during typing.
            if (!SaveChanges.IsEnabled)
                return;

            bool gatewayDegisti = false;
            int yedek = 0;
            // Clears the selected row and its rwEditDurum before any dialog opens.
            LastLWKapat(lastLW);

            onayWin = new onayWindow();
            onayWin.lblOnayMessage.Text = rm.GetString("msgSaveOnay", ci);
            onayWin.Owner = this;
            onayWin.ShowDialog();
            // ShowDialog blocks until the dialog is answered, and Onaylandi then holds the answer.
            if (onayWin.Onaylandi)
            {
                // The wait window is shown without blocking, so the writes below run on the UI
                // thread while it is visible. Every later path closes it.
                waitWindow bekleWin = new waitWindow();
                bekleWin.Owner = this;
                bekleWin.progWait.Visibility = Visibility.Visible;
                bekleWin.lblwaitMessage.Text = rm.GetString("msgWait", ci);
                bekleWin.BorderBrush = Brushes.DarkRed;
                bekleWin.Show();

                if (Data.tcpSettings.cnnTCP)
                {
                    // PortAyarlariDegisti also fills degisenBaudRate and degisenSlaveID, which the
                    // branches below read.
                    if (PortAyarlariDegisti())
                    {
                        // Over TCP, a baud change needs its own confirmation
                        // (msgGatewayDegistiOnay) before any register is written. Declining
                        // returns with nothing written and edit state kept; accepting sets
                        // gatewayDegisti, which skips the re-poll and closes the window
                        // afterwards.
                        if (degisenBaudRate != -1)
                        {
                            onayWin = new onayWindow();
                            onayWin.lblOnayMessage.Text = rm.GetString("msgGatewayDegistiOnay", ci);
                            onayWin.Owner = this;
                            onayWin.ShowDialog();
                            if (onayWin.Onaylandi)
                            {
                                gatewayDegisti = true;
                            }
                            else
                            {
                                ayarlarDegisti = false;
                                bekleWin.Close();
                                this.Focus();
                                return;
                            }
                        }

                        // Writes all lists and, if anything was written, calls SaveAndReset.
                        // Success switches the buttons to view state.
                        if (SaveRegisters())
                        {
                            EditSettings.IsEnabled = true;
                            CancelChanges.IsEnabled = false;
                            SaveChanges.IsEnabled = false;
                            FileSettings.IsEnabled = false;

                            // A new slave ID is applied to the TCP settings only after the writes
                            // succeeded: the connection file is rewritten and the TCP link
                            // reopened, so further requests use the new ID. Declining keeps the
                            // old ID, but the register writes are already done, hence the success
                            // message.
                            if (degisenSlaveID != 0)
                            {
                                onayWin = new onayWindow();
                                onayWin.lblOnayMessage.Text = rm.GetString("msgPortDegistiOnay", ci);
                                onayWin.Owner = this;
                                onayWin.ShowDialog();
                                if (onayWin.Onaylandi)
                                {
                                    Data.tcpSettings.slaveID_tcp = degisenSlaveID;

                                    cnnWindow.DosyaYaz();
                                    mWin.CloseCnnTCP();
                                    mWin.OpenCnnTCP(false, false, null);
                                    mWin.PortDurumuGoster();
                                }
                                else
                                {
                                    ayarlarDegisti = false;
                                    bekleWin.Close();
                                    Metodlar.StatusBarAlert(rm.GetString("msgSaveSuccess", ci), Brushes.DarkGreen, Brushes.LightGreen, null, this);
                                    this.Focus();
                                    return;
                                }
                            }
                            ayarlarDegisti = false;

                            if (!gatewayDegisti)
                            {
                                // This blocks the UI thread until Sorgula clears sorguBekle, for
                                // up to 10 attempts, as the serial read-back below.
                                mWin.sorguBekle = true;
                                for (yedek = 0; mWin.sorguBekle && yedek < 10; yedek++)
                                {
                                    mWin.Sorgula(99, true);
                                }
                            }
                            
                            bekleWin.Close();
                            Metodlar.StatusBarAlert(rm.GetString("msgSaveSuccess", ci), Brushes.DarkGreen, Brushes.LightGreen, null, this);
                            this.Focus();

                            // After a confirmed baud change the window is closed; Window_Closing
                            // turns that into a CancelSettings pass and a hide.
                            if (gatewayDegisti)
                            {
                                Metodlar.AlertGoster("\n" + rm.GetString("msgGatewayDegistiAlert", ci), Brushes.DarkRed, this);
                                this.Close();
                            }
                        }
                        else
                        {
                            // Write failure: ayarlarDegisti is cleared, edit state is kept with
                            // every button live so the user can retry or cancel, and the status
                            // bar shows the error.
                            ayarlarDegisti = false;
                            EditSettings.IsEnabled = false;
                            CancelChanges.IsEnabled = true;
                            SaveChanges.IsEnabled = true;
                            FileSettings.IsEnabled = true;
                            bekleWin.Close();
                            Metodlar.StatusBarAlert(rm.GetString("msgSaveError", ci), Brushes.DarkRed, Brushes.LightCoral, null, this);
                            this.Focus();
                        }
                    }
                    else
                    {
                        // TCP with no port change: write, then always re-poll, since no reconnect
                        // happens on this path.
                        if (SaveRegisters())
                        {
                            EditSettings.IsEnabled = true;
                            CancelChanges.IsEnabled = false;
                            SaveChanges.IsEnabled = false;
                            FileSettings.IsEnabled = false;
                            ayarlarDegisti = false;
                            mWin.sorguBekle = true;
                            for (yedek = 0; mWin.sorguBekle && yedek < 10; yedek++)
                            {
                                mWin.Sorgula(99, true);
                            }
                            
                            bekleWin.Close();
                            Metodlar.StatusBarAlert(rm.GetString("msgSaveSuccess", ci), Brushes.DarkGreen, Brushes.LightGreen, null, this);
                            this.Focus();
                        }
                        else
                        {
                            ayarlarDegisti = false;
                            EditSettings.IsEnabled = false;
                            CancelChanges.IsEnabled = true;
                            SaveChanges.IsEnabled = true;
                            FileSettings.IsEnabled = true;
                            bekleWin.Close();
                            Metodlar.StatusBarAlert(rm.GetString("msgSaveError", ci), Brushes.DarkRed, Brushes.LightCoral, null, this);
                            this.Focus();
                        }
                    }
                }
                else
                {
                    // Serial link: registers are written first, and only then is a changed baud
                    // rate or slave ID copied into portSettings, saved with cnnWindow.DosyaYaz and
                    // the serial port reopened. Declining keeps the old port settings, but the new
                    // register values are already on the device.
                    if (SaveRegisters())
                    {
                        EditSettings.IsEnabled = true;
                        CancelChanges.IsEnabled = false;
                        SaveChanges.IsEnabled = false;
                        FileSettings.IsEnabled = false;

                        if (PortAyarlariDegisti())
                        {
                            onayWin = new onayWindow();
                            onayWin.lblOnayMessage.Text = rm.GetString("msgPortDegistiOnay", ci);
                            onayWin.Owner = this;
                            onayWin.ShowDialog();
                            if (onayWin.Onaylandi)
                            {
                                if (degisenBaudRate != -1)
                                {
                                    // degisenBaudRate is the combo index; indeksToBaudRate
                                    // converts it to the rate stored in portSettings.
                                    Data.portSettings.baudRate = Metodlar.indeksToBaudRate(degisenBaudRate);
                                }
                                if (degisenSlaveID != 0)
                                {
                                    Data.portSettings.slaveID = degisenSlaveID;
                                }

                                cnnWindow.DosyaYaz();
                                mWin.CloseCnn();
                                mWin.OpenCnn(false, false, null);
                                mWin.PortDurumuGoster();
                            }
                            else
                            {
                                ayarlarDegisti = false;
                                bekleWin.Close();
                                Metodlar.StatusBarAlert(rm.GetString("msgSaveSuccess", ci), Brushes.DarkGreen, Brushes.LightGreen, null, this);
                                this.Focus();
                                return;
                            }
                        }
                        ayarlarDegisti = false;

                        // Sorgula runs before the count test, so when it keeps returning false it
                        // is called 11 times (yedek 0 to 10) with ten 1 ms sleeps between calls. A
                        // true result ends the loop at once.
                        for (yedek = 0; mWin.Sorgula(99, true) != true && yedek < 10; yedek++)
                        {
                            Thread.Sleep(1);
                        }
                        bekleWin.Close();
                        Metodlar.StatusBarAlert(rm.GetString("msgSaveSuccess", ci), Brushes.DarkGreen, Brushes.LightGreen, null, this);
                        this.Focus();
                    }
                    else
                    {
                        ayarlarDegisti = false;
                        EditSettings.IsEnabled = false;
                        CancelChanges.IsEnabled = true;
                        SaveChanges.IsEnabled = true;
                        FileSettings.IsEnabled = true;
                        bekleWin.Close();
                        Metodlar.StatusBarAlert(rm.GetString("msgSaveError", ci), Brushes.DarkRed, Brushes.LightCoral, null, this);
                        this.Focus();
                    }
                }
            }
            else
            {
                // Declined: the buttons stay in edit state and nothing was written.
                EditSettings.IsEnabled = false;
                CancelChanges.IsEnabled = true;
                SaveChanges.IsEnabled = true;
                FileSettings.IsEnabled = true;
                this.Focus();
            }
        }

        /// <summary>
        /// Writes the lists in a fixed order and stops at the first list that fails; lists before
        /// it are already on the device and stay written. SaveAndReset runs only when at least one
        /// register was written. After that, every list is locked and the selection handlers are
        /// removed. On false, the caller keeps edit state.
        /// </summary>
        private bool SaveRegisters()
        {
            if (!WriteRegisters(lvTemelAyarlar1))
                return false;
            if (!WriteRegisters(lvTemelAyarlar2))
                return false;
            if (!WriteRegisters(lvAlarmAyarlar1))
                return false;
            if (!WriteRegisters(lvAlarmAyarlar2))
                return false;
            if (!WriteRegisters(lvAlarmAyarlar3))
                return false;
            if (!WriteRegisters(lvAlarmAyarlar4))
                return false;
            if (!WriteRegisters(lvAlarmAyarlar5))
                return false;
            if (!WriteRegisters(lvAlarmAyarlar6))
                return false;
            if (!WriteRegisters(lvEnergyAyarlar1))
                return false;
            if (!WriteRegisters(lvEnergyAyarlar2))
                return false;
            if (!WriteRegisters(lvEnergyAyarlar3))
                return false;
            if (!WriteRegisters(lvDIOAyarlar1))
                return false;
            if (!WriteRegisters(lvDIOAyarlar2))
                return false;
            if (!WriteRegisters(lvDIOAyarlar3))
                return false;
            if (!WriteRegisters(lvAOAyarlar1))
                return false;

            if (ayarlarDegisti)
            {
                // A failed save-and-reset fails the whole save even though the registers were
                // written. The lists stay editable.
                if (!SaveAndReset())
                {
                    return false;
                }
            }

            // ChangeModeAll(false) also clears rwEditDurum on every "RW" row, so no editor stays
            // open.
            ChangeModeAll(false, this.lvTemelAyarlar1, "RW");
            ChangeModeAll(false, this.lvTemelAyarlar2, "RW");
            ChangeModeAll(false, this.lvAlarmAyarlar1, "RW");
            ChangeModeAll(false, this.lvAlarmAyarlar2, "RW");
            ChangeModeAll(false, this.lvAlarmAyarlar3, "RW");
            ChangeModeAll(false, this.lvAlarmAyarlar4, "RW");
            ChangeModeAll(false, this.lvAlarmAyarlar5, "RW");
            ChangeModeAll(false, this.lvAlarmAyarlar6, "RW");
            ChangeModeAll(false, this.lvEnergyAyarlar1, "RW");
            ChangeModeAll(false, this.lvEnergyAyarlar2, "RW");
            ChangeModeAll(false, this.lvEnergyAyarlar3, "RW");
            ChangeModeAll(false, this.lvDIOAyarlar1, "RW");
            ChangeModeAll(false, this.lvDIOAyarlar2, "RW");
            ChangeModeAll(false, this.lvDIOAyarlar3, "RW");
            ChangeModeAll(false, this.lvAOAyarlar1, "RW");

            lvTemelAyarlar1.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvTemelAyarlar2.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvAlarmAyarlar1.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvAlarmAyarlar2.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvAlarmAyarlar3.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvAlarmAyarlar4.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvAlarmAyarlar5.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvAlarmAyarlar6.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvEnergyAyarlar1.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvEnergyAyarlar2.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvEnergyAyarlar3.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvDIOAyarlar1.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvDIOAyarlar2.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvDIOAyarlar3.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            lvAOAyarlar1.SelectionChanged -= new SelectionChangedEventHandler(lv_SelectionChanged);
            return true;
        }

        /// <summary>
        /// For each row not marked "RO", normalises Deger as ListeXMLYaz does, compares it with the
        /// device value, and writes only the rows that differ. Numbers go out as a UInt32 through
        /// rwd.WriteRegisters, and strings through WriteRegistersString. Returns false on the first
        /// empty numeric field or failed write; parse and conversion errors outside the try are not
        /// caught here and reach the caller.
        /// </summary>
        private bool WriteRegisters(ListView lv)
        {
            int aDeger;
            UInt16 adres;
            String satir;
            float fDeger;
            UInt32 intDeger = 0;
            bool degistii = false;
            float[] farrDeger;
            byte[] barrDeger;
            Double cDeger;
            float aCDeger;
            float[] counter_farrDeger;
            byte[] counter_barrDeger;

            foreach (Hucre item in lv.Items)
            {
                if (item.ReadWriteDurum != "RO")
                {
                    // Adres holds a Modbus-style register number, and subtracting 40001 gives the
                    // zero-based offset, e.g. "40010" → 9. A number below 40001 makes
                    // Convert.ToUInt16 throw OverflowException, outside the try below.
                    aDeger = Convert.ToInt32(item.Adres) - 40001;
                    adres = Convert.ToUInt16(aDeger);

                    // An empty numeric field aborts this list and the whole save. An empty string
                    // field is allowed and compared like any other string.
                    if (item.Deger == "" && item.Tip != "string")
                    {
                        return false;
                    }

                    satir = item.Deger;
                    satir = satir.Replace(ci.NumberFormat.NumberGroupSeparator, "");
                    satir = satir.Replace(ci.NumberFormat.NumberDecimalSeparator, this.sysci.NumberFormat.NumberDecimalSeparator);

                    // Float types and ctr are sent as the raw IEEE 754 bits of a single-precision
                    // float. BlockCopy and BitConverter use the same machine byte order, so 1.5f
                    // becomes 0x3FC00000. ctr is formatted as a whole number in the editor but is
                    // encoded here as float bits.
                    if (item.Tip == "float" || item.Tip == "float2" || item.Tip == "float3" || item.Tip == "ctr")
                    {
                        fDeger = Convert.ToSingle(satir);

                        // The float is compared with doubleDeger directly, whereas the counter
                        // branch below first narrows doubleDeger to float.
                        if (fDeger != item.doubleDeger)
                        {
                            farrDeger = new float[1] { fDeger };

                            barrDeger = new byte[4];
                            Buffer.BlockCopy(farrDeger, 0, barrDeger, 0, 4);

                            intDeger = BitConverter.ToUInt32(barrDeger, 0);
                            degistii = true;
                        }
                    }
                    else
                        if (item.Tip == "integer")
                        {
                            // Integer rows compare as double but are sent as a plain UInt32.
                            // Convert.ToUInt32 throws OverflowException for negative text and
                            // FormatException for text with a fraction such as "12.5", both
                            // outside the try.
                            cDeger = Convert.ToDouble(satir);

                            if (cDeger != item.doubleDeger)
                            {
                                intDeger = Convert.ToUInt32(satir);
                                degistii = true;
                            }
                        }
                        else
                            if (item.Tip == "string")
                            {
                                // Strings compare the edited text with stringDeger; intDeger plays
                                // no part for them.
                                if (item.Deger != item.stringDeger)
                                {
                                    degistii = true;
                                }
                            }
                            else
                                if (item.Tip == "counter" || item.Tip == "counter3" || item.Tip == "counter4")
                                {
                                    // Counters compare both sides in float precision, so a
                                    // difference smaller than float resolution counts as
                                    // unchanged.
                                    fDeger = Convert.ToSingle(satir);
                                    aCDeger = Convert.ToSingle(item.doubleDeger);

                                    if (fDeger != aCDeger)
                                    {
                                        counter_farrDeger = new float[1] { fDeger };

                                        counter_barrDeger = new byte[4];
                                        Buffer.BlockCopy(counter_farrDeger, 0, counter_barrDeger, 0, 4);

                                        intDeger = BitConverter.ToUInt32(counter_barrDeger, 0);
                                        degistii = true;
                                    }
                                }
                                else
                                    if (item.Tip == "combo")
                                    {
                                        // Combos send the selected list index itself, e.g. index 3
                                        // is written as 3. Row types not handled above are never
                                        // written.
                                        if (item.ComboDeger != item.doubleDeger)
                                        {
                                            intDeger = Convert.ToUInt32(item.ComboDeger);
                                            degistii = true;
                                        }
                                    }
                    // degistii is reset after each successful write. A false return from the
                    // writer is turned into an exception, so one catch reports it and any thrown
                    // error in the status bar and fails the save.
                    try
                    {
                        if (degistii)
                        {
                            if (item.Tip == "string")
                            {
                                if (!mWin.rwd.WriteRegistersString(adres, item.Deger))
                                    throw new Exception();
                            }
                            else
                                if (!mWin.rwd.WriteRegisters(adres, intDeger))
                                    throw new Exception();

                            degistii = false;
                            ayarlarDegisti = true;
                        }
                    }
                    catch (Exception ae)
                    {
                        Metodlar.StatusBarAlert(ae.Message, Brushes.DarkRed, Brushes.LightCoral, null, this);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Calls rwd.SaveSettingsAndReset once. On a false return or an exception it shows
        /// rwd.modbusStatus in rwd.statusColor and reports failure, so SaveChanges_Click keeps edit
        /// state.
        /// </summary>
        private bool SaveAndReset()
        {
            try
            {
                if (!mWin.rwd.SaveSettingsAndReset())
                    throw new Exception();
            }
            catch (Exception)
            {
                Metodlar.AlertGoster(mWin.rwd.modbusStatus, mWin.rwd.statusColor, this);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Scans lvTemelAyarlar1 for the baud-rate and slave-ID rows and reports whether either
        /// differs from the device value. Each row found also sets its field to the new value or to
        /// its "unchanged" marker.
        /// </summary>
        private bool PortAyarlariDegisti()
        {
            bool sonuc = false;

            foreach (Hucre item in this.lvTemelAyarlar1.Items)
            {
                if (item.Adres == Utils.strAdres(OzelDurumlar.Sabitler.BAUDRATE_ADRES))
                {
                    // Baud rate compares combo indices, e.g. ComboDeger 4 against doubleDeger 3
                    // stores 4 and reports a change.
                    if (item.ComboDeger != item.doubleDeger)
                    {
                        degisenBaudRate = (int)item.ComboDeger;
                        sonuc = true;
                    }
                    else
                        degisenBaudRate = -1;
                }
                if (item.Adres == Utils.strAdres(OzelDurumlar.Sabitler.KOLE_ID_ADRES))
                {
                    // Slave ID is compared as text: Deger "5" against doubleDeger 5 formatted by
                    // ToString gives "5" and counts as unchanged. Convert.ToByte throws for text
                    // outside 0–255 or not a whole number.
                    if (item.Deger != item.doubleDeger.ToString())
                    {
                        degisenSlaveID = Convert.ToByte(item.Deger);
                        sonuc = true;
                    }
                    else
                        degisenSlaveID = 0;
                }
            }

            if (sonuc)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Tick of the one-shot status timer.
        /// </summary>
        private void TimerStatusAyarlar_Tick(object sender, EventArgs e)
        {
            Metodlar.StatusBarReset(null, this);
            TimerStatusAyarlar.Stop();
        }

        /// <summary>
        /// Rebuilds each row's shown value from its device value, using the same per-type decimal
        /// counts as ListeXMLOku. editDeger and stringEditDeger are reset to that value too, so a
        /// later focus loss cannot bring a discarded edit back. For example, a float2 row with
        /// doubleDeger 1234.5 in an en-US UI shows "1,234.50". Combo rows take back the device
        /// index and look up its text.
        /// </summary>
        public void FillCancelChanges(ListView lv)
        {
            foreach (Hucre item in lv.Items)
            {
                if (item.Tip == "float")
                {
                    item.Deger = String.Format(ci, "{0:#,0.0}", item.doubleDeger);
                    item.editDeger = item.doubleDeger;
                }
                else
                    if (item.Tip == "float2")
                    {
                        item.Deger = String.Format(ci, "{0:#,0.00}", item.doubleDeger);
                        item.editDeger = item.doubleDeger;
                    }
                    else
                        if (item.Tip == "float3" || item.Tip == "counter3")
                        {
                            item.Deger = String.Format(ci, "{0:#,0.000}", item.doubleDeger);
                            item.editDeger = item.doubleDeger;
                        }
                        else
                            if (item.Tip == "counter4")
                            {
                                item.Deger = String.Format(ci, "{0:#,0.0000}", item.doubleDeger);
                                item.editDeger = item.doubleDeger;
                            }
                            else
                                if (item.Tip == "integer" || item.Tip == "ctr")
                                {
                                    item.Deger = String.Format(ci, "{0:#,0}", item.doubleDeger);
                                    item.editDeger = item.doubleDeger;
                                }
                                else
                                    if (item.Tip == "string")
                                    {
                                        item.Deger = item.stringDeger;
                                        item.stringEditDeger = item.stringDeger;
                                    }
                                    else
                                        if (item.Tip == "counter")
                                        {
                                            item.Deger = String.Format(ci, "{0:#,0.0}", item.doubleDeger);
                                            item.editDeger = item.doubleDeger;
                                        }
                                        else
                                            if (item.Tip == "combo")
                                            {
                                                item.ComboDeger = item.doubleDeger;
                                                ComboDegerGetir(item, lv);
                                            }
            }
        }

        /// <summary>
        /// Turns editing on or off for the rows whose ReadWriteDurum equals rwGrup and leaves other
        /// rows untouched. Turning it off also clears rwEditDurum. The editMode parameter hides the
        /// field of the same name, and this method does not change the field.
        /// </summary>
        private void ChangeModeAll(bool editMode, ListView lv, String rwGrup)
        {
            // Also records lv as the last list, overwriting whatever lv_SelectionChanged stored.
            lastLW = lv;

            if (editMode)
            {
                foreach (Hucre item in lv.Items)
                {
                    if (item.ReadWriteDurum == rwGrup)
                        item.ReadWrite = true;
                }
            }
            else
            {
                foreach (Hucre item in lv.Items)
                {
                    if (item.ReadWriteDurum == rwGrup)
                    {
                        item.ReadWrite = false;
                        item.rwEditDurum = false;
                    }
                }
            }
        }

        /// <summary>
        /// Closes the open row of lv, if any: clears its rwEditDurum and its selection. A null list
        /// or an empty selection does nothing.
        /// </summary>
        private void LastLWKapat(ListView lv)
        {
            if (lv != null && lv.SelectedItem != null)
            {
                Hucre item = (Hucre)lv.SelectedItem;
                item.rwEditDurum = false;
                // Setting -1 raises SelectionChanged, which lv_SelectionChanged ignores because
                // nothing is selected.
                lv.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Per-key filter for the value editor of lv's selected row. It limits digits per type
        /// (integer-part length and decimal places), lets letters through only for strings, allows
        /// one decimal separator, and allows minus only for the signed float types. Enter commits
        /// and Escape reverts. Any key not listed is marked handled.
        /// </summary>
        private void InputCharCheck(object sender, KeyEventArgs e, ListView lv)
        {
            TextBox tb = sender as TextBox;

            if (lv == null)
                return;

            if (lv.SelectedItem == null)
                return;

            Hucre item = (Hucre)lv.SelectedItem;

            // ayracIndeks is the position of the UI decimal separator, or -1, and adet counts the
            // separator plus every character after it. For "12,34": index 2, length 5, adet 3, so
            // two decimals are already typed.
            string ayrac = ci.NumberFormat.NumberDecimalSeparator;

            int ayracIndeks = tb.Text.IndexOf(ayrac);
            int textlen = tb.Text.Length;
            int adet = textlen - ayracIndeks;
            int selectAdet = tb.SelectionLength;

            // Digit keys: D0–D9 on the top row and NumPad0–NumPad9, as numbered in WPF's Key
            // enumeration.
            if ((int)e.Key >= 34 && (int)e.Key <= 43 || (int)e.Key >= 74 && (int)e.Key <= 83)
            {
                if (item.Tip == "float")
                {
                    // With the whole text selected the digit replaces it, so no limit applies.
                    if (selectAdet == textlen)
                        return;

                    // float: digits stop at 12 characters while there is no separator, and once
                    // one decimal is typed (adet > 1). The types below follow the same pattern:
                    // float2 7 characters and 2 decimals, float3 7 and 3, counter3 11 and 3,
                    // counter4 8 and 4, counter 11 and 1.
                    if (textlen == 12 && ayracIndeks == -1)
                    {
                        e.Handled = true;
                        return;
                    }
                    if (adet > 1 && ayracIndeks != -1)
                    {
                        e.Handled = true;
                    }
                    else
                        return;
                }
                else
                    if (item.Tip == "float2")
                    {
                        if (selectAdet == textlen)
                            return;

                        if (textlen == 7 && ayracIndeks == -1)
                        {
                            e.Handled = true;
                            return;
                        }
                        if (adet > 2 && ayracIndeks != -1)
                        {
                            e.Handled = true;
                        }
                        else
                            return;
                    }
                    else
                        if (item.Tip == "float3")
                        {
                            if (selectAdet == textlen)
                                return;

                            if (textlen == 7 && ayracIndeks == -1)
                            {
                                e.Handled = true;
                                return;
                            }
                            if (adet > 3 && ayracIndeks != -1)
                            {
                                e.Handled = true;
                            }
                            else
                                return;
                        }
                        else
                            if (item.Tip == "counter3")
                            {
                                if (selectAdet == textlen)
                                    return;

                                if (textlen == 11 && ayracIndeks == -1)
                                {
                                    e.Handled = true;
                                    return;
                                }
                                if (adet > 3 && ayracIndeks != -1)
                                {
                                    e.Handled = true;
                                }
                                else
                                    return;
                            }
                            else
                                if (item.Tip == "counter4")
                                {
                                    if (selectAdet == textlen)
                                        return;

                                    if (textlen == 8 && ayracIndeks == -1)
                                    {
                                        e.Handled = true;
                                        return;
                                    }
                                    if (adet > 4 && ayracIndeks != -1)
                                    {
                                        e.Handled = true;
                                    }
                                    else
                                        return;
                                }
                                else
                                    if (item.Tip == "integer" || item.Tip == "ctr")
                                    {
                                        if (selectAdet == textlen)
                                            return;

                                        // integer and ctr: 9 characters in all, whether or not a
                                        // separator is present.
                                        if (textlen == 9)
                                        {
                                            e.Handled = true;
                                            return;
                                        }
                                        else
                                            return;
                                    }
                                    else
                                        if (item.Tip == "counter")
                                        {
                                            if (selectAdet == textlen)
                                                return;

                                            if (textlen == 11 && ayracIndeks == -1)
                                            {
                                                e.Handled = true;
                                                return;
                                            }
                                            if (adet > 1 && ayracIndeks != -1)
                                            {
                                                e.Handled = true;
                                            }
                                            else
                                                return;
                                        }
                                        else
                                            if (item.Tip == "string")
                                            {
                                                if (selectAdet == textlen)
                                                    return;

                                                // Strings may hold at most 24 characters.
                                                if (textlen >= 24)
                                                {
                                                    e.Handled = true;
                                                }
                                                else
                                                    return;
                                            }
            }
            else
                if ((int)e.Key >= 44 && (int)e.Key <= 69 || e.Key == Key.Oem7)
                {
                    if (item.Tip == "string")
                    {
                        if (!Keyboard.IsKeyToggled(Key.CapsLock) && e.Key == Key.I)
                        {
                            e.Handled = true;
                            return;
                        }
                        else
                            if (Keyboard.IsKeyToggled(Key.CapsLock) && e.Key == Key.Oem7)
                            {
                                e.Handled = true;
                                return;
                            }

                        if (selectAdet == textlen)
                            return;

                        if (textlen >= 24)
                        {
                            e.Handled = true;
                        }
                        else
                            return;
                    }

                    e.Handled = true;
                }
                else
                    if (e.Key == Key.Decimal || e.Key == Key.OemComma || e.Key == Key.OemPeriod)
                    {
                        if (item.Tip == "float" || item.Tip == "counter" || item.Tip == "float2" ||
                            item.Tip == "float3" || item.Tip == "counter3" || item.Tip == "counter4")
                        {
                            if (ayracIndeks != -1)
                                e.Handled = true;
                            else
                                return;
                        }
                        else
                            if (item.Tip == "integer" || item.Tip == "ctr")
                            {
                                e.Handled = true;
                                return;
                            }
                            else
                                if (item.Tip == "string")
                                {
                                    e.Handled = true;
                                    return;
                                }
                    }
                    else
                        if (e.Key == Key.OemMinus || e.Key == Key.Subtract)
                        {
                            if (item.Tip == "float" || item.Tip == "float2" || item.Tip == "float3" || item.Tip == "counter")
                            {
                                return;
                            }
                            e.Handled = true;
                        }
                        else
                            if (e.Key == Key.Return)
                            {
                                if (tb != null)
                                {
                                    if (item.Tip != "string")
                                    {
                                        // Text with a UI group separator after its first character
                                        // is left as it is, and Enter neither commits nor moves.
                                        // txtAyarlar_IsVisibleChanged strips such separators when
                                        // the editor opens, so this only catches one typed
                                        // afterwards.
                                        if (tb.Text.IndexOf(ci.NumberFormat.NumberGroupSeparator) > 0)
                                            return;

                                        String satir = tb.Text;
                                        satir = satir.Replace(ci.NumberFormat.NumberGroupSeparator, "");
                                        satir = satir.Replace(ci.NumberFormat.NumberDecimalSeparator, this.sysci.NumberFormat.NumberDecimalSeparator);

                                        Double hedefDeger;
                                        // TryParse uses sysci. Text that does not parse keeps the
                                        // editor open.
                                        bool sonuc = Double.TryParse(satir, out hedefDeger);
                                        if (!sonuc)
                                        {
                                            e.Handled = true;
                                            return;
                                        }
                                        // An out-of-range value is replaced by the nearest limit
                                        // and selected, and a second Enter accepts it. For
                                        // example, with limits 0 and 100 and 250 typed, the editor
                                        // shows 100 and the next Enter commits 100.
                                        if (!TextBoxMask(tb, lv, satir))
                                        {
                                            tb.SelectAll();
                                            e.Handled = true;
                                            return;
                                        }

                                        // The editor shows the value reformatted with ci and the
                                        // type's decimals. item.Deger itself is rewritten from
                                        // editDeger when the editor loses focus, in
                                        // LostFocusCharCheck.
                                        if (item.Tip == "float")
                                        {
                                            Double aDeger = Convert.ToDouble(satir);
                                            tb.Text = String.Format(ci, "{0:#,0.0}", aDeger);
                                            item.editDeger = aDeger;
                                        }
                                        else
                                            if (item.Tip == "float2")
                                            {
                                                Double aDeger = Convert.ToDouble(satir);
                                                tb.Text = String.Format(ci, "{0:#,0.00}", aDeger);
                                                item.editDeger = aDeger;
                                            }
                                            else
                                                if (item.Tip == "float3" || item.Tip == "counter3")
                                                {
                                                    Double aDeger = Convert.ToDouble(satir);
                                                    tb.Text = String.Format(ci, "{0:#,0.000}", aDeger);
                                                    item.editDeger = aDeger;
                                                }
                                                else
                                                    if (item.Tip == "counter4")
                                                    {
                                                        Double aDeger = Convert.ToDouble(satir);
                                                        tb.Text = String.Format(ci, "{0:#,0.0000}", aDeger);
                                                        item.editDeger = aDeger;
                                                    }
                                                    else
                                                        if (item.Tip == "integer" || item.Tip == "ctr")
                                                        {
                                                            Double aDeger = Convert.ToDouble(satir);
                                                            tb.Text = String.Format(ci, "{0:#,0}", aDeger);
                                                            item.editDeger = aDeger;
                                                        }
                                                        else
                                                            if (item.Tip == "counter")
                                                            {
                                                                Double aDeger = Convert.ToDouble(satir);
                                                                tb.Text = String.Format(ci, "{0:#,0.0}", aDeger);
                                                                item.editDeger = aDeger;
                                                            }
                                    }
                                    else
                                    {
                                        // Strings are trimmed and must be non-empty ASCII letters,
                                        // digits and spaces; otherwise Enter is marked handled and
                                        // the editor stays open.
                                        tb.Text = tb.Text.Trim();
                                        Regex regex = new Regex("^[a-zA-Z0-9 ]*$");
                                        if (!regex.IsMatch(tb.Text))
                                        {
                                            e.Handled = true;
                                            return;
                                        }
                                        if (tb.Text == "")
                                        {
                                            e.Handled = true;
                                            return;
                                        }

                                        item.stringEditDeger = tb.Text;
                                    }
                                }

                                // Moves to the next row whose ReadWrite is true, wrapping from the
                                // last row to row 0: with 4 rows, row 3 selected and rows 0 and 1
                                // read-only, the search wraps to 0, passes 1 and selects 2. If it
                                // runs off the end, row 0 is selected and the method returns
                                // before the state updates below.
                                int selectedIndex = lv.SelectedIndex;
                                selectedIndex++;
                                if (selectedIndex > lv.Items.Count - 1)
                                {
                                    selectedIndex = 0;
                                }

                                Hucre itemys = (Hucre)lv.Items[selectedIndex];
                                while (!itemys.ReadWrite)
                                {
                                    selectedIndex++;
                                    if (selectedIndex > lv.Items.Count - 1)
                                    {
                                        lv.SelectedIndex = 0;
                                        return;
                                    }
                                    itemys = (Hucre)lv.Items[selectedIndex];
                                }
                                lv.SelectedIndex = selectedIndex;

                                // Entry is finished: editMode is cleared and Save, Cancel and
                                // File, which txtAyarlar_KeyDown disabled for this same key, are
                                // enabled again.
                                editMode = false;
                                SaveChanges.IsEnabled = true;
                                CancelChanges.IsEnabled = true;
                                FileSettings.IsEnabled = true;
                            }
                            else
                                if (e.Key == Key.Escape)
                                {
                                    if (item.Tip == "float")
                                    {
                                        tb.Text = String.Format(ci, "{0:#,0.0}", item.doubleDeger);
                                    }
                                    else
                                        if (item.Tip == "float2")
                                        {
                                            tb.Text = String.Format(ci, "{0:#,0.00}", item.doubleDeger);
                                        }
                                        else
                                            if (item.Tip == "float3" || item.Tip == "counter3")
                                            {
                                                tb.Text = String.Format(ci, "{0:#,0.000}", item.doubleDeger);
                                            }
                                            else
                                                if (item.Tip == "counter4")
                                                {
                                                    tb.Text = String.Format(ci, "{0:#,0.0000}", item.doubleDeger);
                                                }
                                                else
                                                    if (item.Tip == "integer" || item.Tip == "ctr")
                                                    {
                                                        tb.Text = String.Format(ci, "{0:#,0}", item.doubleDeger);
                                                    }
                                                    else
                                                        if (item.Tip == "string")
                                                        {
                                                            tb.Text = item.stringDeger;
                                                        }
                                                        else
                                                            if (item.Tip == "counter")
                                                            {
                                                                tb.Text = String.Format(ci, "{0:#0.0}", item.doubleDeger);
                                                            }

                                    tb.Focus();
                                    tb.SelectAll();
                                    editMode = false;
                                    SaveChanges.IsEnabled = true;
                                    CancelChanges.IsEnabled = true;
                                    FileSettings.IsEnabled = true;
                                }
                                else
                                    if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
                                    {
                                        SaveChanges.Focus();
                                    }
                                    else
                                        e.Handled = true;
        }

        /// <summary>
        /// Copies the edit value back into the row's Deger when the editor loses focus. An
        /// editDeger of -1 is read as "no edit", and the device value is shown instead; for
        /// strings, an empty stringEditDeger plays that role. Formats match FillCancelChanges
        /// except for counter, which uses "#0.0" without grouping.
        /// </summary>
        private void LostFocusCharCheck(object sender, RoutedEventArgs e, ListView lv)
        {
            e.Handled = true;

            if (lv == null)
                return;

            if (lv.SelectedItem == null)
                return;

            Hucre item = (Hucre)lv.SelectedItem;
            if (item.Tip == "float")
            {
                if (item.editDeger == -1)
                {
                    item.Deger = String.Format(ci, "{0:#,0.0}", item.doubleDeger);
                }
                else
                {
                    item.Deger = String.Format(ci, "{0:#,0.0}", item.editDeger);
                }
            }
            else
                if (item.Tip == "float2")
                {
                    if (item.editDeger == -1)
                    {
                        item.Deger = String.Format(ci, "{0:#,0.00}", item.doubleDeger);
                    }
                    else
                    {
                        item.Deger = String.Format(ci, "{0:#,0.00}", item.editDeger);
                    }
                }
                else
                    if (item.Tip == "float3" || item.Tip == "counter3")
                    {
                        if (item.editDeger == -1)
                        {
                            item.Deger = String.Format(ci, "{0:#,0.000}", item.doubleDeger);
                        }
                        else
                        {
                            item.Deger = String.Format(ci, "{0:#,0.000}", item.editDeger);
                        }
                    }
                    else
                        if (item.Tip == "counter4")
                        {
                            if (item.editDeger == -1)
                            {
                                item.Deger = String.Format(ci, "{0:#,0.0000}", item.doubleDeger);
                            }
                            else
                            {
                                item.Deger = String.Format(ci, "{0:#,0.0000}", item.editDeger);
                            }
                        }
                        else
                            if (item.Tip == "integer" || item.Tip == "ctr")
                            {
                                if (item.editDeger == -1)
                                {
                                    item.Deger = String.Format(ci, "{0:#,0}", item.doubleDeger);
                                }
                                else
                                {
                                    item.Deger = String.Format(ci, "{0:#,0}", item.editDeger);
                                }
                            }
                            else
                                if (item.Tip == "string")
                                {
                                    if (item.stringEditDeger == "")
                                        item.Deger = item.stringDeger;
                                    else
                                        item.Deger = item.stringEditDeger;
                                }
                                else
                                    if (item.Tip == "counter")
                                    {
                                        if (item.editDeger == -1)
                                        {
                                            item.Deger = String.Format(ci, "{0:#0.0}", item.doubleDeger);
                                        }
                                        else
                                        {
                                            item.Deger = String.Format(ci, "{0:#0.0}", item.editDeger);
                                        }
                                    }
        }

        /// <summary>
        /// Range check for the selected row, applied only when AltLimit and UstLimit are both set
        /// and UstLimitOzel is empty. On a violation the editor text becomes the limit and false is
        /// returned; nothing is committed here. lv must have a selected row, and cevrimDeger must
        /// already be in sysci form.
        /// </summary>
        private bool TextBoxMask(object sender, ListView lv, String cevrimDeger)
        {
            TextBox tb = (TextBox)sender;

            Hucre item = (Hucre)lv.SelectedItem;
            if (item.AltLimit != "" && item.UstLimit != "" && item.UstLimitOzel == "")
            {
                Double hedefDeger = Convert.ToDouble(cevrimDeger);

                // Limits are stored with '.' decimals: "0.5" becomes "0,5" under a tr-TR sysci
                // before parsing, and the editor shows the limit with ci's separator.
                if (hedefDeger < Convert.ToDouble(item.AltLimit.Replace(".", this.sysci.NumberFormat.NumberDecimalSeparator)))
                {
                    tb.Text = item.AltLimit.Replace(".", this.ci.NumberFormat.NumberDecimalSeparator);
                    return false;
                }
                else
                    if (hedefDeger > Convert.ToDouble(item.UstLimit.Replace(".", this.sysci.NumberFormat.NumberDecimalSeparator)))
                    {
                        tb.Text = item.UstLimit.Replace(".", this.ci.NumberFormat.NumberDecimalSeparator);
                        return false;
                    }
            }
            return true;
        }

        /// <summary>
        /// Key handling for a row's combo in edit state. Enter moves to the next editable row using
        /// the same wrap rule as InputCharCheck, Escape puts the device index back into the combo,
        /// and Ctrl focuses Save.
        /// </summary>
        private void ComboCheck(object sender, KeyEventArgs e, ListView lv)
        {
            ComboBox cmb = sender as ComboBox;

            if (lv == null)
                return;

            if (lv.SelectedItem == null)
                return;

            Hucre item = (Hucre)lv.SelectedItem;

            if (e.Key == Key.Return)
            {
                int selectedIndex = lv.SelectedIndex;
                selectedIndex++;
                if (selectedIndex > lv.Items.Count - 1)
                {
                    selectedIndex = 0;
                }

                Hucre itemys = (Hucre)lv.Items[selectedIndex];
                // The next row is taken directly when it is editable; otherwise the loop goes on
                // and selects row 0 once it passes the end.
                if (itemys.ReadWrite)
                {
                    lv.SelectedIndex = selectedIndex;
                    return;
                }
                while (true)
                {
                    selectedIndex++;
                    if (selectedIndex > lv.Items.Count - 1)
                    {
                        lv.SelectedIndex = 0;
                        return;
                    }
                    itemys = (Hucre)lv.Items[selectedIndex];
                    if (itemys.ReadWrite)
                    {
                        lv.SelectedIndex = selectedIndex;
                        return;
                    }
                }
            }
            else
                if (e.Key == Key.Escape)
                {
                    // Casting doubleDeger to int gives the device's list index, e.g. 2.0 → 2.
                    cmb.SelectedIndex = (int)item.doubleDeger;
                    return;
                }
                else
                    if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
                    {
                        SaveChanges.Focus();
                        return;
                    }

            // doubleDeger stays the value read from the device, so Save sees the new selection
            // as a change and Cancel can restore the old one.
            e.Handled = true;
        }

        private void ComboChange(object sender, SelectionChangedEventArgs e, ListView lv)
        {
            // Uses the combo's own row: every row holds a hidden combo bound to its ComboDeger, so
            // an Import that sets a row's ComboDeger raises this for that row, not the selected one.
            Hucre item = ((ComboBox)sender).DataContext as Hucre;
            if (item != null)
            {
                ComboDegerGetir(item, lv);
            }
        }

        /// <summary>
        /// Sets the row's shown text to entry number ComboDeger of ComboListe, truncated to int, so
        /// 2.0 selects the third entry. An index outside the list asks whether to exit: Yes ends
        /// the process with exit code 1, and No leaves Deger unchanged.
        /// </summary>
        public void ComboDegerGetir(Hucre h, ListView lv)
        {
            try
            {
                h.Deger = h.ComboListe[(int)h.ComboDeger];
            }
            catch (Exception ae)
            {
                MessageBoxResult sonuc = MessageBox.Show(ae.Message + "\n" + "Cihaz modeliniz yanlış olabilir! (" + "Device model may be wrong!" + ")" + "\n" + "Çıkmak ister misiniz? (Do you want to exit?)", "Hata", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No);
                if (sonuc == MessageBoxResult.Yes)
                {
                    Environment.Exit(1);
                }
            }
        }

        /// <summary>
        /// Attached only in edit state. Selecting a row marks it as the one being edited
        /// (rwEditDurum true) and clears the flag on every other row of that list. Moving to
        /// another list first closes the row open in the previous one.
        /// </summary>
        private void lv_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marks the event handled so it bubbles no further up the element tree.
            e.Handled = true;
            ListView lv = (ListView)sender;

            if (lv != null && lv.SelectedItem != null)
            {
                if (lv != lastLW)
                {
                    LastLWKapat(lastLW);
                }

                lastLW = lv;

                foreach (Hucre hucre in lv.Items)
                {
                    hucre.rwEditDurum = false;
                }

                Hucre item = (Hucre)lv.SelectedItem;
                item.rwEditDurum = true;
            }
        }

        /// <summary>
        /// When a value editor becomes visible, it takes focus, drops UI group separators and
        /// selects all its text, so the first digit replaces the text and Enter is not stopped by a
        /// separator. For example, "1.234,5" in a tr-TR UI becomes "1234,5".
        /// </summary>
        private void txtAyarlar_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(bool)e.NewValue)
                return;

            TextBox tb = (TextBox)sender;
            if (tb != null)
            {
                tb.Focus();

                String satir = tb.Text;
                satir = satir.Replace(ci.NumberFormat.NumberGroupSeparator, "");
                tb.Text = satir;

                tb.SelectAll();
            }
        }

        /// <summary>
        /// Focus loss always ends the entry. The textbox name selects the ListView whose selected
        /// row gets its Deger rebuilt; names not in the switch are ignored.
        /// </summary>
        private void txtAyarlar_LostFocus(object sender, RoutedEventArgs e)
        {
            editMode = false;
            // Only in edit mode: after Save or Cancel hides the editor, its late LostFocus leaves
            // the menus as those left them.
            if (!EditSettings.IsEnabled)
            {
                SaveChanges.IsEnabled = true;
                CancelChanges.IsEnabled = true;
                FileSettings.IsEnabled = true;
            }

            TextBox tb = (TextBox)sender;
            if (tb != null)
            {
                switch (tb.Name)
                {
                    case "txtTemelAyarlar1":
                        LostFocusCharCheck(sender, e, lvTemelAyarlar1);
                        break;
                    case "txtTemelAyarlar2":
                        LostFocusCharCheck(sender, e, lvTemelAyarlar2);
                        break;
                    case "txtAlarmAyarlar1":
                        LostFocusCharCheck(sender, e, lvAlarmAyarlar1);
                        break;
                    case "txtAlarmAyarlar2":
                        LostFocusCharCheck(sender, e, lvAlarmAyarlar2);
                        break;
                    case "txtAlarmAyarlar3":
                        LostFocusCharCheck(sender, e, lvAlarmAyarlar3);
                        break;
                    case "txtAlarmAyarlar4":
                        LostFocusCharCheck(sender, e, lvAlarmAyarlar4);
                        break;
                    case "txtAlarmAyarlar5":
                        LostFocusCharCheck(sender, e, lvAlarmAyarlar5);
                        break;
                    case "txtAlarmAyarlar6":
                        LostFocusCharCheck(sender, e, lvAlarmAyarlar6);
                        break;
                    case "txtEnergyAyarlar1":
                        LostFocusCharCheck(sender, e, lvEnergyAyarlar1);
                        break;
                    case "txtEnergyAyarlar2":
                        LostFocusCharCheck(sender, e, lvEnergyAyarlar2);
                        break;
                    case "txtEnergyAyarlar3":
                        LostFocusCharCheck(sender, e, lvEnergyAyarlar3);
                        break;
                    case "txtDIOAyarlar1":
                        LostFocusCharCheck(sender, e, lvDIOAyarlar1);
                        break;
                    case "txtDIOAyarlar2":
                        LostFocusCharCheck(sender, e, lvDIOAyarlar2);
                        break;
                    case "txtDIOAyarlar3":
                        LostFocusCharCheck(sender, e, lvDIOAyarlar3);
                        break;
                    case "txtAOAyarlar1":
                        LostFocusCharCheck(sender, e, lvAOAyarlar1);
                        break;
                }
            }
        }

        /// <summary>
        /// Every key in a value editor, Enter and Escape included, first marks an entry as in
        /// progress and disables Save, Cancel and File. InputCharCheck re-enables them on Enter or
        /// Escape, and focus loss re-enables them in edit state. The textbox name maps to its
        /// ListView.
        /// </summary>
        private void txtAyarlar_KeyDown(object sender, KeyEventArgs e)
        {
            editMode = true;
            SaveChanges.IsEnabled = false;
            CancelChanges.IsEnabled = false;
            FileSettings.IsEnabled = false;

            TextBox tb = (TextBox)sender;
            if (tb != null)
            {
                switch (tb.Name)
                {
                    case "txtTemelAyarlar1":
                        InputCharCheck(sender, e, lvTemelAyarlar1);
                        break;
                    case "txtTemelAyarlar2":
                        InputCharCheck(sender, e, lvTemelAyarlar2);
                        break;
                    case "txtAlarmAyarlar1":
                        InputCharCheck(sender, e, lvAlarmAyarlar1);
                        break;
                    case "txtAlarmAyarlar2":
                        InputCharCheck(sender, e, lvAlarmAyarlar2);
                        break;
                    case "txtAlarmAyarlar3":
                        InputCharCheck(sender, e, lvAlarmAyarlar3);
                        break;
                    case "txtAlarmAyarlar4":
                        InputCharCheck(sender, e, lvAlarmAyarlar4);
                        break;
                    case "txtAlarmAyarlar5":
                        InputCharCheck(sender, e, lvAlarmAyarlar5);
                        break;
                    case "txtAlarmAyarlar6":
                        InputCharCheck(sender, e, lvAlarmAyarlar6);
                        break;
                    case "txtEnergyAyarlar1":
                        InputCharCheck(sender, e, lvEnergyAyarlar1);
                        break;
                    case "txtEnergyAyarlar2":
                        InputCharCheck(sender, e, lvEnergyAyarlar2);
                        break;
                    case "txtEnergyAyarlar3":
                        InputCharCheck(sender, e, lvEnergyAyarlar3);
                        break;
                    case "txtDIOAyarlar1":
                        InputCharCheck(sender, e, lvDIOAyarlar1);
                        break;
                    case "txtDIOAyarlar2":
                        InputCharCheck(sender, e, lvDIOAyarlar2);
                        break;
                    case "txtDIOAyarlar3":
                        InputCharCheck(sender, e, lvDIOAyarlar3);
                        break;
                    case "txtAOAyarlar1":
                        InputCharCheck(sender, e, lvAOAyarlar1);
                        break;
                }
            }
        }

        /// <summary>
        /// A combo editor that becomes visible takes keyboard focus.
        /// </summary>
        private void cmbAyarlar_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(bool)e.NewValue)
                return;

            ComboBox cmb = (ComboBox)sender;
            if (cmb != null)
            {
                cmb.Focus();
            }
        }

        /// <summary>
        /// Marks every combo key handled and, in edit state only, passes it to ComboCheck for the
        /// list that matches the combo's name. The switch has no cases for the Energy lists, so a
        /// combo with any other name gets only the handled mark.
        /// </summary>
        private void cmbAyarlar_KeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
            ComboBox cmb = (ComboBox)sender;
            if (cmb != null)
            {
                if (!EditSettings.IsEnabled)
                {
                    switch (cmb.Name)
                    {
                        case "cmbTemelAyarlar1":
                            ComboCheck(sender, e, lvTemelAyarlar1);
                            break;
                        case "cmbTemelAyarlar2":
                            ComboCheck(sender, e, lvTemelAyarlar2);
                            break;
                        case "cmbAlarmAyarlar1":
                            ComboCheck(sender, e, lvAlarmAyarlar1);
                            break;
                        case "cmbAlarmAyarlar2":
                            ComboCheck(sender, e, lvAlarmAyarlar2);
                            break;
                        case "cmbAlarmAyarlar3":
                            ComboCheck(sender, e, lvAlarmAyarlar3);
                            break;
                        case "cmbAlarmAyarlar4":
                            ComboCheck(sender, e, lvAlarmAyarlar4);
                            break;
                        case "cmbAlarmAyarlar5":
                            ComboCheck(sender, e, lvAlarmAyarlar5);
                            break;
                        case "cmbAlarmAyarlar6":
                            ComboCheck(sender, e, lvAlarmAyarlar6);
                            break;
                        case "cmbDIOAyarlar1":
                            ComboCheck(sender, e, lvDIOAyarlar1);
                            break;
                        case "cmbDIOAyarlar2":
                            ComboCheck(sender, e, lvDIOAyarlar2);
                            break;
                        case "cmbDIOAyarlar3":
                            ComboCheck(sender, e, lvDIOAyarlar3);
                            break;
                        case "cmbAOAyarlar1":
                            ComboCheck(sender, e, lvAOAyarlar1);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Marking the event handled stops this combo's SelectionChanged, a bubbling routed event
        /// that ComboBox and ListView share, from reaching lv_SelectionChanged on the enclosing
        /// list. In edit state only, the row's text is updated through ComboChange.
        /// </summary>
        private void cmbAyarlar_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;
            ComboBox cmb = (ComboBox)sender;
            if (cmb != null)
            {
                if (!EditSettings.IsEnabled)
                {
                    switch (cmb.Name)
                    {
                        case "cmbTemelAyarlar1":
                            ComboChange(sender, e, lvTemelAyarlar1);
                            break;
                        case "cmbTemelAyarlar2":
                            ComboChange(sender, e, lvTemelAyarlar2);
                            break;
                        case "cmbAlarmAyarlar1":
                            ComboChange(sender, e, lvAlarmAyarlar1);
                            break;
                        case "cmbAlarmAyarlar2":
                            ComboChange(sender, e, lvAlarmAyarlar2);
                            break;
                        case "cmbAlarmAyarlar3":
                            ComboChange(sender, e, lvAlarmAyarlar3);
                            break;
                        case "cmbAlarmAyarlar4":
                            ComboChange(sender, e, lvAlarmAyarlar4);
                            break;
                        case "cmbAlarmAyarlar5":
                            ComboChange(sender, e, lvAlarmAyarlar5);
                            break;
                        case "cmbAlarmAyarlar6":
                            ComboChange(sender, e, lvAlarmAyarlar6);
                            break;
                        case "cmbDIOAyarlar1":
                            ComboChange(sender, e, lvDIOAyarlar1);
                            break;
                        case "cmbDIOAyarlar2":
                            ComboChange(sender, e, lvDIOAyarlar2);
                            break;
                        case "cmbDIOAyarlar3":
                            ComboChange(sender, e, lvDIOAyarlar3);
                            break;
                        case "cmbAOAyarlar1":
                            ComboChange(sender, e, lvAOAyarlar1);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Regenerates the item views of all fifteen lists, so every row's display reads its
        /// current Hucre values again.
        /// </summary>
        public void AyarlarEkranTazele()
        {
            lvTemelAyarlar1.Items.Refresh();
            lvTemelAyarlar2.Items.Refresh();
            lvAlarmAyarlar1.Items.Refresh();
            lvAlarmAyarlar2.Items.Refresh();
            lvAlarmAyarlar3.Items.Refresh();
            lvAlarmAyarlar4.Items.Refresh();
            lvAlarmAyarlar5.Items.Refresh();
            lvAlarmAyarlar6.Items.Refresh();
            lvEnergyAyarlar1.Items.Refresh();
            lvEnergyAyarlar2.Items.Refresh();
            lvEnergyAyarlar3.Items.Refresh();
            lvDIOAyarlar1.Items.Refresh();
            lvDIOAyarlar2.Items.Refresh();
            lvDIOAyarlar3.Items.Refresh();
            lvAOAyarlar1.Items.Refresh();
        }
    }
}
