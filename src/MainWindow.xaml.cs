/*
 * Reads a device's registers over a serial port or Modbus TCP and shows them in grouped ListViews,
 * one set per tab. On load it takes the embedded XML register map of the saved model, builds every
 * Hucre row from it, including setWin's lists, and localizes texts and number formats. A
 * BackgroundWorker loop calls Sorgula with aktifTab (0–8, or 99 for the settings block); Sorgula
 * reads register blocks through rwd and FillDynamicData copies the values into the rows. Dialogs
 * that use the device pause that loop through _pauseEvent, and TCP errors arrive through a
 * callback that fails the next read.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Input;
using System.Windows.Data;
using System.ComponentModel;
using System.Reflection;
using System.Resources;
using System.Globalization;
using System.Xml;
using System.IO;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ElroVio
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Record nodes of the model's register map, taken by ListeHazirla from the shared xml
        /// document; DilDegistirHucre walks them to match each row to its records by Adres.
        /// </summary>
        private XmlNodeList xnList;
        /// <summary>
        /// One document reused for everything: ModelAyarla loads the model's register map into it
        /// and AlarmSabitleri later overwrites it with the alarm tables, so ListeHazirla has to
        /// read it before AlarmSabitleri runs.
        /// </summary>
        private XmlDocument xml = new XmlDocument();
        private XmlNodeList xnListAlarm;
        /// <summary>
        /// Alarm code text mapped to its description, filled by AlarmSabitleri. Lookups use
        /// doubleDeger.ToString(), so a read value of 12.0 finds the key "12"; a code missing from
        /// the table gives null, which is what a Hashtable returns for an absent key.
        /// </summary>
        private Hashtable htAlarmID = new Hashtable();
        /// <summary>
        /// Same keys as htAlarmID, mapping each alarm code to the unit that FillDynamicData puts on
        /// the row named by an alarm row's BirimOzel.
        /// </summary>
        private Hashtable htAlarmBirim = new Hashtable();
        /// <summary>
        /// Alarm state code text mapped to its description, keyed by each record's Alarm_Durum
        /// element.
        /// </summary>
        private Hashtable htAlarmDurum = new Hashtable();
        /// <summary>
        /// Language used for every visible text and for number and date formatting; DilDegistir
        /// replaces ci and rm together, so they always name the same language.
        /// </summary>
        private CultureInfo ci;
        private ResourceManager rm;

        /// <summary>
        /// Assembly that every ResourceManager here searches for the "ElroVio.lang." resource sets.
        /// </summary>
        private Assembly asm = Assembly.Load("ElroVio");
        public NorvetroComRWD rwd = new NorvetroComRWD();
        public Dispatcher uiDispatcher;
        /// <summary>
        /// Single sorguWin and setWin instances kept for the window's lifetime, so DilDegistir,
        /// EkranHazirla and Sorgula(99) can fill their controls before and between showings.
        /// </summary>
        public sorguWindow sorguWin = new sorguWindow();
        private setWindow setWin = new setWindow();
        /// <summary>
        /// Each of the three timers stops itself in its first tick, so they act as one-shot delays
        /// that a caller restarts: 100 ms before polling starts, and 5 s or 1 s before the status
        /// bar is reset.
        /// </summary>
        public DispatcherTimer TimerStatus = new DispatcherTimer();
        private DispatcherTimer TimerSorgu = new DispatcherTimer();
        private DispatcherTimer TimerHata = new DispatcherTimer();
        /// <summary>
        /// Polling loop: DoWork runs worker_DoWork on a pool thread, and RunWorkerCompleted comes
        /// back on the UI thread because SorguBaslat calls RunWorkerAsync there.
        /// </summary>
        public BackgroundWorker worker = new BackgroundWorker();
        private readonly ManualResetEvent _shutdownEvent = new ManualResetEvent(false);
        /// <summary>
        /// Starts set. Reset blocks worker_DoWork at the top of its next cycle and Set releases it
        /// again; a read already under way still finishes first.
        /// </summary>
        public ManualResetEvent _pauseEvent = new ManualResetEvent(true);
        /// <summary>
        /// Set by modbusTCP_OnException; under TCP the next FillDynamicData or double-counter read
        /// clears it and throws, so the cycle in progress counts as failed.
        /// </summary>
        public bool sorunluOkuma;
        /// <summary>
        /// Block the worker reads next: the tab index 0–8 from the tab control, or 99 while
        /// Settings_Click wants the settings lists. It also indexes grupDurum, which has nine
        /// entries.
        /// </summary>
        public int aktifTab;
        /// <summary>
        /// Cleared only by Sorgula after the whole settings block has been read; Settings_Click
        /// sets it to true and waits for that.
        /// </summary>
        public bool sorguBekle = true;
        /// <summary>
        /// One flag per tab 0–8: true means the tab's lists were last put in the
        /// ExpanderGorunum(false, ...) state, and the group menu item then shows the
        /// cntGrupAcKapat0 caption. ModelAyarla replaces the whole array for each model.
        /// </summary>
        private Boolean[] grupDurum = new Boolean[9];
        /// <summary>
        /// Row positions in lvSayaclar1 and lvSayaclar2, seven rows apart, that receive the ten
        /// double counters when DBL_COUNTER is set.
        /// </summary>
        private int[] arr1 = new int[] { 0, 7, 14, 21, 28, 35, 42, 49, 56, 63 };
        private int[] arr2 = new int[] { 0, 7, 14, 21, 28, 35, 42, 49, 56, 63 };
        /// <summary>
        /// Indexes into rwd.doubleRegs in enumeration order, paired with arr1 and arr2 by position:
        /// for i = 1, row 7 of lvSayaclar1 gets element 5 and row 7 of lvSayaclar2 gets element 15.
        /// </summary>
        private int[] dbl1 = new int[] { 0, 5, 1, 6, 2, 7, 3, 8, 4, 9 };
        private int[] dbl2 = new int[] { 10, 15, 11, 16, 12, 17, 13, 18, 14, 19 };

        /// <summary>
        /// Wires the worker and the timers before any handler can use them, then applies the
        /// language: only a tr-TR thread culture gives Turkish, any other culture gives English,
        /// and the button of the active language is disabled. No register map is loaded yet at this
        /// point, so DilDegistir finds no map rows to translate and mostly sets captions and
        /// headers.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            uiDispatcher = Dispatcher.CurrentDispatcher;
            // Without this, CancelAsync in SorguDurdur would throw InvalidOperationException.
            worker.WorkerSupportsCancellation = true;
            worker.WorkerReportsProgress = true;
            worker.DoWork += new DoWorkEventHandler(worker_DoWork);
            worker.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
            TimerSorgu.Tick += TimerSorgu_Tick;
            TimerSorgu.Interval = TimeSpan.FromMilliseconds(100);
            TimerStatus.Tick += TimerStatus_Tick;
            TimerStatus.Interval = TimeSpan.FromMilliseconds(5000);
            TimerHata.Tick += TimerHata_Tick;
            TimerHata.Interval = TimeSpan.FromMilliseconds(1000);
            if (Thread.CurrentThread.CurrentCulture.Name == "tr-TR")
            {
                DilDegistir("tr-TR");
                btnTurkish.IsEnabled = false;
            }
            else
            {
                DilDegistir("en-US");
                btnEnglish.IsEnabled = false;
            }
        }

        /// <summary>
        /// Fires once, 100 ms after OpenConnection_Click opened the link, so polling starts on a
        /// later dispatcher pass instead of inside the click handler.
        /// </summary>
        public void TimerSorgu_Tick(object sender, EventArgs e)
        {
            SorguBaslat();
            TimerSorgu.Stop();
        }

        /// <summary>
        /// One-shot: resets the status bar once and then stays stopped until something starts it
        /// again.
        /// </summary>
        public void TimerStatus_Tick(object sender, EventArgs e)
        {
            Metodlar.StatusBarReset(this);
            TimerStatus.Stop();
        }

        /// <summary>
        /// Started by the error paths in modbusTCP_OnException and Sorgula, so their red status
        /// text stays for about one second before the bar is reset.
        /// </summary>
        public void TimerHata_Tick(object sender, EventArgs e)
        {
            Metodlar.StatusBarReset(this);
            TimerHata.Stop();
        }

        /// <summary>
        /// Copies the selected tab into aktifTab, which the worker reads at the start of each
        /// cycle, so a tab switch changes the polled block from the next cycle on. Only tabs 6 and
        /// 8 have an ExcelExport branch, and tab 8 has no case in cntGrupAcKapat_Click, which is
        /// what the two menu items follow.
        /// </summary>
        private void tcNorvetroCom_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            aktifTab = tcNorvetroCom.SelectedIndex;
            if (aktifTab == 6 || aktifTab == 8)
            {
                cntExcelExport.IsEnabled = true;
            }
            else
            {
                cntExcelExport.IsEnabled = false;
            }

            if (aktifTab == 8)
            {
                cntGrupAcKapat.IsEnabled = false;
            }
            else
            {
                cntGrupAcKapat.IsEnabled = true;
            }
            // Marks the routed SelectionChanged event as handled so it travels no further up the
            // element tree.
            e.Handled = true;
        }

        /// <summary>
        /// Fits the window to the work area, loads the stored settings and the model, shows the
        /// link state, and hooks tab selection last.
        /// </summary>
        private void NorvetroCom_Loaded(object sender, RoutedEventArgs e)
        {
            Rect workingArea = SystemParameters.WorkArea;
            double height = workingArea.Height;
            double width = workingArea.Width;
            double systemCaptionHeight = SystemParameters.WindowCaptionHeight;
            // The top edge goes one caption height below the work area's top; MaxHeight is lowered
            // only when the work area is smaller, e.g. to 1040 on a 1080-pixel screen with a
            // 40-pixel taskbar.
            this.Top = workingArea.Top + systemCaptionHeight;
            if (height < MaxHeight)
            {
                MaxHeight = height;
            }
            // The two DosyaOku calls come before ModelAyarla and PortDurumuGoster, which read
            // Data.portSettings and Data.tcpSettings.
            deviceWindow.DosyaOku();
            cnnWindow.DosyaOku();
            ModelAyarla();
            PortDurumuGoster();
            // The menus start in the closed-link state that CloseCnn leaves.
            Metodlar.BaglantiGorunum(false, true, this);
            Metodlar.SorguGorunum(false, false, this);
            // Hooked only after everything above, so selection changes made while loading do not
            // reach aktifTab.
            tcNorvetroCom.SelectionChanged += new SelectionChangedEventHandler(tcNorvetroCom_SelectionChanged);
        }

        /// <summary>
        /// Writes the link summary into lblPortStatus in the current language and colours the port
        /// indicator. TCP counts as up when rwd.connected is true and shows address, port and slave
        /// ID; serial counts as up when rwd.sp is open and shows slave ID, port and baud rate.
        /// </summary>
        public void PortDurumuGoster()
        {
            if (Data.tcpSettings.cnnTCP)
            {
                lblPortStatus.Text = "IP:" + Data.tcpSettings.ipAdresi + " Port:" + Data.tcpSettings.port_tcp + " " + rm.GetString("lblSlaveID", ci) + ":" + Data.tcpSettings.slaveID_tcp;
                if (rwd.connected)
                {
                    Metodlar.PortGorunum(Brushes.DarkGreen, Brushes.LightGreen, this);
                }
                else
                {
                    Metodlar.PortGorunum(Brushes.DarkRed, Brushes.LightCoral, this);
                }
            }
            else
            {
                lblPortStatus.Text = rm.GetString("lblSlaveID", ci) + ":" + Data.portSettings.slaveID + " Port:" + Data.portSettings.port + " " + rm.GetString("lblBaudRate", ci) + ":" + Data.portSettings.baudRate;
                if (rwd.sp.IsOpen)
                {
                    Metodlar.PortGorunum(Brushes.DarkGreen, Brushes.LightGreen, this);
                }
                else
                {
                    Metodlar.PortGorunum(Brushes.DarkRed, Brushes.LightCoral, this);
                }
            }
        }

        /// <summary>
        /// Rebuilds the three alarm lookup tables in the current language from two embedded XML
        /// resources. Each text is looked up in the language resources with its XML value as key,
        /// and the XML text is kept when the resource has none; GetString returns null for an
        /// unknown key, which the IsNullOrEmpty tests catch.
        /// </summary>
        private void AlarmSabitleri()
        {
            ResourceManager rm = new ResourceManager("ElroVio.lang." + ci.TwoLetterISOLanguageName, asm);
            // The tables are emptied first because Hashtable.Add throws ArgumentException on a key
            // that is already present; the same happens if a code appears twice in one resource.
            htAlarmID.Clear();
            htAlarmBirim.Clear();
            htAlarmDurum.Clear();

            String deger = "";
            String stringID = "Aciklama";
            String stringBirim = "Birim";

            // Loads the alarm ID table into the shared xml document, replacing the register map
            // that ListeHazirla read from it.
            xml.LoadXml(Properties.Resources.kaynak_alarm_id);
            xnListAlarm = xml.SelectNodes("/monalyzer/record");

            foreach (XmlNode xn in xnListAlarm)
            {
                deger = rm.GetString(xn[stringID].InnerText, ci);
                if (string.IsNullOrEmpty(deger))
                {
                    deger = xn[stringID].InnerText;
                }
                htAlarmID.Add(xn["Alarm_ID"].InnerText, deger);
                deger = rm.GetString(xn[stringBirim].InnerText, ci);
                if (string.IsNullOrEmpty(deger))
                {
                    deger = xn[stringBirim].InnerText;
                }
                htAlarmBirim.Add(xn["Alarm_ID"].InnerText, deger);
            }

            // Second table: state codes, which carry a description only and no unit.
            xml.LoadXml(Properties.Resources.kaynak_alarm_durum);
            xnListAlarm = xml.SelectNodes("/monalyzer/record");

            foreach (XmlNode xn in xnListAlarm)
            {
                deger = rm.GetString(xn[stringID].InnerText, ci);
                if (string.IsNullOrEmpty(deger))
                {
                    deger = xn[stringID].InnerText;
                }
                htAlarmDurum.Add(xn["Alarm_Durum"].InnerText, deger);
            }
        }

        /// <summary>
        /// Fills one ListView with rows for the records whose Bolum equals the list's Name, so the
        /// XML decides which list shows each register. Rows first get only Adres; a second pass
        /// copies the matching record's other fields, then sorting by Sira and grouping by Grup are
        /// set. Grup is still the untranslated XML key here; DilDegistirHucre replaces it later.
        /// </summary>
        private void ListeHazirla(ListView lv)
        {
            String str = String.Empty;
            String bolum = String.Empty;
            // Reads the shared xml, so it must hold the model map: EkranHazirla calls this right
            // after ModelAyarla's LoadXml and before DilDegistir reloads xml with the alarm
            // tables.
            xnList = xml.SelectNodes("/monalyzer/record");
            List<Hucre> huc = new List<Hucre>();
            foreach (XmlNode xn in xnList)
            {
                // A record without a Bolum or Adres element makes the indexer return null and
                // InnerText throw here, outside any try block, which ends ListeHazirla.
                bolum = xn["Bolum"].InnerText;
                if (lv.Name == bolum)
                {
                    str = xn["Adres"].InnerText;
                    huc.Add(new Hucre { Adres = str });
                }
            }
            // ItemsSource is cleared before Items.Clear because Items cannot be changed while an
            // ItemsSource is in use; the old group description goes too, so the one added below is
            // the only one.
            lv.ItemsSource = null;
            lv.Items.Clear();
            lv.Items.GroupDescriptions.Clear();
            lv.ItemsSource = huc;
            // Second pass over the rows: every record with the same Adres is applied in turn, so
            // with duplicate addresses the last record's fields win on all rows carrying that
            // address.
            foreach (Hucre h in lv.Items)
            {
                foreach (XmlNode xn in xnList)
                {
                    if (h.Adres == xn["Adres"].InnerText)
                    {
                        // A record missing any of these elements throws NullReferenceException;
                        // the message box shows it, and the fields set before the missing one keep
                        // their new values.
                        try
                        {
                            h.Sira = xn["Sira"].InnerText;
                            h.Grup = xn["Grup"].InnerText;
                            h.Tip = xn["Tip"].InnerText;
                            h.ReadWriteDurum = xn["ReadWrite"].InnerText;
                            h.BirimOzel = xn["BirimOzel"].InnerText;
                            h.AltLimit = xn["AltLimit"].InnerText;
                            h.UstLimit = xn["UstLimit"].InnerText;
                            h.UstLimitOzel = xn["UstLimitOzel"].InnerText;
                        }
                        catch (Exception e)
                        {
                            MessageBox.Show(e.Message);
                        }
                    }
                }
            }
            // Sira was copied as text, so the sort compares strings: "10" comes before "9" unless
            // the map pads the numbers to one width, such as "09".
            lv.Items.SortDescriptions.Add(
                new System.ComponentModel.SortDescription("Sira",
                System.ComponentModel.ListSortDirection.Ascending));
            // Rows with equal Grup text form one group in the view.
            lv.Items.GroupDescriptions.Add(new PropertyGroupDescription("Grup"));
        }

        /// <summary>
        /// Switches the UI culture and every visible text, including those in setWin and sorguWin.
        /// Only CurrentUICulture changes; values are formatted with ci explicitly. Resources come
        /// from "ElroVio.lang." plus the two-letter code, so "tr-TR" loads "ElroVio.lang.tr".
        /// </summary>
        private void DilDegistir(String dil)
        {
            ci = new CultureInfo(dil);
            Thread.CurrentThread.CurrentUICulture = ci;
            rm = new ResourceManager("ElroVio.lang." + ci.TwoLetterISOLanguageName, asm);

            ProgramSettings.Header = rm.GetString("ProgramSettings", ci);
            DeviceModel.Header = rm.GetString("DeviceModel", ci);
            CnnSettings.Header = rm.GetString("CnnSettings", ci);
            Connection.Header = rm.GetString("Connection", ci);
            OpenConnection.Header = rm.GetString("Open", ci);
            CloseConnection.Header = rm.GetString("Close", ci);
            Sorgu.Header = rm.GetString("Sorgu", ci);
            Sorgu.Header = rm.GetString("Sorgu", ci);
            DeviceSettings.Header = rm.GetString("DeviceSettings", ci);
            Settings.Header = rm.GetString("Settings", ci);
            ResetValues.Header = rm.GetString("ResetValues", ci);
            Zaman.Header = rm.GetString("Zaman", ci);
            DeviceInfo.Header = rm.GetString("DeviceInfo", ci);
            Arsiv.Header = rm.GetString("Arsiv", ci);
            Saatlik.Header = rm.GetString("Saatlik", ci);
            Gunluk.Header = rm.GetString("Gunluk", ci);
            Aylik.Header = rm.GetString("Aylik", ci);
            Help.Header = rm.GetString("Help", ci);
            Support.Header = rm.GetString("Support", ci);
            About.Header = rm.GetString("About", ci);
            NorvetroComHelp.Header = rm.GetString("NorvetroComHelp", ci);
            cntOpenConnection.Header = rm.GetString("OpenCnn", ci);
            cntCloseConnection.Header = rm.GetString("CloseCnn", ci);
            cntSorguStart.Header = rm.GetString("cntSorguStart", ci);
            cntSorguStop.Header = rm.GetString("cntSorguStop", ci);
            // The group menu caption follows grupDurum for aktifTab, which needs aktifTab to be
            // within 0–8 here.
            if (grupDurum[aktifTab])
            {
                cntGrupAcKapat.Header = rm.GetString("cntGrupAcKapat0", ci);
            }
            else
            {
                cntGrupAcKapat.Header = rm.GetString("cntGrupAcKapat1", ci);
            }
            cntExcelExport.Header = rm.GetString("cntExcelAktar", ci);
            tabAnlikDegerler.Header = rm.GetString("tabAnlikDegerler", ci);
            tabHarmonik.Header = rm.GetString("tabHarmonik", ci);
            tabAlarmlar.Header = rm.GetString("tabAlarmlar", ci);
            tabSayaclar.Header = rm.GetString("tabSayaclar", ci);
            tabEnergy.Header = rm.GetString("tabEnergy", ci);
            tabDemand.Header = rm.GetString("tabDemand", ci);
            tabAlarmDurumlari.Header = rm.GetString("tabAlarmDurumlari", ci);
            tabAkumulator.Header = rm.GetString("tabAkumulator", ci);
			tabLoglar.Header = rm.GetString("tabLoglar", ci);
			
            // setWin and sorguWin are the long-lived instances, so translating them now also
            // covers every later time they are shown.
            setWin.Title = rm.GetString("Title", ci);
            setWin.EditSettings.Header = rm.GetString("EditSettings", ci);
            setWin.CancelChanges.Header = rm.GetString("CancelChanges", ci);
            setWin.SaveChanges.Header = rm.GetString("SaveChanges", ci);
            setWin.FileSettings.Header = rm.GetString("FileSettings", ci);
            setWin.FileExport.Header = rm.GetString("FileExport", ci);
            setWin.FileImport.Header = rm.GetString("FileImport", ci);
            setWin.tabTemelAyarlar.Header = rm.GetString("tabTemelAyarlar", ci);
            setWin.tabAlarmAyarlar1.Header = rm.GetString("tabAlarmAyarlar1", ci);
            setWin.tabAlarmAyarlar2.Header = rm.GetString("tabAlarmAyarlar2", ci);
            setWin.tabEnergyAyarlar.Header = rm.GetString("tabEnergyAyarlar", ci);
            setWin.tabDIOAyarlar.Header = rm.GetString("tabDIOAyarlar", ci);
            setWin.tabAOAyarlar.Header = rm.GetString("tabAOAyarlar", ci);

            sorguWin.lblQuery.Content = rm.GetString("lblSorgu", ci);
            sorguWin.btnStart.Content = rm.GetString("btnStart", ci);
            sorguWin.btnStop.Content = rm.GetString("btnStop", ci);
            sorguWin.btnExitSorgu.Content = rm.GetString("btnExitSorgu", ci);
            sorguWin.lblScanRate.Content = rm.GetString("lblScanRate", ci);

            // Rebuilds the link summary, whose labels come from rm.
            PortDurumuGoster();
            // Re-translates row texts and reformats values in ci for every list; the order only
            // matters for the alarm-state lists below.
            DilDegistirHucre(this.lvAnlikDegerler1, ci);
            DilDegistirHucre(this.lvAnlikDegerler2, ci);
            DilDegistirHucre(this.lvAnlikDegerler3, ci);

            DilDegistirHucre(this.lvHarmonik1, ci);
            DilDegistirHucre(this.lvHarmonik2, ci);
            DilDegistirHucre(this.lvHarmonik3, ci);

            DilDegistirHucre(this.lvAlarmlar1, ci);
            DilDegistirHucre(this.lvAlarmlar2, ci);

            DilDegistirHucre(this.lvSayaclar1, ci);
            DilDegistirHucre(this.lvSayaclar2, ci);

            DilDegistirHucre(this.lvEnergy1, ci);
            DilDegistirHucre(this.lvEnergy2, ci);

            DilDegistirHucre(this.lvDemand1, ci);
            DilDegistirHucre(this.lvDemand2, ci);
            DilDegistirHucre(this.lvDemand3, ci);

            // The alarm tables are rebuilt in the new language before the alarm-state lists are
            // refreshed, since DilDegistirHucre looks their texts up in htAlarmID and
            // htAlarmDurum.
            AlarmSabitleri();
            DilDegistirHucre(this.lvAlarmDurumlari1, ci);
            DilDegistirHucre(this.lvAlarmDurumlari2, ci);
            DilDegistirHucre(this.lvAlarmDurumlari3, ci);

            DilDegistirHucre(this.lvAkumulator1, ci);
            DilDegistirHucre(this.lvAkumulator2, ci);
            DilDegistirHucre(this.lvAkumulator3, ci);
			
			DilDegistirHucre(this.lvLoglar, ci);
			
			//Ayar ekranındaki datagridleri yeniden çiz
            DilDegistirHucre(this.setWin.lvTemelAyarlar1, ci);
            DilDegistirHucre(this.setWin.lvTemelAyarlar2, ci);

            DilDegistirHucre(this.setWin.lvAlarmAyarlar1, ci);
            DilDegistirHucre(this.setWin.lvAlarmAyarlar2, ci);
            DilDegistirHucre(this.setWin.lvAlarmAyarlar3, ci);
            DilDegistirHucre(this.setWin.lvAlarmAyarlar4, ci);
            DilDegistirHucre(this.setWin.lvAlarmAyarlar5, ci);
            DilDegistirHucre(this.setWin.lvAlarmAyarlar6, ci);

            DilDegistirHucre(this.setWin.lvEnergyAyarlar1, ci);
            DilDegistirHucre(this.setWin.lvEnergyAyarlar2, ci);
            DilDegistirHucre(this.setWin.lvEnergyAyarlar3, ci);

            DilDegistirHucre(this.setWin.lvDIOAyarlar1, ci);
            DilDegistirHucre(this.setWin.lvDIOAyarlar2, ci);
            DilDegistirHucre(this.setWin.lvDIOAyarlar3, ci);

            DilDegistirHucre(this.setWin.lvAOAyarlar1, ci);
        }

        /// <summary>
        /// Re-translates one list: for each row it finds the map records with the same Adres,
        /// refreshes combo options, alarm texts, unit, register name and group from the language
        /// resources, then reformats the value in ci and sets the column headers. Every translation
        /// falls back to the XML text when GetString finds nothing.
        /// </summary>
        private void DilDegistirHucre(ListView lv, CultureInfo ci)
        {
            // Same resource set as the field rm, built here from the culture passed in.
            ResourceManager rm = new ResourceManager("ElroVio.lang." + ci.TwoLetterISOLanguageName, asm);
            String stringRegister = "Register";
            String stringGrup = "Grup";
            String stringComment = "Combo";
            String stringBirim = "Birim";
            String comment = String.Empty;

            foreach (Hucre h in lv.Items)
            {
                // xnList has to come from the map that built these rows; any failure inside the
                // try is shown for that record and the loop goes on with the next.
                foreach (XmlNode xn in xnList)
                {
                    if (h.Adres == xn["Adres"].InnerText)
                    {
                        try
                        {
                            // Combo rows read the elements Combo0 to Combo23, so each combo record
                            // needs all 24 of them; entries that are empty are left out of
                            // ComboListe.
                            if (h.Tip == "combo")
                            {
                                h.ComboListe.Clear();
                                for (int i = 0; i <= 23; i++)
                                {
                                    comment = stringComment + i;
                                    string theory = "";
                                    if (!string.IsNullOrEmpty(xn[comment].InnerText))
                                    {
                                        theory = rm.GetString(xn[comment].InnerText, ci);
                                    }
                                    if (string.IsNullOrEmpty(theory))
                                    {
                                        theory = xn[comment].InnerText;
                                    }
                                    if (!string.IsNullOrEmpty(theory))
                                    {
                                        h.ComboListe.Add(theory);
                                    }
                                }
                            }
                            else if (h.Tip == "alarm_id")
                            {
                                // Alarm texts are only looked up again while a link is open, since
                                // only then can doubleDeger hold a code that was read; "-" stays
                                // as the no-alarm mark.
                                if (rwd.sp.IsOpen || rwd.connected)
                                {
                                    if (h.Deger == "-")
                                    {
                                        h.Deger = "-";
                                    }
                                    else
                                    {
                                        h.Deger = (String)htAlarmID[h.doubleDeger.ToString()];
                                    }
                                }
                            }
                            else if (h.Tip == "alarm_durum")
                            {
                                if (rwd.sp.IsOpen || rwd.connected)
                                {
                                    if (h.Deger == "-")
                                    {
                                        h.Deger = "-";
                                    }
                                    else
                                    {
                                        h.Deger = (String)htAlarmDurum[h.doubleDeger.ToString()];
                                    }
                                }
                            }
                            else if ((lv != lvAlarmDurumlari1) && (lv != lvAlarmDurumlari2) && (lv != lvAlarmDurumlari3))
                            {
                                // Skipped for the three alarm-state lists, whose units
                                // FillDynamicData sets from htAlarmBirim. h.Birim gets the
                                // translated unit, while BirimDefault keeps the raw XML unit that
                                // the k and M prefixes are built on.
                                if (!string.IsNullOrEmpty(xn[stringBirim].InnerText))
                                {
                                    h.Birim = rm.GetString(xn[stringBirim].InnerText, ci);
                                }
                                if (string.IsNullOrEmpty(h.Birim))
                                {
                                    h.Birim = xn[stringBirim].InnerText;
                                }
                                h.BirimDefault = xn[stringBirim].InnerText;
                            }

                            // A missing translation makes GetString return null, which the next
                            // test replaces with the XML text; the same pattern handles Grup
                            // below.
                            if (!string.IsNullOrEmpty(xn[stringRegister].InnerText))
                            {
                                h.Register = rm.GetString(xn[stringRegister].InnerText, ci);
                            }
                            if (string.IsNullOrEmpty(h.Register))
                            {
                                h.Register = xn[stringRegister].InnerText;
                            }
                            // Grup is also the property that the grouping set by ListeHazirla
                            // uses.
                            if (!string.IsNullOrEmpty(xn[stringGrup].InnerText))
                            {
                                h.Grup = rm.GetString(xn[stringGrup].InnerText, ci);
                            }
                            if (string.IsNullOrEmpty(h.Grup))
                            {
                                h.Grup = xn[stringGrup].InnerText;
                            }
                        }
                        catch (Exception e)
                        {
                            MessageBox.Show(e.Message);
                        }
                    }
                }
                // Values are only reformatted on rows that are neither ReadWrite nor flagged
                // rwEditDurum; those rows keep their current Deger text.
                if ((!h.ReadWrite) && (!h.rwEditDurum))
                {
                    // Same scaling as FillDynamicData: with BirimDefault "W", 1,234,567 shows
                    // "1.2" MW in en-US and "1,2" in tr-TR, 1500 shows "1.5" kW, and 999.5 already
                    // counts as thousands, 0.9995 shown "1.0" kW. Units "", "%", "-" and RW rows
                    // keep the raw value and leave h.Birim unchanged.
                    if (h.Tip == "float")
                    {
                        double xx = h.doubleDeger;
                        String M = "M" + h.BirimDefault;
                        String k = "k" + h.BirimDefault;
                        String noun = h.BirimDefault;
                        if (noun != "" && noun != "%" && noun != "-" && h.ReadWriteDurum != "RW")
                        {
                            if (h.doubleDeger > 999999 || h.doubleDeger < -999999)
                            {
                                xx = h.doubleDeger / 1000000;
                                h.Birim = M;
                            }
                            else if (h.doubleDeger > 999 || h.doubleDeger < -999)
                            {
                                xx = h.doubleDeger / 1000;
                                h.Birim = k;
                            }
                            else
                            {
                                xx = h.doubleDeger;
                                h.Birim = noun;
                            }
                        }
                        h.Deger = string.Format(ci, "{0:#,0.0}", xx);
                    }
                    else if (h.Tip == "float2")
                    {
                        h.Deger = string.Format(ci, "{0:#,0.00}", h.doubleDeger);
                    }
                    else if (h.Tip == "float3")
                    {
                        h.Deger = string.Format(ci, "{0:#,0.000}", h.doubleDeger);
                    }
                    else if (h.Tip == "integer" || h.Tip == "ctr")
                    {
                        // "#,0" rounds to a whole number with group separators: 1234.6 gives
                        // "1,235" in en-US and "1.235" in tr-TR.
                        h.Deger = string.Format(ci, "{0:#,0}", h.doubleDeger);
                    }
                    else if (h.Tip == "bos")
                    {
                        h.Deger = string.Format(ci, "{0:#,0.0}", h.doubleDeger);
                    }
                    else if (h.Tip == "counter")
                    {
                        h.Deger = string.Format(ci, "{0:#,0.0}", h.doubleDeger);
                    }
                    else if (h.Tip == "counter3")
                    {
                        h.Deger = string.Format(ci, "{0:#,0.000}", h.doubleDeger);
                    }
                    else if (h.Tip == "counter4")
                    {
                        h.Deger = string.Format(ci, "{0:#,0.0000}", h.doubleDeger);
                    }
                    else if (h.Tip == "double")
                    {
                        h.Deger = string.Format(ci, "{0:#,0.0}", h.doubleDeger);
                    }
                    else if (h.Tip == "double3")
                    {
                        h.Deger = string.Format(ci, "{0:#,0.000}", h.doubleDeger);
                    }
                    else if (h.Tip == "combo")
                    {
                        // Combo rows pass their numeric value to setWin.ComboDegerGetir together
                        // with the list.
                        h.ComboDeger = h.doubleDeger;
                        setWin.ComboDegerGetir(h, lv);
                    }
                }
            }
            // Every list passed here has to use a GridView; lvLoglar gets four column captions,
            // the others two or three.
            GridView grdView = (GridView)lv.View;
            if (lv.Name == "lvLoglar")
            {
                grdView.Columns[0].Header = rm.GetString("colLog0", ci);
                grdView.Columns[1].Header = rm.GetString("colLog1", ci);
                grdView.Columns[2].Header = rm.GetString("colLog2", ci);
                grdView.Columns[3].Header = rm.GetString("colLog3", ci);
            }
            else
            {
                grdView.Columns[0].Header = rm.GetString("colDegisken", ci);
                grdView.Columns[1].Header = rm.GetString("colDeger", ci);
                // The three bit lists and setWin's lists define only two GridView columns, so
                // Columns[2] would be out of range.
                if (grdView.Columns.Count > 2)
                {
                    grdView.Columns[2].Header = rm.GetString("colBirim", ci);
                }
            }
        }
        
        /// <summary>
        /// Loads the register map for Data.portSettings.deviceModel and prepares every list for it.
        /// With no model saved it only opens deviceWindow and loads nothing; with a known model it
        /// loads the embedded map, builds and localizes the lists, adjusts setWin and the expander
        /// state and reads the model's constants; an unknown model loads nothing new but still
        /// stamps the model on the existing rows.
        /// </summary>
        public void ModelAyarla()
        {
            if (string.IsNullOrEmpty(Data.portSettings.deviceModel))
            {
                Rect workingArea = SystemParameters.WorkArea;
                deviceWindow d = new deviceWindow();
                // Moves the main window left of centre by a quarter of the dialog's width: with a
                // 1920-pixel work area, a 1000-pixel window and a 400-pixel dialog, Left = 960 -
                // 500 - 100 = 360.
                Left = workingArea.Width / 2 - this.Width / 2 - d.Width / 4;
                d.Owner = this;
                d.ShowDialog();
            }
            else
            {
                OzelDurumlar ozelDurumlar = new OzelDurumlar();
                switch (Data.portSettings.deviceModel)
                {
                    case "606101":
                        {
                            // Each model case loads its own map before EkranHazirla, which builds
                            // every list from the shared xml.
                            xml.LoadXml(Properties.Resources.kaynak_370P);
                            EkranHazirla();
                            // Models without the AO settings tab disable it, and a settings
                            // selection left on index 5 is moved back to 0.
                            setWin.tabAOAyarlar.IsEnabled = false;
                            Metodlar.ListeGizle(Visibility.Visible, setWin);
                            if (setWin.tcAyarlar.SelectedIndex == 5)
                            {
                                setWin.tcAyarlar.SelectedIndex = 0;
                            }
                            Metodlar.ScrollGorunum(ScrollBarVisibility.Visible, lvAnlikDegerler1, lvAlarmlar1, lvHarmonik1, lvHarmonik2, lvHarmonik3,
                                lvSayaclar1, lvSayaclar2, lvEnergy1, lvEnergy2, lvDemand1, lvDemand2, lvDemand3, lvAlarmDurumlari1, lvAlarmDurumlari2,
                                lvAlarmDurumlari3);
                            // grupDurum is replaced as a whole, discarding earlier toggles; its
                            // true entries, tabs 3 and 5 here, match the lists passed to
                            // ExpanderGorunum(false, ...) just below.
                            grupDurum = new bool[] { false, false, false, true, false, true, false, false, false };
                            Metodlar.ExpanderGorunum(false, lvSayaclar1, lvSayaclar2, lvDemand1, lvDemand2, lvDemand3);
                            // OzelDurumlar.Getir runs after the lists are built; Sorgula takes its
                            // block addresses and counts from OzelDurumlar.Sabitler.
                            OzelDurumlar.Getir();
                            break;
                        }
                    case "606120":
                        {
                            xml.LoadXml(Properties.Resources.kaynak_SIEMENS);
                            EkranHazirla();
                            setWin.tabAOAyarlar.IsEnabled = false;
                            Metodlar.ListeGizle(Visibility.Hidden, setWin);
                            if (setWin.tcAyarlar.SelectedIndex == 5)
                            {
                                setWin.tcAyarlar.SelectedIndex = 0;
                            }
                            Metodlar.ScrollGorunum(ScrollBarVisibility.Visible, lvAnlikDegerler1, lvAlarmlar1, lvHarmonik1, lvHarmonik2, lvHarmonik3,
                                lvSayaclar1, lvSayaclar2, lvEnergy1, lvEnergy2, lvDemand1, lvDemand2, lvDemand3, lvAlarmDurumlari1, lvAlarmDurumlari2,
                                lvAlarmDurumlari3);
                            grupDurum = new bool[] { false, false, false, true, false, true, false, false, false };
                            Metodlar.ExpanderGorunum(false, lvSayaclar1, lvSayaclar2, lvDemand1, lvDemand2, lvDemand3);
                            OzelDurumlar.Getir();
                            break;
                        }
                    case "606130":
                        {
                            xml.LoadXml(Properties.Resources.kaynak_MIBETEC320);
                            EkranHazirla();
                            setWin.tabAOAyarlar.IsEnabled = false;
                            Metodlar.ListeGizle(Visibility.Hidden, setWin);
                            if (setWin.tcAyarlar.SelectedIndex == 5)
                            {
                                setWin.tcAyarlar.SelectedIndex = 0;
                            }
                            Metodlar.ScrollGorunum(ScrollBarVisibility.Visible, lvAnlikDegerler1, lvAlarmlar1, lvHarmonik1, lvHarmonik2, lvHarmonik3,
                                lvSayaclar1, lvSayaclar2, lvEnergy1, lvEnergy2, lvDemand1, lvDemand2, lvDemand3, lvAlarmDurumlari1, lvAlarmDurumlari2,
                                lvAlarmDurumlari3);
                            // For this model tabs 4 and 5 start in the ExpanderGorunum(false, ...)
                            // state, instead of tabs 3 and 5.
                            grupDurum = new bool[] { false, false, false, false, true, true, false, false, false };
                            Metodlar.ExpanderGorunum(false, lvEnergy1, lvEnergy2, lvDemand1, lvDemand2, lvDemand3);
                            OzelDurumlar.Getir();
                            break;
                        }
                    case "606131":
                        {
                            xml.LoadXml(Properties.Resources.kaynak_MIBETEC);
                            EkranHazirla();
                            setWin.tabAOAyarlar.IsEnabled = false;
                            Metodlar.ListeGizle(Visibility.Visible, setWin);
                            if (setWin.tcAyarlar.SelectedIndex == 5)
                            {
                                setWin.tcAyarlar.SelectedIndex = 0;
                            }
                            Metodlar.ScrollGorunum(ScrollBarVisibility.Visible, lvAnlikDegerler1, lvAlarmlar1, lvHarmonik1, lvHarmonik2, lvHarmonik3,
                                lvSayaclar1, lvSayaclar2, lvEnergy1, lvEnergy2, lvDemand1, lvDemand2, lvDemand3, lvAlarmDurumlari1, lvAlarmDurumlari2,
                                lvAlarmDurumlari3);
                            grupDurum = new bool[] { false, false, false, false, true, true, false, false, false };
                            Metodlar.ExpanderGorunum(false, lvEnergy1, lvEnergy2, lvDemand1, lvDemand2, lvDemand3);
                            OzelDurumlar.Getir();
                            break;
                        }
                    case "606400":
                        {
                            xml.LoadXml(Properties.Resources.kaynak_DNPT);
                            EkranHazirla();
                            setWin.tabAOAyarlar.IsEnabled = true;
                            Metodlar.ScrollGorunum(ScrollBarVisibility.Visible, lvAnlikDegerler1, lvAlarmlar1, lvHarmonik1, lvHarmonik2, lvHarmonik3,
                                lvSayaclar1, lvSayaclar2, lvEnergy1, lvEnergy2, lvDemand1, lvDemand2, lvDemand3, lvAlarmDurumlari1, lvAlarmDurumlari2,
                                lvAlarmDurumlari3);
                            grupDurum = new bool[] { false, false, false, true, false, true, false, false, false };
                            Metodlar.ExpanderGorunum(false, lvSayaclar1, lvSayaclar2, lvDemand1, lvDemand2, lvDemand3);
                            OzelDurumlar.Getir();
                            break;
                        }
                    case "606102":
                        {
                            xml.LoadXml(Properties.Resources.kaynak_322P);
                            EkranHazirla();
                            setWin.tabAOAyarlar.IsEnabled = true;
                            Metodlar.ListeGizle(Visibility.Hidden, setWin);
                            Metodlar.ScrollGorunum(ScrollBarVisibility.Visible, lvAnlikDegerler1, lvAlarmlar1, lvHarmonik1, lvHarmonik2, lvHarmonik3,
                                lvSayaclar1, lvSayaclar2, lvEnergy1, lvEnergy2, lvDemand1, lvDemand2, lvDemand3, lvAlarmDurumlari1, lvAlarmDurumlari2,
                                lvAlarmDurumlari3);
                            grupDurum = new Boolean[] { false, false, false, true, false, true, false, false, false };
                            Metodlar.ExpanderGorunum(false, lvSayaclar1, lvSayaclar2, lvDemand1, lvDemand2, lvDemand3);
                            OzelDurumlar.Getir();
                            break;
                        }
                    case "606103":
                        {
                            xml.LoadXml(Properties.Resources.kaynak_324P);
                            EkranHazirla();
                            setWin.tabAOAyarlar.IsEnabled = true;
                            // This model resets a settings selection on index 2, not 5, back to 0.
                            if (setWin.tcAyarlar.SelectedIndex == 2)
                            {
                                setWin.tcAyarlar.SelectedIndex = 0;
                            }
                            Metodlar.ScrollGorunum(ScrollBarVisibility.Visible, lvAnlikDegerler1, lvAlarmlar1, lvHarmonik1, lvHarmonik2, lvHarmonik3,
                                lvSayaclar1, lvSayaclar2, lvEnergy1, lvEnergy2, lvDemand1, lvDemand2, lvDemand3, lvAlarmDurumlari1, lvAlarmDurumlari2,
                                lvAlarmDurumlari3);
                            grupDurum = new Boolean[] { false, false, false, true, false, true, false, false, false };
                            Metodlar.ExpanderGorunum(false, lvSayaclar1, lvSayaclar2, lvDemand1, lvDemand2, lvDemand3);
                            OzelDurumlar.Getir();
                            break;
                        }
                    case "606110":
                        {
                            xml.LoadXml(Properties.Resources.kaynak_BRALEVEX);
                            EkranHazirla();
                            setWin.tabAOAyarlar.IsEnabled = true;
                            Metodlar.ListeGizle(Visibility.Hidden, setWin);
                            Metodlar.ScrollGorunum(ScrollBarVisibility.Visible, lvAnlikDegerler1, lvAlarmlar1, lvHarmonik1, lvHarmonik2, lvHarmonik3,
                                lvSayaclar1, lvSayaclar2, lvEnergy1, lvEnergy2, lvDemand1, lvDemand2, lvDemand3, lvAlarmDurumlari1, lvAlarmDurumlari2,
                                lvAlarmDurumlari3);
                            grupDurum = new Boolean[] { false, false, false, true, false, true, false, false, false };
                            Metodlar.ExpanderGorunum(false, lvSayaclar1, lvSayaclar2, lvDemand1, lvDemand2, lvDemand3);
                            OzelDurumlar.Getir();
                            break;
                        }
                    case "606100":
                        {
                            xml.LoadXml(Properties.Resources.kaynak_320P);
                            EkranHazirla();
                            setWin.tabAOAyarlar.IsEnabled = false;
                            Metodlar.ListeGizle(Visibility.Hidden, setWin);
                            if (setWin.tcAyarlar.SelectedIndex == 5)
                            {
                                setWin.tcAyarlar.SelectedIndex = 0;
                            }
                            Metodlar.ScrollGorunum(ScrollBarVisibility.Visible, lvAnlikDegerler1, lvAlarmlar1, lvHarmonik1, lvHarmonik2, lvHarmonik3,
                                lvSayaclar1, lvSayaclar2, lvEnergy1, lvEnergy2, lvDemand1, lvDemand2, lvDemand3, lvAlarmDurumlari1, lvAlarmDurumlari2,
                                lvAlarmDurumlari3);
                            grupDurum = new bool[] { false, false, false, true, false, true, false, false, false };
                            Metodlar.ExpanderGorunum(false, lvSayaclar1, lvSayaclar2, lvDemand1, lvDemand2, lvDemand3);
                            OzelDurumlar.Getir();
                            break;
                        }
                    // An unknown model leaves xml, the lists and grupDurum as they were.
                    default:
                        {
                            break;
                        }
                }
                // Runs for every saved model, including unknown ones.
                ModelDegistir(Data.portSettings.deviceModel);
            }
        }

        /// <summary>
        /// Stores the model string on every row of every main and settings list, the same set of
        /// lists that EkranHazirla builds.
        /// </summary>
        private void ModelDegistir(String model)
        {
            ModelDegistirHucre(lvAnlikDegerler1, model);
            ModelDegistirHucre(lvAnlikDegerler2, model);
            ModelDegistirHucre(lvAnlikDegerler3, model);

            ModelDegistirHucre(lvHarmonik1, model);
            ModelDegistirHucre(lvHarmonik2, model);
            ModelDegistirHucre(lvHarmonik3, model);

            ModelDegistirHucre(lvAlarmlar1, model);
            ModelDegistirHucre(lvAlarmlar2, model);

            ModelDegistirHucre(lvSayaclar1, model);
            ModelDegistirHucre(lvSayaclar2, model);

            ModelDegistirHucre(lvEnergy1, model);
            ModelDegistirHucre(lvEnergy2, model);

            ModelDegistirHucre(lvDemand1, model);
            ModelDegistirHucre(lvDemand2, model);
            ModelDegistirHucre(lvDemand3, model);

            ModelDegistirHucre(lvAlarmDurumlari1, model);
            ModelDegistirHucre(lvAlarmDurumlari2, model);
            ModelDegistirHucre(lvAlarmDurumlari3, model);

            ModelDegistirHucre(lvAkumulator1, model);
            ModelDegistirHucre(lvAkumulator2, model);
            ModelDegistirHucre(lvAkumulator3, model);

            ModelDegistirHucre(lvLoglar, model);

            ModelDegistirHucre(setWin.lvTemelAyarlar1, model);
            ModelDegistirHucre(setWin.lvTemelAyarlar2, model);

            ModelDegistirHucre(setWin.lvAlarmAyarlar1, model);
            ModelDegistirHucre(setWin.lvAlarmAyarlar2, model);
            ModelDegistirHucre(setWin.lvAlarmAyarlar3, model);
            ModelDegistirHucre(setWin.lvAlarmAyarlar4, model);
            ModelDegistirHucre(setWin.lvAlarmAyarlar5, model);
            ModelDegistirHucre(setWin.lvAlarmAyarlar6, model);

            ModelDegistirHucre(setWin.lvEnergyAyarlar1, model);
            ModelDegistirHucre(setWin.lvEnergyAyarlar2, model);
            ModelDegistirHucre(setWin.lvEnergyAyarlar3, model);

            ModelDegistirHucre(setWin.lvDIOAyarlar1, model);
            ModelDegistirHucre(setWin.lvDIOAyarlar2, model);
            ModelDegistirHucre(setWin.lvDIOAyarlar3, model);

            ModelDegistirHucre(setWin.lvAOAyarlar1, model);
        }

        private void ModelDegistirHucre(ListView lv, String model)
        {
            foreach (Hucre h in lv.Items)
            {
                h.Model = model;
            }
        }

        /// <summary>
        /// Sort key for FillDynamicData, so rows are updated in string order of Adres.
        /// </summary>
        private static string AdresGetir(Hucre h)
        {
            return h.Adres;
        }

        /// <summary>
        /// Copies the values that the last read left in rwd's register dictionaries into one list's
        /// rows and formats them in ci. Sorgula calls it after each block read, so during polling
        /// it runs on the worker thread. Exceptions go back to Sorgula: KeyNotFoundException ends
        /// the cycle quietly, any other counts as a failed read.
        /// </summary>
        public void FillDynamicData(ListView lv)
        {
            // Under TCP, a read that left no values or one flagged by modbusTCP_OnException fails
            // here; sorunluOkuma is cleared before throwing, so one reported exception fails one
            // cycle.
            if (Data.tcpSettings.cnnTCP && rwd.values == null)
            {
                throw new Exception();
            }
            if (Data.tcpSettings.cnnTCP && sorunluOkuma)
            {
                sorunluOkuma = false;
                throw new Exception();
            }

            double dDeger;

            String noun = String.Empty;
            List<string> floatRegsList = rwd.floatRegs.Keys.ToList(); //okunan floatlarin register degerleri genis liste cinsinden
            List<string> intRegsList = rwd.intRegs.Keys.ToList(); //okunan intlerin register degerleri genis liste cinsinden
            List<string> doubleRegsList = rwd.doubleRegs.Keys.ToList(); //okunan doublelardin register degerleri genis liste cinsinden
            List<string> RegLists = floatRegsList.Union(intRegsList).Union(doubleRegsList).ToList(); //union hepsini akilli birlestir tekrarlari cikart

            // A row takes part when the first five characters of its Adres are one of these keys,
            // so every Adres needs at least five characters, and bit rows can carry more
            // characters after the register.
            var veriler = lv.Items.Cast<Hucre>() //listedeki huclere (hucreler ayni zamanda liste satirlari gibi de dusunulebilir) ulas
                .Where(h => RegLists.Select((a, i) => new { a, i }) //okunan tum registler ile birlikte ayni zamanda i sayilari (satir sira numaralari) index
                .Any(regs => regs.a == h.Adres.Substring(0, 5)))  //bu registerlerin anymesi tek hucrenin register adresini (lv satirlari) listenin a kismina esitse (bu tek bir regis) takip et
                .OrderBy(AdresGetir);//AdresGetir fonksiyonundaki adrese gore siraya sokuyor

            // Only rows whose register was just read are touched; the rest keep their last values
            // until their block is read. A row whose Tip points at a dictionary lacking its full
            // Adres throws KeyNotFoundException.
            foreach (Hucre h in veriler)
            {
                // Rows with BirimOzel "X" do not set noun here.
                if (h.BirimOzel != "X")
                {
                    noun = h.BirimDefault; //unit belirleme baslangici bosluk ya da X ozeli varmi diye kontrol
                }
                // ReadWrite rows are never overwritten by polling.
                if (!h.ReadWrite)
                {
                    if (h.Tip == "float")
                    {
                        // Values above 999,999 in magnitude are shown in millions with an M prefix
                        // and above 999 in thousands with k: 2,500,000 with noun "V" shows "2.5"
                        // MV, and -1,500 shows "-1.5" kV.
                        h.doubleDeger = rwd.floatRegs[h.Adres];
                        dDeger = h.doubleDeger;
                        String M = "M" + noun;
                        String k = "k" + noun;
                        if (noun != "" && noun != "%" && noun != "-" && h.ReadWriteDurum != "RW")
                        {
                            if (h.doubleDeger > 999999 || h.doubleDeger < -999999)
                            {
                                dDeger = h.doubleDeger / 1000000;
                                h.Birim = M;
                            }
                            else if (h.doubleDeger > 999 || h.doubleDeger < -999)
                            {
                                dDeger = h.doubleDeger / 1000;
                                h.Birim = k;
                            }
                            else
                            {
                                dDeger = h.doubleDeger;
                                h.Birim = noun;
                            }
                        }
                        h.Deger = string.Format(ci, "{0:#,0.0}", dDeger);
                    }
                    else if (h.Tip == "float2")
                    {
                        h.doubleDeger = rwd.floatRegs[h.Adres];
                        h.Deger = string.Format(ci, "{0:#,0.00}", h.doubleDeger);
                    }
                    else if (h.Tip == "float3")
                    {
                        h.doubleDeger = rwd.floatRegs[h.Adres];
                        h.Deger = string.Format(ci, "{0:#,0.000}", h.doubleDeger);
                    }
                    else if (h.Tip == "ctr")
                    {
                        // ctr and acc rows come from the float table but show whole numbers;
                        // integer rows come from intRegs.
                        h.doubleDeger = rwd.floatRegs[h.Adres];
                        h.Deger = string.Format(ci, "{0:#,0}", h.doubleDeger);
                    }
                    else if (h.Tip == "integer")
                    {
                        h.doubleDeger = rwd.intRegs[h.Adres];
                        h.Deger = string.Format(ci, "{0:#,0}", h.doubleDeger);
                    }
                    else if (h.Tip == "acc")
                    {
                        h.doubleDeger = rwd.floatRegs[h.Adres];
                        h.Deger = string.Format(ci, "{0:#,0}", h.doubleDeger);
                    }
                    else if (h.Tip == "bos")
                    {
                        // With DBL_COUNTER set, bos rows are left unchanged; Sorgula then fills
                        // rows of lvSayaclar1 and lvSayaclar2 from the double table by position.
                        if (!OzelDurumlar.Sabitler.DBL_COUNTER)
                        {
                            h.doubleDeger = rwd.floatRegs[h.Adres];
                            h.Deger = string.Format(ci, "{0:#,0.0}", h.doubleDeger);
                        }
                    }
                    else if (h.Tip == "counter")
                    {
                        h.doubleDeger = rwd.floatRegs[h.Adres];
                        h.Deger = string.Format(ci, "{0:#,0.0}", h.doubleDeger);
                    }
                    else if (h.Tip == "counter3")
                    {
                        h.doubleDeger = rwd.floatRegs[h.Adres];
                        h.Deger = string.Format(ci, "{0:#,0.000}", h.doubleDeger);
                    }
                    else if (h.Tip == "counter4")
                    {
                        h.doubleDeger = rwd.floatRegs[h.Adres];
                        h.Deger = string.Format(ci, "{0:#,0.0000}", h.doubleDeger);
                    }
                    else if (h.Tip == "double")
                    {
                        h.doubleDeger = rwd.doubleRegs[h.Adres];
                        h.Deger = string.Format(ci, "{0:#,0.0}", h.doubleDeger);
                    }
                    else if (h.Tip == "double3")
                    {
                        h.doubleDeger = rwd.doubleRegs[h.Adres];
                        h.Deger = string.Format(ci, "{0:#,0.000}", h.doubleDeger);
                    }
                    else if (h.Tip == "datetime")
                    {
                        // Device time in seconds is added to midnight 1 January 1970 of Local
                        // kind; ToLocalTime leaves a Local value unchanged, so no zone shift is
                        // applied. A year of 1970, which includes a value of zero, or a date whose
                        // short form reads 01.01.2012 shows "-".
                        dDeger = rwd.intRegs[h.Adres];
                        DateTime dtTamam = new DateTime(1970, 1, 1, 0, 0, 0, 0, DateTimeKind.Local);
                        dtTamam = dtTamam.AddSeconds(dDeger).ToLocalTime();
                        if (dtTamam.Year == 1970 || dtTamam.ToShortDateString() == "01.01.2012")
                        {
                            h.Deger = "-";
                        }
                        else
                        {
                            h.Deger = string.Format(ci, "{0:dd.MM.yyyy HH:mm:ss}", dtTamam);
                        }
                    }
                    else if (h.Tip == "alarm_id")
                    {
                        // Alarm rows also read the register two above their own, so Adres must
                        // parse as an integer: for Adres "1000" the check reads intRegs["1002"].
                        // With both zero the row shows "-"; otherwise it shows the code's
                        // description, and any row in the same list whose Adres equals this row's
                        // BirimOzel gets the code's unit from htAlarmBirim.
                        h.doubleDeger = rwd.intRegs[h.Adres];
                        double butonDurum = Convert.ToDouble(rwd.intRegs[(Convert.ToInt32(h.Adres) + 2).ToString()]);
                        if (h.doubleDeger == 0 && butonDurum == 0)
                        {
                            h.Deger = "-";
                        }
                        else
                        {
                            h.Deger = (String)htAlarmID[h.doubleDeger.ToString()];
                            var birimFarkli = lv.Items.Cast<Hucre>().Where(birimh => birimh.Adres == h.BirimOzel);
                            foreach (Hucre birimlerim in birimFarkli)
                            {
                                birimlerim.Birim = (String)htAlarmBirim[h.doubleDeger.ToString()];
                            }
                        }

                    }
                    else if (h.Tip == "alarm_durum")
                    {
                        // Alarm-state rows use the same two-register test, then show the state
                        // description.
                        h.doubleDeger = rwd.intRegs[h.Adres];
                        double butonDurum = Convert.ToDouble(rwd.intRegs[(Convert.ToInt32(h.Adres) + 2).ToString()]);
                        if (h.doubleDeger == 0 && butonDurum == 0)
                        {
                            h.Deger = "-";
                        }
                        else
                        {
                            h.Deger = (String)htAlarmDurum[h.doubleDeger.ToString()];
                        }
                    }
                    else if (h.Tip == "bit")
                    {
                        // The last two characters of Adres give the bit index and the first five
                        // the register. BitArray fills from the least significant bit, so a
                        // register value of 5 sets Bits[0] and Bits[2]; h.Bits needs room for 32
                        // entries.
                        h.BitIndeks = Convert.ToInt32(h.Adres.Substring(h.Adres.Length - 2));
                        int intDeger = (int)rwd.intRegs[h.Adres.Substring(0, 5)];
                        BitArray bits = new BitArray(new int[] { intDeger });
                        bits.CopyTo(h.Bits, 0);
                        h.Bayrak = h.Bits[h.BitIndeks];
                    }
                    else if (h.Tip == "combo")
                    {
                        h.doubleDeger = rwd.intRegs[h.Adres];
                        h.ComboDeger = h.doubleDeger;
                        setWin.ComboDegerGetir(h, lv);
                    }
                }
            }
        }

        /// <summary>
        /// Completes the log rows after FillDynamicData: it takes every second entry of
        /// rwd.intRegs, starting at index 1, one per row in list order, and splits its 32 bits. The
        /// low half goes through Metodlar.logKanalToIndeks to number the variable and the high half
        /// picks the state text: 0 gives logDurum0, anything else logDurum1. For 0x00010003 the
        /// state half is 1 and the channel half is 3.
        /// </summary>
        private void FillLoglar(ListView lv)
        {
            int i = -1;
            ushort[] converted = new ushort[2];
            uint temp;
            int temp2 = 0;
            foreach (Hucre h in lv.Items)
            {
                i += 2;
                // Entries are taken by position in the dictionary's enumeration; a list with more
                // rows than half the entries throws ArgumentOutOfRangeException, which Sorgula
                // treats as a failed read.
                temp = rwd.intRegs.ElementAt(i).Value;
                converted[0] = (ushort)(temp >> 16);
                converted[1] = (ushort)temp;
                temp2 = Metodlar.logKanalToIndeks(converted[1]);
                // Rows already showing "-" get "-" in both other columns too.
                if (h.Deger == "-")
                {
                    h.Grup = "-";
                    h.Birim = "-";
                }
                else
                {
                    h.Grup = rm.GetString("logDegisken", ci) + " " + temp2;
                    h.Birim = converted[0] == 0 ? rm.GetString("logDurum0", ci) : rm.GetString("logDurum1", ci);
                }
            }
        }

        private void DeviceModel_Click(object sender, RoutedEventArgs e)
        {
            // Each menu handler first returns when its item is disabled, so it does nothing in the
            // states the menus exclude.
            if (!DeviceModel.IsEnabled)
            {
                return;
            }

            deviceWindow d = new deviceWindow();
            d.Owner = this;
            d.ShowDialog();
        }

        private void CnnSettings_Click(object sender, RoutedEventArgs e)
        {
            if (!CnnSettings.IsEnabled)
            {
                return;
            }

            cnnWindow c = new cnnWindow();
            c.Owner = this;
            c.ShowDialog();
        }

        /// <summary>
        /// Opens the link chosen by Data.tcpSettings.cnnTCP and asks for the version check; polling
        /// is scheduled only when rwd reports the link up afterwards.
        /// </summary>
        private void OpenConnection_Click(object sender, RoutedEventArgs e)
        {
            if (!OpenConnection.IsEnabled)
            {
                return;
            }
            if (Data.tcpSettings.cnnTCP)
            {
                OpenCnnTCP(versiyonSorgula: true);
            }
            else
            {
                OpenCnn(versiyonSorgula: true);
            }
            if (rwd.connected || rwd.sp.IsOpen)
            {
                TimerSorgu.Start();
            }
        }

        private void CloseConnection_Click(object sender, RoutedEventArgs e)
        {
            if (!CloseConnection.IsEnabled)
            {
                return;
            }
            // Polling is stopped before the link closes, so no read is using it; the loop repeats
            // until RunWorkerCompleted has run and IsBusy is false. The worker notices the request
            // between reads or within a second of its pause.
            while (worker.IsBusy)
            {
                SorguDurdur();
                // Lets the worker's queued completion run on this thread, which clears IsBusy.
                Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
            }
            if (Data.tcpSettings.cnnTCP)
            {
                CloseCnnTCP();
            }
            else
            {
                CloseCnn();
            }
        }

        private void Query_Click(object sender, RoutedEventArgs e)
        {
            if (!Sorgu.IsEnabled)
            {
                return;
            }

            sorguWin.Owner = this;
            sorguWin.ShowDialog();
        }

        private void cntSorguStart_Click(object sender, RoutedEventArgs e)
        {
            if (!cntSorguStart.IsEnabled)
            {
                return;
            }

            SorguBaslat();
        }

        private void cntSorguStop_Click(object sender, RoutedEventArgs e)
        {
            if (!cntSorguStop.IsEnabled)
            {
                return;
            }

            SorguDurdur();
        }

        /// <summary>
        /// Switches every text to Turkish, then lets setWin refresh its own screen; an Invoke from
        /// the UI thread runs the delegate at once.
        /// </summary>
        private void btnTurkish_Click(object sender, RoutedEventArgs e)
        {
            DilDegistir("tr-TR");
            Metodlar.StatusBarReset(this);
            btnTurkish.IsEnabled = false;
            btnEnglish.IsEnabled = true;
            uiDispatcher.Invoke((Action)(() =>
            {
                setWin.AyarlarEkranTazele();
            }));
        }

        /// <summary>
        /// Same sequence as btnTurkish_Click, for English.
        /// </summary>
        private void btnEnglish_Click(object sender, RoutedEventArgs e)
        {
            DilDegistir("en-US");
            Metodlar.StatusBarReset(this);
            btnTurkish.IsEnabled = true;
            btnEnglish.IsEnabled = false;
            uiDispatcher.Invoke((Action)(() =>
            {
                setWin.AyarlarEkranTazele();
            }));
        }

        /// <summary>
        /// Toggles the group state of the current tab's lists and flips the menu caption. Tabs 0–7
        /// each have a case; tab 8 and the settings value 99 fall to default and change nothing.
        /// </summary>
        private void cntGrupAcKapat_Click(object sender, RoutedEventArgs e)
        {
            if (!cntGrupAcKapat.IsEnabled)
            {
                return;
            }

            switch (aktifTab)
            {
                case 0: //Anlık Değerler
                    {
                        // true: the lists are in the ExpanderGorunum(false) state, so this applies
                        // ExpanderGorunum(true) and clears the flag; the other branch does the
                        // reverse. Every case below follows this pattern.
                        if (grupDurum[aktifTab] == true)
                        {
                            Metodlar.ExpanderGorunum(true, lvAnlikDegerler1, lvAnlikDegerler2, lvAnlikDegerler3);
                            grupDurum[aktifTab] = false;
                            cntGrupAcKapat.Header = rm.GetString("cntGrupAcKapat1", ci);
                        }
                        else
                        {
                            Metodlar.ExpanderGorunum(false, lvAnlikDegerler1, lvAnlikDegerler2, lvAnlikDegerler3);
                            grupDurum[aktifTab] = true;
                            cntGrupAcKapat.Header = rm.GetString("cntGrupAcKapat0", ci);
                        }
                        break;
                    }
                case 1: //Harmonik
                    {
                        if (grupDurum[aktifTab] == true)
                        {
                            Metodlar.ExpanderGorunum(true, lvHarmonik1, lvHarmonik2, lvHarmonik3);
                            grupDurum[aktifTab] = false;
                            cntGrupAcKapat.Header = rm.GetString("cntGrupAcKapat1", ci);
                        }
                        else
                        {
                            Metodlar.ExpanderGorunum(false, lvHarmonik1, lvHarmonik2, lvHarmonik3);
                            grupDurum[aktifTab] = true;
                            cntGrupAcKapat.Header = rm.GetString("cntGrupAcKapat0", ci);
                        }
                        break;
                    }
                case 2: //Alarmlar
                    {
                        if (grupDurum[aktifTab] == true)
                        {
                            Metodlar.ExpanderGorunum(true, lvAlarmlar1, lvAlarmlar2);
                            grupDurum[aktifTab] = false;
                            cntGrupAcKapat.Header = rm.GetString("cntGrupAcKapat1", ci);
                        }
                        else
                        {
                            Metodlar.ExpanderGorunum(false, lvAlarmlar1, lvAlarmlar2);
                            grupDurum[aktifTab] = true;
                            cntGrupAcKapat.Header = rm.GetString("cntGrupAcKapat0", ci);
                        }
                        break;
                    }
                case 3: //Sayaclar
                    {
                        if (grupDurum[aktifTab] == true)
                        {
                            Metodlar.ExpanderGorunum(true, lvSayaclar1, lvSayaclar2);
                            grupDurum[aktifTab] = false;
                            cntGrupAcKapat.Header = rm.GetString("cntGrupAcKapat1", ci);
                        }
                        else
                        {
                            Metodlar.ExpanderGorunum(false, lvSayaclar1, lvSayaclar2);
                            grupDurum[aktifTab] = true;
                            cntGrupAcKapat.Header = rm.GetString("cntGrupAcKapat0", ci);
                        }
                        break;
                    }
                case 4: //Energy
                    {
                        if (grupDurum[aktifTab] == true)
                        {
                            Metodlar.ExpanderGorunum(true, lvEnergy1, lvEnergy2);
                            grupDurum[aktifTab] = false;
                            cntGrupAcKapat.Header = rm.GetString("cntGrupAcKapat1", ci);
                        }
                        else
                        {
                            Metodlar.ExpanderGorunum(false, lvEnergy1, lvEnergy2);
                            grupDurum[aktifTab] = true;
                            cntGrupAcKapat.Header = rm.GetString("cntGrupAcKapat0", ci);
                        }
                        break;
                    }
                case 5: //Demand
                    {
                        if (grupDurum[aktifTab] == true)
                        {
                            Metodlar.ExpanderGorunum(true, lvDemand1, lvDemand2, lvDemand3);
                            grupDurum[aktifTab] = false;
                            cntGrupAcKapat.Header = rm.GetString("cntGrupAcKapat1", ci);
                        }
                        else
                        {
                            Metodlar.ExpanderGorunum(false, lvDemand1, lvDemand2, lvDemand3);
                            grupDurum[aktifTab] = true;
                            cntGrupAcKapat.Header = rm.GetString("cntGrupAcKapat0", ci);
                        }
                        break;
                    }
                case 6: //Alarm Durumları
                    {
                        if (grupDurum[aktifTab] == true)
                        {
                            Metodlar.ExpanderGorunum(true, lvAlarmDurumlari1, lvAlarmDurumlari2, lvAlarmDurumlari3);
                            grupDurum[aktifTab] = false;
                            cntGrupAcKapat.Header = rm.GetString("cntGrupAcKapat1", ci);
                        }
                        else
                        {
                            Metodlar.ExpanderGorunum(false, lvAlarmDurumlari1, lvAlarmDurumlari2, lvAlarmDurumlari3);
                            grupDurum[aktifTab] = true;
                            cntGrupAcKapat.Header = rm.GetString("cntGrupAcKapat0", ci);
                        }
                        break;
                    }
                case 7: //Akumülatör
                    {
                        if (grupDurum[aktifTab] == true)
                        {
                            Metodlar.ExpanderGorunum(true, lvAkumulator1, lvAkumulator2, lvAkumulator3);
                            grupDurum[aktifTab] = false;
                            cntGrupAcKapat.Header = rm.GetString("cntGrupAcKapat1", ci);
                        }
                        else
                        {
                            Metodlar.ExpanderGorunum(false, lvAkumulator1, lvAkumulator2, lvAkumulator3);
                            grupDurum[aktifTab] = true;
                            cntGrupAcKapat.Header = rm.GetString("cntGrupAcKapat0", ci);
                        }
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        private void cntExcelExport_Click(object sender, RoutedEventArgs e)
        {
            if (!cntExcelExport.IsEnabled)
            {
                return;
            }

            ExcelExport();
        }

        /// <summary>
        /// Has the polling worker read the settings block, then opens setWin with it. aktifTab 99
        /// makes the next cycle read the settings lists, sorguDurdur cuts the worker's pause
        /// between cycles short, and sorguBekle is set again so an earlier completion cannot end
        /// the wait.
        /// </summary>
        private void Settings_Click(object sender, RoutedEventArgs e)
        {
            if (!DeviceSettings.IsEnabled)
            {
                return;
            }

            int i = 0;
            int limit = 12000;
            if (Data.tcpSettings.cnnTCP)
            {
                limit /= 2;
            }
            aktifTab = 99;
            sorguBekle = true;
            Metodlar.StatusBarReset(this);
            Data.sorguSettings.sorguDurdur = true;
            waitWindow w = new waitWindow();
            w.Owner = this;
            w.progWait.Visibility = Visibility.Visible;
            w.lblwaitMessage.Text = rm.GetString("msgWait", ci);
            w.BorderBrush = Brushes.DarkRed;
            w.Show();
            // Waits up to limit steps of at least 1 ms each: 12000 for serial, 6000 for TCP.
            // sorguBekle is cleared only when Sorgula finishes the settings block, so with no
            // polling running this always reaches limit and shows msgSettingsError. The window
            // takes no input meanwhile, since aktifTab is 99.
            IsEnabled = false;
            while (sorguBekle && i < limit)
            {
                // Background priority lets the worker's queued UI work run first, so a read that
                // was under way when Settings was clicked can finish and the settings read start.
                uiDispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                {
                    Thread.Sleep(1);
                    i++;
                }));
            }
            w.Close();
            IsEnabled = true;
            // Reaching the limit means Sorgula never finished the settings block in time.
            if (i < limit)
            {
                if (worker.IsBusy)
                {
                    // The worker stays paused while setWin is open; afterwards sorguDurdur is
                    // cleared so the normal pause between cycles returns, and the worker is
                    // released.
                    _pauseEvent.Reset();
                }
                Metodlar.EskiVersiyonAyarlar(this, setWin);
                setWin.Owner = this;
                setWin.ShowDialog();
                Data.sorguSettings.sorguDurdur = false;
                if (worker.IsBusy)
                {
                    _pauseEvent.Set();
                }
            }
            else
            {
                Metodlar.AlertGoster(rm.GetString("msgSettingsError", ci), Brushes.DarkRed, this);
                // On timeout, polling returns to the selected tab instead of the settings block,
                // at its scan rate again.
                aktifTab = tcNorvetroCom.SelectedIndex;
                Data.sorguSettings.sorguDurdur = false;
            }
        }

        /// <summary>
        /// Pauses polling while the reset dialog is open; the pause only takes hold at the start of
        /// the worker's next cycle.
        /// </summary>
        private void ResetValues_Click(object sender, RoutedEventArgs e)
        {
            if (!DeviceSettings.IsEnabled)
            {
                return;
            }
            if (worker.IsBusy)
            {
                _pauseEvent.Reset();
            }
            resetWindow r = new resetWindow();
            Metodlar.EskiVersiyonResetDuzenle(this, r);
            r.Owner = this;
            r.ShowDialog();
            if (worker.IsBusy)
            {
                _pauseEvent.Set();
            }
        }

        /// <summary>
        /// Pauses polling, waits with the wait window shown, then opens the device time dialog and
        /// resumes polling when it closes.
        /// </summary>
        private void Zaman_Click(object sender, RoutedEventArgs e)
        {
            if (!DeviceSettings.IsEnabled)
            {
                return;
            }

            if (worker.IsBusy)
            {
                _pauseEvent.Reset();
            }
            waitWindow w = new waitWindow();
            w.Owner = this;
            w.progWait.Visibility = Visibility.Visible;
            w.lblwaitMessage.Text = rm.GetString("msgWait", ci);
            w.BorderBrush = Brushes.DarkRed;
            w.Show();
            int i = 0;
            int limit = 1000;
            // Invoke from the UI thread at the default Send priority runs the delegate inline, so
            // this is a blocking wait of at least 1000 ms; worker calls queued on the dispatcher
            // wait until it ends.
            while (i < limit)
            {
                uiDispatcher.Invoke((Action)(() =>
                {
                    Thread.Sleep(1);
                    i++;
                }));
            }
            w.Close();
            zamanWindow z = new zamanWindow();
            z.Owner = this;
            z.ShowDialog();
            if (worker.IsBusy)
            {
                _pauseEvent.Set();
            }
        }

        /// <summary>
        /// Shows the wait window, pauses polling, waits, then opens the device information dialog
        /// and resumes polling once it closes.
        /// </summary>
        private void Info_Click(object sender, RoutedEventArgs e)
        {
            if (!DeviceSettings.IsEnabled)
            {
                return;
            }

            waitWindow w = new waitWindow();
            w.Owner = this;
            w.lblwaitMessage.Text = rm.GetString("msgWait", ci);
            w.progWait.Visibility = Visibility.Visible;
            w.BorderBrush = Brushes.DarkRed;
            w.Show();
            if (worker.IsBusy)
            {
                _pauseEvent.Reset();
            }
            int i = 0;
            // The wait shrinks with the index from Metodlar.baudRateToIndeks: index 0 gives 8000
            // steps, index 3 gives 2000. Like Zaman_Click, this blocks the UI thread while it
            // runs.
            int limit = 8000 / (Metodlar.baudRateToIndeks(Data.portSettings.baudRate) + 1);
            while (i < limit)
            {
                uiDispatcher.Invoke((Action)(() =>
                {
                    Thread.Sleep(1);
                    i++;
                }));
            }
            // The wait window is handed to infoWindow instead of being closed here.
            infoWindow inf = new infoWindow(w);
            inf.Owner = this;
            inf.ShowDialog();
            if (worker.IsBusy)
            {
                _pauseEvent.Set();
            }
            this.Focus();
        }

        /// <summary>
        /// Shows the wait window, pauses polling, blocks the UI thread for 2000 / (index + 1) ms,
        /// e.g. 1000 ms at baud index 1, then opens the hourly archive dialog and resumes polling
        /// after it.
        /// </summary>
        private void Saatlik_Click(object sender, RoutedEventArgs e)
        {
            if (!Arsiv.IsEnabled)
            {
                return;
            }

            waitWindow w = new waitWindow();
            w.Owner = this;
            w.lblwaitMessage.Text = rm.GetString("msgWait", ci);
            w.progWait.Visibility = Visibility.Visible;
            w.BorderBrush = Brushes.DarkRed;
            w.Show();
            if (worker.IsBusy)
            {
                _pauseEvent.Reset();
            }
            Thread.Sleep(2000 / (Metodlar.baudRateToIndeks(Data.portSettings.baudRate) + 1));
            w.Close();
            saatlikWindow s = new saatlikWindow();
            // The dialog opens with the fetch button enabled and the export button disabled.
            s.btnArsivAl.IsEnabled = true;
            s.btnExcelAktar.IsEnabled = false;
            s.Owner = this;
            s.ShowDialog();
            if (worker.IsBusy)
            {
                _pauseEvent.Set();
            }
        }

        /// <summary>
        /// Same sequence as Saatlik_Click, for the daily archive dialog.
        /// </summary>
        private void Gunluk_Click(object sender, RoutedEventArgs e)
        {
            if (!Arsiv.IsEnabled)
            {
                return;
            }

            waitWindow w = new waitWindow();
            w.Owner = this;
            w.lblwaitMessage.Text = rm.GetString("msgWait", ci);
            w.progWait.Visibility = Visibility.Visible;
            w.BorderBrush = Brushes.DarkRed;
            w.Show();
            if (worker.IsBusy)
            {
                _pauseEvent.Reset();
            }
            Thread.Sleep(2000 / (Metodlar.baudRateToIndeks(Data.portSettings.baudRate) + 1));
            w.Close();
            gunlukWindow g = new gunlukWindow();
            g.btnArsivAl.IsEnabled = true;
            g.btnExcelAktar.IsEnabled = false;
            g.Owner = this;
            g.ShowDialog();
            if (worker.IsBusy)
            {
                _pauseEvent.Set();
            }
        }

        /// <summary>
        /// Same sequence as Saatlik_Click, for the monthly archive dialog.
        /// </summary>
        private void Aylik_Click(object sender, RoutedEventArgs e)
        {
            if (!Arsiv.IsEnabled)
            {
                return;
            }

            waitWindow w = new waitWindow();
            w.Owner = this;
            w.lblwaitMessage.Text = rm.GetString("msgWait", ci);
            w.progWait.Visibility = Visibility.Visible;
            w.BorderBrush = Brushes.DarkRed;
            w.Show();
            if (worker.IsBusy)
            {
                _pauseEvent.Reset();
            }
            Thread.Sleep(2000 / (Metodlar.baudRateToIndeks(Data.portSettings.baudRate) + 1));
            w.Close();
            aylikWindow a = new aylikWindow();
            a.btnArsivAl.IsEnabled = true;
            a.btnExcelAktar.IsEnabled = false;
            a.Owner = this;
            a.ShowDialog();
            if (worker.IsBusy)
            {
                _pauseEvent.Set();
            }
        }

        private void Support_Click(object sender, RoutedEventArgs e)
        {
            supportWindow s = new supportWindow();
            s.Owner = this;
            s.ShowDialog();
        }

        private void About_Click(object sender, RoutedEventArgs e)
        {
            aboutWindow a = new aboutWindow();
            a.Owner = this;
            a.ShowDialog();
        }

        /// <summary>
        /// Writes the embedded help PDF for the current language into the temp folder, replacing
        /// any earlier copy, and starts it as a process; a failure to write or launch shows in a
        /// message box. Only tr-TR gets the Turkish file.
        /// </summary>
        private void NorvetroComHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string filename;
                if (ci.Name == "tr-TR")
                {
                    filename = Path.Combine(Path.GetTempPath(), "NorvetroComHelp_tr.pdf");
                    File.WriteAllBytes(filename, Properties.Resources.NorvetroComHelp_tr);
                }
                else
                {
                    filename = Path.Combine(Path.GetTempPath(), "NorvetroComHelp_eng.pdf");
                    File.WriteAllBytes(filename, Properties.Resources.NorvetroComHelp_eng);
                }
                System.Diagnostics.Process.Start(filename);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Exports the current tab to a new Excel workbook through COM interop and shows it: tab 8
        /// writes the log list, tab 6 one sheet row per alarm from the three alarm-state lists, and
        /// any other tab gets an empty sheet. Errors, including Excel not starting, end in a
        /// message box.
        /// </summary>
        private void ExcelExport()
        {
            try
            {
                int alarmIndeks = 0;
                Microsoft.Office.Interop.Excel.Application excelApp = new Microsoft.Office.Interop.Excel.Application();
                Microsoft.Office.Interop.Excel.Workbook excelWorkBook = excelApp.Workbooks.Add(Microsoft.Office.Interop.Excel.XlSheetType.xlWorksheet);
                Microsoft.Office.Interop.Excel.Worksheet excelSheet = (Microsoft.Office.Interop.Excel.Worksheet)excelWorkBook.ActiveSheet;
                if (excelApp == null)
                {
                    throw new Exception(rm.GetString("ExcelError", ci));
                }
                else
                {
                    if (aktifTab == 8)
                    {
                        // Row 1 is bold and the four columns are formatted as text, so Excel keeps
                        // the strings as written.
                        Microsoft.Office.Interop.Excel.Range range = excelSheet.get_Range("a1", "d1");
                        range.EntireRow.Font.Bold = true;
                        range.EntireColumn.NumberFormat = "@";
                        range.EntireColumn.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
                        int i = 1;
                        excelSheet.Cells[1, 1] = rm.GetString("colLog0", ci);
                        excelSheet.Cells[1, 2] = rm.GetString("colLog1", ci);
                        excelSheet.Cells[1, 3] = rm.GetString("colLog2", ci);
                        excelSheet.Cells[1, 4] = rm.GetString("colLog3", ci);
                        // Each log row goes to the next sheet row from row 2: Sira, value,
                        // variable name and state.
                        foreach (Hucre h in lvLoglar.Items)
                        {
                            i++;
                            excelSheet.Cells[i, 1] = h.Sira;
                            excelSheet.Cells[i, 2] = h.Deger;
                            excelSheet.Cells[i, 3] = h.Grup;
                            excelSheet.Cells[i, 4] = h.Birim;
                        }
                    }
                    else if (aktifTab == 6)
                    {
                        // Columns A to E are formatted as text, and column E is right-aligned.
                        Microsoft.Office.Interop.Excel.Range range = excelSheet.get_Range("a1", "e1");
                        range.EntireRow.Font.Bold = true;
                        range.EntireColumn.NumberFormat = "@";
                        range = excelSheet.get_Range("e1", System.Reflection.Missing.Value);
                        range.EntireColumn.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignRight;
                        // The default view of the source carries the Sira sort set by
                        // ListeHazirla, so the first four rows in that order name columns B to E;
                        // fewer than four rows leaves CurrentItem null and the export falls into
                        // the catch.
                        var cview = (CollectionView)CollectionViewSource.GetDefaultView(lvAlarmDurumlari1.ItemsSource);
                        excelSheet.Cells[1, 1] = "Alarm Nr";
                        excelSheet.Cells[1, 6] = rm.GetString("Unit", ci);
                        cview.MoveCurrentToFirst();
                        for (int j = 2; j < 6; j++)
                        {
                            Hucre h = cview.CurrentItem as Hucre;
                            excelSheet.Cells[1, j] = h.Register;
                            cview.MoveCurrentToNext();
                        }
                        // Each alarm spans several list rows: the datetime, alarm_id and
                        // alarm_durum rows fill columns B to D of the current sheet row, and the
                        // float2 row writes value and unit to E and F, then moves on. Alarm 1
                        // lands on sheet row 2, and numbering continues across the three lists.
                        foreach (Hucre h in lvAlarmDurumlari1.Items)
                        {
                            excelSheet.Cells[alarmIndeks + 2, 1] = alarmIndeks + 1;
                            switch (h.Tip)
                            {
                                case "datetime":
                                    excelSheet.Cells[alarmIndeks + 2, 2] = h.Deger;
                                    break;
                                case "alarm_id":
                                    excelSheet.Cells[alarmIndeks + 2, 3] = h.Deger;
                                    break;
                                case "alarm_durum":
                                    excelSheet.Cells[alarmIndeks + 2, 4] = h.Deger;
                                    break;
                                case "float2":
                                    excelSheet.Cells[alarmIndeks + 2, 5] = string.Format(ci, "{0:#,0.00}", h.Deger);
                                    excelSheet.Cells[alarmIndeks + 2, 6] = h.Birim;
                                    alarmIndeks++;
                                    break;
                            }
                        }
                        foreach (Hucre h in lvAlarmDurumlari2.Items)
                        {
                            excelSheet.Cells[alarmIndeks + 2, 1] = alarmIndeks + 1;
                            switch (h.Tip)
                            {
                                case "datetime":
                                    excelSheet.Cells[alarmIndeks + 2, 2] = h.Deger;
                                    break;
                                case "alarm_id":
                                    excelSheet.Cells[alarmIndeks + 2, 3] = h.Deger;
                                    break;
                                case "alarm_durum":
                                    excelSheet.Cells[alarmIndeks + 2, 4] = h.Deger;
                                    break;
                                case "float2":
                                    excelSheet.Cells[alarmIndeks + 2, 5] = string.Format(ci, "{0:#,0.00}", h.Deger);
                                    excelSheet.Cells[alarmIndeks + 2, 6] = h.Birim;
                                    alarmIndeks++;
                                    break;
                            }
                        }
                        foreach (Hucre h in lvAlarmDurumlari3.Items)
                        {
                            excelSheet.Cells[alarmIndeks + 2, 1] = alarmIndeks + 1;
                            switch (h.Tip)
                            {
                                case "datetime":
                                    excelSheet.Cells[alarmIndeks + 2, 2] = h.Deger;
                                    break;
                                case "alarm_id":
                                    excelSheet.Cells[alarmIndeks + 2, 3] = h.Deger;
                                    break;
                                case "alarm_durum":
                                    excelSheet.Cells[alarmIndeks + 2, 4] = h.Deger;
                                    break;
                                case "float2":
                                    excelSheet.Cells[alarmIndeks + 2, 5] = string.Format(ci, "{0:#,0.00}", h.Deger);
                                    excelSheet.Cells[alarmIndeks + 2, 6] = h.Birim;
                                    alarmIndeks++;
                                    break;
                            }
                        }
                    }
                    // Fits the columns, shows Excel and passes its window handle to
                    // Utils.SetForegroundWindow.
                    excelSheet.Columns.AutoFit();
                    excelApp.Visible = true;
                    Utils.SetForegroundWindow(excelApp.Hwnd);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, rm.GetString("Caution", ci), MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// Polling loop on the worker thread. Each cycle waits while _pauseEvent is reset, leaves
        /// if _shutdownEvent is set, reads aktifTab's block through Sorgula, re-enables the device
        /// and archive menus on success, then sleeps in one-second steps. The step count is
        /// sorguStep / 1000 rounded down: 2500 ms gives two sleeps, anything under 1000 none.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            while (!worker.CancellationPending)
            {
                _pauseEvent.WaitOne(Timeout.Infinite);
                if (_shutdownEvent.WaitOne(0))
                {
                    break;
                }
                // aktifTab is read once per cycle; a change made on the UI thread applies from the
                // next cycle.
                if (Sorgula(aktifTab))
                {
                    // The menus are UI objects, so they change through the dispatcher; failures
                    // disable them again in Sorgula or modbusTCP_OnException.
                    uiDispatcher.Invoke((Action)(() =>
                    {
                        DeviceSettings.IsEnabled = true;
                        Arsiv.IsEnabled = true;
                    }));
                }
                for (int i = 1; i <= Data.sorguSettings.sorguStep / 1000.0; i++)
                {
                    // Cancellation is seen within a second while sleeping; during a read it waits
                    // until the read returns.
                    if (worker.CancellationPending == true)
                    {
                        e.Cancel = true;
                        return;
                    }
                    // sorguDurdur ends the sleep early so the next cycle starts at once;
                    // Settings_Click sets it before asking for the settings block.
                    if (Data.sorguSettings.sorguDurdur)
                    {
                        break;
                    }
                    Thread.Sleep(TimeSpan.FromSeconds(1));
                }
            }
            // Both ways out of the loop report Cancelled, which RunWorkerCompleted uses to restore
            // the stopped-poll menus.
            e.Cancel = true;
        }

        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// Runs on the UI thread after DoWork ends. An error shows its message; a cancellation sets
        /// the poll menus with SorguGorunum(false, true) under TCP or while the serial port is
        /// open, otherwise (false, false), and shows the stopped message.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message);
            }
            else if (e.Cancelled)
            {
                if (Data.tcpSettings.cnnTCP)
                {
                    Metodlar.SorguGorunum(false, true, this);
                }
                else
                {
                    if (rwd.sp.IsOpen)
                    {
                        Metodlar.SorguGorunum(false, true, this);
                    }
                    else
                    {
                        Metodlar.SorguGorunum(false, false, this);
                    }
                }
                Metodlar.StatusBarAlert(rm.GetString("msgSorguDurduruldu", ci), Brushes.DarkRed, Brushes.LightCoral, this);
            }
            else
            {
                lblStatus.Text = e.Result.ToString();
            }
        }

        /// <summary>
        /// An explicit Shutdown ends the application even while setWin, sorguWin or other windows
        /// still exist.
        /// </summary>
        private void NorvetroCom_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Sets the group menu caption to match grupDurum before the context menu shows; grupDurum
        /// has nine entries, so aktifTab must be 0–8 here.
        /// </summary>
        private void tcNorvetroCom_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (grupDurum[aktifTab])
            {
                cntGrupAcKapat.Header = rm.GetString("cntGrupAcKapat0", ci);
            }
            else
            {
                cntGrupAcKapat.Header = rm.GetString("cntGrupAcKapat1", ci);
            }
        }

        /// <summary>
        /// Ctrl+Alt+R, with the left-hand modifier keys, shows the assembly's revision number.
        /// </summary>
        private void NorvetroCom_KeyDown(object sender, KeyEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.LeftCtrl) &&
                Keyboard.IsKeyDown(Key.LeftAlt) &&
                Keyboard.IsKeyDown(Key.R))
            {
                MessageBox.Show("NorvetroCom Revizyon Numarası : " + Assembly.GetExecutingAssembly().GetName().Version.Revision,
                    "Draverix Test Bölümü", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// Opens the TCP link with Data.tcpSettings, hooks the exception callback and updates menus
        /// and status. With versiyonSorgula the device version is checked and the lists and log
        /// screen are adjusted. On failure it closes the passed wait window, shows an alert unless
        /// sessizMi is set, and always opens cnnWindow.
        /// </summary>
        public void OpenCnnTCP(bool versiyonSorgula = false, bool sessizMi = false, waitWindow w = null)
        {
            try
            {
                // The response timeout is set before connecting; a connect that throws ends in the
                // catch below.
                rwd.timeout = Data.tcpSettings.resTimeout;
                rwd.connect(Data.tcpSettings.ipAdresi, Data.tcpSettings.port_tcp, true, Data.tcpSettings.cnnTimeout);
                // The exception callback is hooked only after connect succeeds, and only once
                // however often the link is reopened.
                rwd.OnException -= new ModbusTCP.ExceptionData(modbusTCP_OnException);
                rwd.OnException += new ModbusTCP.ExceptionData(modbusTCP_OnException);
                Metodlar.BaglantiGorunum(true, false, this);
                // The poll menus are only reset while the worker is idle, so a running poll keeps
                // the menu state that SorguBaslat set.
                if (!worker.IsBusy)
                {
                    Metodlar.SorguGorunum(false, true, this);
                }
                Metodlar.StatusBarAlert(rm.GetString("msgTCPBaglantiAcik", ci), Brushes.DarkGreen, Brushes.LightGreen, this);
                Metodlar.PortGorunum(Brushes.DarkGreen, Brushes.LightGreen, this);
                if (versiyonSorgula)
                {
                    Utils.VersiyonKontrol(this);
                    Metodlar.EskiVersiyonListeDuzenle(this);
                    Metodlar.LogEkranDuzenle(this);
                }
            }
            catch (Exception)
            {
                if (w != null)
                {
                    w.Close();
                }
                if (!sessizMi)
                {
                    Metodlar.AlertGoster(rm.GetString("msgTCPBaglantiHata", ci), Brushes.DarkRed, this);
                }
                cnnWindow c = new cnnWindow();
                c.Owner = this;
                c.ShowDialog();
            }
        }

        /// <summary>
        /// Turns an exception code reported by the TCP link into a localized status text. Codes 1
        /// to 6 and 10 are the Modbus exception codes; the others use the texts named in each case,
        /// and an unlisted code leaves the text empty. The UI part runs through uiDispatcher
        /// whichever thread raises the callback.
        /// </summary>
        private void modbusTCP_OnException(ushort id, byte unit, byte function, byte exception)
        {
            string exc = string.Empty;
            switch (exception)
            {
                case 1:
                    {
                        exc += rm.GetString("excIllegalFunction", ci);
                        break;
                    }
                case 2:
                    {
                        exc += rm.GetString("excIllegalDataAdr", ci);
                        break;
                    }
                case 3:
                    {
                        exc += rm.GetString("excIllegalDataVal", ci);
                        break;
                    }
                case 4:
                    {
                        exc += rm.GetString("excSlaveDeviceFailure", ci);
                        break;
                    }
                case 5:
                    {
                        exc += rm.GetString("excAck", ci);
                        break;
                    }
                case 6:
                    {
                        exc += rm.GetString("excSlaveIsBusy", ci);
                        break;
                    }
                case 10:
                    {
                        exc += rm.GetString("excGatePathUnavailable", ci);
                        break;
                    }
                case 253:
                    {
                        exc += rm.GetString("excExceptionNotConnected", ci);
                        break;
                    }
                case 254:
                    {
                        exc += rm.GetString("excExceptionConnectionLost", ci);
                        break;
                    }
                case 255:
                    {
                        exc += rm.GetString("excExceptionTimeout", ci);
                        break;
                    }
                case 20:
                    {
                        exc += rm.GetString("excInsufficientBytesReceived", ci);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            uiDispatcher.Invoke((Action)(() =>
            {
                // Flags the next FillDynamicData under TCP to fail, disables the device and
                // archive menus until a successful cycle re-enables them, and turns the status bar
                // red for about a second through TimerHata.
                sorunluOkuma = true;
                DeviceSettings.IsEnabled = false;
                Arsiv.IsEnabled = false;
                // The start item is disabled only while the open-link item is enabled, that is
                // while the link is shown as closed.
                if (OpenConnection.IsEnabled)
                {
                    cntSorguStart.IsEnabled = false;
                }
                lblStatus.Text = exc;
                lblStatus.Foreground = Brushes.DarkRed;
                statusMain.Background = Brushes.LightCoral;
                TimerHata.Start();
            }));
        }

        /// <summary>
        /// Disconnects, then updates menus and status on the UI thread; the poll menus only change
        /// while the worker is idle. A disconnect that throws shows the TCP error alert.
        /// </summary>
        public void CloseCnnTCP()
        {
            try
            {
                rwd.disconnect();
                uiDispatcher.Invoke((Action)(() =>
                {
                    Metodlar.BaglantiGorunum(false, true, this);
                    if (!worker.IsBusy)
                    {
                        Metodlar.SorguGorunum(false, false, this);
                    }
                    Metodlar.StatusBarAlert(rm.GetString("msgTCPBaglantiKapali", ci), Brushes.DarkGreen, Brushes.LightGreen, this);
                    Metodlar.PortGorunum(Brushes.DarkRed, Brushes.LightCoral, this);
                }));
            }
            catch (Exception)
            {
                Metodlar.AlertGoster(rm.GetString("msgTCPBaglantiHata", ci), Brushes.DarkRed, this);
            }
        }

        /// <summary>
        /// Opens the serial port from Data.portSettings. An already open port returns at once with
        /// no UI change; an empty port name alerts and opens cnnWindow; a failed open closes the
        /// wait window and alerts with rwd's status text unless sessizMi is set.
        /// </summary>
        public void OpenCnn(bool versiyonSorgula = false, bool sessizMi = false, waitWindow w = null)
        {
            if (rwd.sp.IsOpen)
            {
                return;
            }
            if (string.IsNullOrEmpty(Data.portSettings.port))
            {
                if (w != null)
                {
                    w.Close();
                }
                Metodlar.AlertGoster(rm.GetString("msgPortSettingsAlert", ci), Brushes.DarkRed, this);
                cnnWindow c = new cnnWindow();
                c.Owner = this;
                c.ShowDialog();
            }
            else if (rwd.Open(Data.portSettings.port, Data.portSettings.baudRate, 5000))
            {
                // rwd.Open reported success here; its status text and colour go to the status bar
                // below.
                Metodlar.BaglantiGorunum(true, false, this);
                if (!worker.IsBusy)
                {
                    Metodlar.SorguGorunum(false, true, this);
                }
                Metodlar.StatusBarAlert(rwd.modbusStatus, rwd.statusColor, Brushes.LightGreen, this);
                Metodlar.PortGorunum(Brushes.DarkGreen, Brushes.LightGreen, this);
                if (versiyonSorgula)
                {
                    Utils.VersiyonKontrol(this);
                    Metodlar.EskiVersiyonListeDuzenle(this);
                    Metodlar.LogEkranDuzenle(this);
                }
            }
            else
            {
                if (w != null)
                {
                    w.Close();
                }
                if (!sessizMi)
                {
                    Metodlar.AlertGoster(rwd.modbusStatus, rwd.statusColor, this);
                }
            }
        }

        /// <summary>
        /// Closes the serial port; success updates menus and status the same way as CloseCnnTCP,
        /// failure shows rwd's status as an alert.
        /// </summary>
        public void CloseCnn()
        {
            if (rwd.Close())
            {
                uiDispatcher.Invoke((Action)(() =>
                {
                    Metodlar.BaglantiGorunum(false, true, this);
                    if (!worker.IsBusy)
                    {
                        Metodlar.SorguGorunum(false, false, this);
                    }
                    Metodlar.StatusBarAlert(rwd.modbusStatus, rwd.statusColor, Brushes.LightGreen, this);
                    Metodlar.PortGorunum(Brushes.DarkRed, Brushes.LightCoral, this);
                }));
            }
            else
            {
                Metodlar.AlertGoster(rwd.modbusStatus, rwd.statusColor, this);
            }
        }

        /// <summary>
        /// Starts the polling loop only when it is not running, since RunWorkerAsync throws on a
        /// busy worker; a call while busy does nothing.
        /// </summary>
        public void SorguBaslat()
        {
            if (!worker.IsBusy)
            {
                worker.RunWorkerAsync(Thread.CurrentThread.CurrentUICulture);
                uiDispatcher.Invoke((Action)(() =>
                {
                    Metodlar.StatusBarAlert(rm.GetString("msgSorguBaslatildi", ci), Brushes.DarkGreen, Brushes.LightGreen, this);
                    Metodlar.SorguGorunum(true, false, this);
                }));
            }
        }

        /// <summary>
        /// Asks the worker to stop; it ends at its next cancellation check, and RunWorkerCompleted
        /// then shows the stopped state. Until then the bar shows the stopping message.
        /// </summary>
        public void SorguDurdur()
        {
            if (worker.IsBusy)
            {
                worker.CancelAsync();
                uiDispatcher.Invoke((Action)(() =>
                {
                    Metodlar.StatusBarAlert(rm.GetString("msgSorguDurduruluyor", ci), Brushes.DarkRed, Brushes.LightCoral, this);
                    Metodlar.SorguGorunum(false, true, this);
                }));
            }
        }

        /// <summary>
        /// Reads the register blocks for one screen and refreshes its lists. Addresses and counts
        /// come from OzelDurumlar.Sabitler; after each block all of the screen's lists are
        /// refilled, since FillDynamicData only touches rows whose register was just read. Returns
        /// true when every block succeeded, false for an unknown index or any failure. The
        /// parameter shadows the field.
        /// </summary>
        public bool Sorgula(int aktifTab, bool mesajGoster = true)
        {
            try
            {
                // Tab 0 reads five blocks; a false from ReadDefaultSettings becomes an exception,
                // so the rest of the screen is skipped for this cycle.
                if (aktifTab == 0)
                {
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.ANLIK_DEGERLER1_ADRES, OzelDurumlar.Sabitler.ANLIK_DEGERLER1_MIKTAR))
                    {
                        FillDynamicData(lvAnlikDegerler1);
                        FillDynamicData(lvAnlikDegerler2);
                        FillDynamicData(lvAnlikDegerler3);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.ANLIK_DEGERLER2_ADRES, OzelDurumlar.Sabitler.ANLIK_DEGERLER2_MIKTAR))
                    {
                        FillDynamicData(lvAnlikDegerler1);
                        FillDynamicData(lvAnlikDegerler2);
                        FillDynamicData(lvAnlikDegerler3);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.ANLIK_DEGERLER3_ADRES, OzelDurumlar.Sabitler.ANLIK_DEGERLER3_MIKTAR))
                    {
                        FillDynamicData(lvAnlikDegerler1);
                        FillDynamicData(lvAnlikDegerler2);
                        FillDynamicData(lvAnlikDegerler3);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.ANLIK_DEGERLER4_ADRES, OzelDurumlar.Sabitler.ANLIK_DEGERLER4_MIKTAR))
                    {
                        FillDynamicData(lvAnlikDegerler1);
                        FillDynamicData(lvAnlikDegerler2);
                        FillDynamicData(lvAnlikDegerler3);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.ANLIK_DEGERLER5_ADRES, OzelDurumlar.Sabitler.ANLIK_DEGERLER5_MIKTAR))
                    {
                        FillDynamicData(lvAnlikDegerler1);
                        FillDynamicData(lvAnlikDegerler2);
                        FillDynamicData(lvAnlikDegerler3);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    return true;
                }
                if (aktifTab == 1)
                {
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.HARMONIK1_ADRES, OzelDurumlar.Sabitler.HARMONIK1_MIKTAR))
                    {
                        FillDynamicData(lvHarmonik1);
                        FillDynamicData(lvHarmonik2);
                        FillDynamicData(lvHarmonik3);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.HARMONIK2_ADRES, OzelDurumlar.Sabitler.HARMONIK2_MIKTAR))
                    {
                        FillDynamicData(lvHarmonik1);
                        FillDynamicData(lvHarmonik2);
                        FillDynamicData(lvHarmonik3);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.HARMONIK3_ADRES, OzelDurumlar.Sabitler.HARMONIK3_MIKTAR))
                    {
                        FillDynamicData(lvHarmonik1);
                        FillDynamicData(lvHarmonik2);
                        FillDynamicData(lvHarmonik3);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.HARMONIK4_ADRES, OzelDurumlar.Sabitler.HARMONIK4_MIKTAR))
                    {
                        FillDynamicData(lvHarmonik1);
                        FillDynamicData(lvHarmonik2);
                        FillDynamicData(lvHarmonik3);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    return true;
                }
                if (aktifTab == 2)
                {
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.ALARMLAR1_ADRES, OzelDurumlar.Sabitler.ALARMLAR1_MIKTAR))
                    {
                        FillDynamicData(lvAlarmlar1);
                        FillDynamicData(lvAlarmlar2);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    return true;
                }
                if (aktifTab == 3)
                {
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.SAYACLAR1_ADRES, OzelDurumlar.Sabitler.SAYACLAR1_MIKTAR))
                    {
                        FillDynamicData(lvSayaclar1);
                        FillDynamicData(lvSayaclar2);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.SAYACLAR2_ADRES, OzelDurumlar.Sabitler.SAYACLAR2_MIKTAR))
                    {
                        FillDynamicData(lvSayaclar1);
                        FillDynamicData(lvSayaclar2);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.SAYACLAR3_ADRES, OzelDurumlar.Sabitler.SAYACLAR3_MIKTAR))
                    {
                        FillDynamicData(lvSayaclar1);
                        FillDynamicData(lvSayaclar2);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    // For models 606131 and 606130 the double counters go through FillDynamicData;
                    // other models with DBL_COUNTER set get them written by position below.
                    if (Data.portSettings.deviceModel == "606131" || Data.portSettings.deviceModel == "606130")
                    {
                        if (rwd.ReadDefaultSettingsDouble(OzelDurumlar.Sabitler.DOUBLE_SAYACLAR_ADRES, OzelDurumlar.Sabitler.DOUBLE_SAYACLAR_MIKTAR))
                        {
                            FillDynamicData(lvSayaclar1);
                            FillDynamicData(lvSayaclar2);
                        }
                        else
                        {
                            throw new Exception();
                        }
                    }
                    else if (OzelDurumlar.Sabitler.DBL_COUNTER)
                    {
                        if (rwd.ReadDefaultSettingsDouble(OzelDurumlar.Sabitler.DOUBLE_SAYACLAR_ADRES, OzelDurumlar.Sabitler.DOUBLE_SAYACLAR_MIKTAR))
                        {
                            // Same TCP checks as at the start of FillDynamicData, since this path
                            // does not call it.
                            if (Data.tcpSettings.cnnTCP)
                            {
                                if (rwd.values == null)
                                {
                                    throw new Exception();
                                }
                                if (sorunluOkuma)
                                {
                                    sorunluOkuma = false;
                                    throw new Exception();
                                }
                            }
                            // Ten counters per list: position arr1[i] of lvSayaclar1 gets
                            // doubleRegs element dbl1[i], and lvSayaclar2 likewise with arr2 and
                            // dbl2. A value above 50,000,000,000 fails the cycle and leaves the
                            // later counters unchanged.
                            for (int i = 0; i <= 9; i++)
                            {
                                // MoveCurrentToPosition works on the list's sorted view, so
                                // positions follow the Sira order.
                                lvSayaclar1.Items.MoveCurrentToPosition(arr1[i]);
                                Hucre h1 = (Hucre)lvSayaclar1.Items.CurrentItem;
                                h1.doubleDeger = rwd.doubleRegs.ElementAt(dbl1[i]).Value;
                                if (h1.doubleDeger > 50000000000)
                                {
                                    throw new Exception();
                                }
                                h1.Deger = string.Format(ci, "{0:#,0.0}", h1.doubleDeger);
                                lvSayaclar2.Items.MoveCurrentToPosition(arr2[i]);
                                Hucre h2 = (Hucre)lvSayaclar2.Items.CurrentItem;
                                h2.doubleDeger = rwd.doubleRegs.ElementAt(dbl2[i]).Value;
                                if (h2.doubleDeger > 50000000000)
                                {
                                    throw new Exception();
                                }
                                h2.Deger = string.Format(ci, "{0:#,0.0}", h2.doubleDeger);
                            }
                        }
                        else
                        {
                            throw new Exception();
                        }
                    }
                    return true;
                }
                if (aktifTab == 4)
                {
                    // The energy blocks are read with ReadDefaultSettingsDouble.
                    if (rwd.ReadDefaultSettingsDouble(OzelDurumlar.Sabitler.ENERGY1_ADRES, OzelDurumlar.Sabitler.ENERGY1_MIKTAR))
                    {
                        FillDynamicData(lvEnergy1);
                        FillDynamicData(lvEnergy2);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    if (rwd.ReadDefaultSettingsDouble(OzelDurumlar.Sabitler.ENERGY2_ADRES, OzelDurumlar.Sabitler.ENERGY2_MIKTAR))
                    {
                        FillDynamicData(lvEnergy1);
                        FillDynamicData(lvEnergy2);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    if (rwd.ReadDefaultSettingsDouble(OzelDurumlar.Sabitler.ENERGY3_ADRES, OzelDurumlar.Sabitler.ENERGY3_MIKTAR))
                    {
                        FillDynamicData(lvEnergy1);
                        FillDynamicData(lvEnergy2);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    return true;
                }
                if (aktifTab == 5)
                {
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.DEMAND1_ADRES, OzelDurumlar.Sabitler.DEMAND1_MIKTAR))
                    {
                        FillDynamicData(lvDemand1);
                        FillDynamicData(lvDemand2);
                        FillDynamicData(lvDemand3);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.DEMAND2_ADRES, OzelDurumlar.Sabitler.DEMAND2_MIKTAR))
                    {
                        FillDynamicData(lvDemand1);
                        FillDynamicData(lvDemand2);
                        FillDynamicData(lvDemand3);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.DEMAND3_ADRES, OzelDurumlar.Sabitler.DEMAND3_MIKTAR))
                    {
                        FillDynamicData(lvDemand1);
                        FillDynamicData(lvDemand2);
                        FillDynamicData(lvDemand3);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.DEMAND4_ADRES, OzelDurumlar.Sabitler.DEMAND4_MIKTAR))
                    {
                        FillDynamicData(lvDemand1);
                        FillDynamicData(lvDemand2);
                        FillDynamicData(lvDemand3);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.DEMAND5_ADRES, OzelDurumlar.Sabitler.DEMAND5_MIKTAR))
                    {
                        FillDynamicData(lvDemand1);
                        FillDynamicData(lvDemand2);
                        FillDynamicData(lvDemand3);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    return true;
                }
                if (aktifTab == 6)
                {
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.ALARM_DURUMLARI1_ADRES, OzelDurumlar.Sabitler.ALARM_DURUMLARI1_MIKTAR))
                    {
                        FillDynamicData(lvAlarmDurumlari1);
                        FillDynamicData(lvAlarmDurumlari2);
                        FillDynamicData(lvAlarmDurumlari3);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.ALARM_DURUMLARI2_ADRES, OzelDurumlar.Sabitler.ALARM_DURUMLARI2_MIKTAR))
                    {
                        FillDynamicData(lvAlarmDurumlari1);
                        FillDynamicData(lvAlarmDurumlari2);
                        FillDynamicData(lvAlarmDurumlari3);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.ALARM_DURUMLARI3_ADRES, OzelDurumlar.Sabitler.ALARM_DURUMLARI3_MIKTAR))
                    {
                        FillDynamicData(lvAlarmDurumlari1);
                        FillDynamicData(lvAlarmDurumlari2);
                        FillDynamicData(lvAlarmDurumlari3);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.ALARM_DURUMLARI4_ADRES, OzelDurumlar.Sabitler.ALARM_DURUMLARI4_MIKTAR))
                    {
                        FillDynamicData(lvAlarmDurumlari1);
                        FillDynamicData(lvAlarmDurumlari2);
                        FillDynamicData(lvAlarmDurumlari3);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    return true;
                }
                if (aktifTab == 7)
                {
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.AKUMULATOR1_ADRES, OzelDurumlar.Sabitler.AKUMULATOR1_MIKTAR))
                    {
                        FillDynamicData(lvAkumulator1);
                        FillDynamicData(lvAkumulator2);
                        FillDynamicData(lvAkumulator3);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.AKUMULATOR2_ADRES, OzelDurumlar.Sabitler.AKUMULATOR2_MIKTAR))
                    {
                        FillDynamicData(lvAkumulator1);
                        FillDynamicData(lvAkumulator2);
                        FillDynamicData(lvAkumulator3);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.AKUMULATOR3_ADRES, OzelDurumlar.Sabitler.AKUMULATOR3_MIKTAR))
                    {
                        FillDynamicData(lvAkumulator1);
                        FillDynamicData(lvAkumulator2);
                        FillDynamicData(lvAkumulator3);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.AKUMULATOR4_ADRES, OzelDurumlar.Sabitler.AKUMULATOR4_MIKTAR))
                    {
                        FillDynamicData(lvAkumulator1);
                        FillDynamicData(lvAkumulator2);
                        FillDynamicData(lvAkumulator3);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    // One extra block: the newer-version block when YENI_VERSIYON_MU is set,
                    // otherwise the DI flag block when FLAGS_DI is set, otherwise none.
                    if (OzelDurumlar.Sabitler.YENI_VERSIYON_MU)
                    {
                        if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.AKUMULATOR_YENI_VERSIYON_ADRES, OzelDurumlar.Sabitler.AKUMULATOR_YENI_VERSIYON_MIKTAR))
                        {
                            FillDynamicData(lvAkumulator1);
                            FillDynamicData(lvAkumulator2);
                            FillDynamicData(lvAkumulator3);
                        }
                        else
                        {
                            throw new Exception();
                        }
                    }
                    else if (OzelDurumlar.Sabitler.FLAGS_DI)
                    {
                        if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.AKUMULATOR_FLAG_DI_ADRES, OzelDurumlar.Sabitler.AKUMULATOR_FLAG_DI_MIKTAR))
                        {
                            FillDynamicData(lvAkumulator1);
                            FillDynamicData(lvAkumulator2);
                            FillDynamicData(lvAkumulator3);
                        }
                        else
                        {
                            throw new Exception();
                        }
                    }
                    return true;
                }
                if (aktifTab == 8)
                {
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.LOGLAR_ADRES, OzelDurumlar.Sabitler.LOGLAR_MIKTAR))
                    {
                        // FillLoglar runs second because it reads the Deger that FillDynamicData
                        // has just set.
                        FillDynamicData(lvLoglar);
                        FillLoglar(lvLoglar);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    return true;
                }
                // Settings block, requested by Settings_Click through aktifTab 99; it fills
                // setWin's lists.
                if (aktifTab == 99)
                {
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.TEMEL_AYARLAR1_ADRES, OzelDurumlar.Sabitler.TEMEL_AYARLAR1_MIKTAR))
                    {
                        FillDynamicData(setWin.lvTemelAyarlar1);
                        FillDynamicData(setWin.lvTemelAyarlar2);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.TEMEL_AYARLAR2_ADRES, OzelDurumlar.Sabitler.TEMEL_AYARLAR2_MIKTAR))
                    {
                        FillDynamicData(setWin.lvTemelAyarlar1);
                        FillDynamicData(setWin.lvTemelAyarlar2);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.TEMEL_AYARLAR_YENI_VERSIYON_ADRES, OzelDurumlar.Sabitler.TEMEL_AYARLAR_YENI_VERSIYON_MIKTAR))
                    {
                        FillDynamicData(setWin.lvTemelAyarlar1);
                        FillDynamicData(setWin.lvTemelAyarlar2);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    if (rwd.ReadDefaultSettingsString(OzelDurumlar.Sabitler.TEMEL_AYARLAR_STRING1_ADRES, OzelDurumlar.Sabitler.TEMEL_AYARLAR_STRING1_MIKTAR))
                    {
                        // The string registers are joined in enumeration order into one text that
                        // goes to a fixed row of lvTemelAyarlar2: position TEMEL_AYARLAR2_MIKTAR /
                        // 2 + 1, e.g. 11 for a count of 20, or 0 when that count is 0.
                        StringBuilder str = new StringBuilder();
                        foreach (KeyValuePair<string, string> regs in rwd.stringRegs)
                        {
                            str.Append(regs.Value);
                        }
                        int indis = 0;
                        if (OzelDurumlar.Sabitler.TEMEL_AYARLAR2_MIKTAR > 0)
                        {
                            indis = (OzelDurumlar.Sabitler.TEMEL_AYARLAR2_MIKTAR / 2) + 1;
                        }
                        setWin.lvTemelAyarlar2.Items.MoveCurrentToPosition(indis);
                        Hucre h = (Hucre)setWin.lvTemelAyarlar2.Items.CurrentItem;
                        h.Deger = str.ToString();
                        h.stringDeger = str.ToString();
                    }
                    else
                    {
                        throw new Exception();
                    }
                    if (rwd.ReadDefaultSettingsString(OzelDurumlar.Sabitler.TEMEL_AYARLAR_STRING2_ADRES, OzelDurumlar.Sabitler.TEMEL_AYARLAR_STRING2_MIKTAR))
                    {
                        StringBuilder str = new StringBuilder();
                        foreach (KeyValuePair<string, string> regs in rwd.stringRegs)
                        {
                            str.Append(regs.Value);
                        }
                        // The second string goes one row further: 12 for a count of 20, or 1 when
                        // the count is 0.
                        int indis = 1;
                        if (OzelDurumlar.Sabitler.TEMEL_AYARLAR2_MIKTAR > 0)
                        {
                            indis = (OzelDurumlar.Sabitler.TEMEL_AYARLAR2_MIKTAR / 2) + 2;
                        }
                        setWin.lvTemelAyarlar2.Items.MoveCurrentToPosition(indis);
                        Hucre h = (Hucre)setWin.lvTemelAyarlar2.Items.CurrentItem;
                        h.Deger = str.ToString();
                        h.stringDeger = str.ToString();
                    }
                    else
                    {
                        throw new Exception();
                    }
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.ALARM_AYARLARI1_ADRES, OzelDurumlar.Sabitler.ALARM_AYARLARI1_MIKTAR))
                    {
                        FillDynamicData(setWin.lvAlarmAyarlar1);
                        FillDynamicData(setWin.lvAlarmAyarlar2);
                        FillDynamicData(setWin.lvAlarmAyarlar3);
                        FillDynamicData(setWin.lvAlarmAyarlar4);
                        FillDynamicData(setWin.lvAlarmAyarlar5);
                        FillDynamicData(setWin.lvAlarmAyarlar6);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.ALARM_AYARLARI2_ADRES, OzelDurumlar.Sabitler.ALARM_AYARLARI2_MIKTAR))
                    {
                        FillDynamicData(setWin.lvAlarmAyarlar1);
                        FillDynamicData(setWin.lvAlarmAyarlar2);
                        FillDynamicData(setWin.lvAlarmAyarlar3);
                        FillDynamicData(setWin.lvAlarmAyarlar4);
                        FillDynamicData(setWin.lvAlarmAyarlar5);
                        FillDynamicData(setWin.lvAlarmAyarlar6);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.ENERGY_AYARLARI_ADRES, OzelDurumlar.Sabitler.ENERGY_AYARLARI_MIKTAR))
                    {
                        FillDynamicData(setWin.lvEnergyAyarlar1);
                        FillDynamicData(setWin.lvEnergyAyarlar2);
                        FillDynamicData(setWin.lvEnergyAyarlar3);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.DIO_AYARLARI1_ADRES, OzelDurumlar.Sabitler.DIO_AYARLARI1_MIKTAR))
                    {
                        FillDynamicData(setWin.lvDIOAyarlar1);
                        FillDynamicData(setWin.lvDIOAyarlar2);
                        FillDynamicData(setWin.lvDIOAyarlar3);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.DIO_AYARLARI2_ADRES, OzelDurumlar.Sabitler.DIO_AYARLARI2_MIKTAR))
                    {
                        FillDynamicData(setWin.lvDIOAyarlar1);
                        FillDynamicData(setWin.lvDIOAyarlar2);
                        FillDynamicData(setWin.lvDIOAyarlar3);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    if (rwd.ReadDefaultSettings(OzelDurumlar.Sabitler.AO_AYARLARI_ADRES, OzelDurumlar.Sabitler.AO_AYARLARI_MIKTAR))
                    {
                        FillDynamicData(setWin.lvAOAyarlar1);
                    }
                    else
                    {
                        throw new Exception();
                    }
                    // Only here, after every settings block has been read, does sorguBekle clear
                    // and end Settings_Click's wait.
                    sorguBekle = false;
                    return true;
                }//ayar ekrani
                return false;
            }
            catch (KeyNotFoundException)
            {
                // A register missing from rwd's dictionaries fails the cycle without any message
                // or reconnect.
                return false;
            }
            catch (Exception)
            {
                // Under TCP nothing is shown here, since modbusTCP_OnException reports those
                // errors. With serial and mesajGoster, the UI thread reopens a closed port
                // silently, returns aktifTab to the selected tab, disables the device and archive
                // menus and shows rwd's status for about a second.
                if (!Data.tcpSettings.cnnTCP)
                {
                    if (mesajGoster)
                    {
                        uiDispatcher.Invoke((Action)(() =>
                        {
                            System.Windows.Media.Brush brushCaution = System.Windows.Media.Brushes.DarkRed;
                            if (!rwd.sp.IsOpen)
                            {
                                OpenCnn(sessizMi: true);
                            }
                            // Resetting the field drops a pending settings read, so Settings_Click
                            // keeps waiting until its limit.
                            this.aktifTab = tcNorvetroCom.SelectedIndex;
                            DeviceSettings.IsEnabled = false;
                            Arsiv.IsEnabled = false;
                            lblStatus.Text = rwd.modbusStatus;
                            lblStatus.Foreground = rwd.statusColor;
                            if (rwd.statusColor == brushCaution)
                            {
                                statusMain.Background = Brushes.LightCoral;
                            }
                            else
                            {
                                statusMain.Background = Brushes.LightGreen;
                            }
                            TimerHata.Start();
                        }));
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Builds every main and settings list from the model map in xml, then applies the language
        /// again. The lists come first because DilDegistir calls AlarmSabitleri, which reloads xml
        /// with the alarm tables. DilDegistir itself set CurrentUICulture, so reading it here keeps
        /// the language last chosen; only tr-TR gives Turkish.
        /// </summary>
        private void EkranHazirla()
        {
            ListeHazirla(lvAnlikDegerler1);
            ListeHazirla(lvAnlikDegerler2);
            ListeHazirla(lvAnlikDegerler3);

            ListeHazirla(lvHarmonik1);
            ListeHazirla(lvHarmonik2);
            ListeHazirla(lvHarmonik3);

            ListeHazirla(lvAlarmlar1);
            ListeHazirla(lvAlarmlar2);

            ListeHazirla(lvSayaclar1);
            ListeHazirla(lvSayaclar2);

            ListeHazirla(lvEnergy1);
            ListeHazirla(lvEnergy2);

            ListeHazirla(lvDemand1);
            ListeHazirla(lvDemand2);
            ListeHazirla(lvDemand3);

            ListeHazirla(lvAlarmDurumlari1);
            ListeHazirla(lvAlarmDurumlari2);
            ListeHazirla(lvAlarmDurumlari3);

            ListeHazirla(lvAkumulator1);
            ListeHazirla(lvAkumulator2);
            ListeHazirla(lvAkumulator3);
			
			ListeHazirla(lvLoglar);

            ListeHazirla(setWin.lvTemelAyarlar1);
            ListeHazirla(setWin.lvTemelAyarlar2);

            ListeHazirla(setWin.lvAlarmAyarlar1);
            ListeHazirla(setWin.lvAlarmAyarlar2);
            ListeHazirla(setWin.lvAlarmAyarlar3);
            ListeHazirla(setWin.lvAlarmAyarlar4);
            ListeHazirla(setWin.lvAlarmAyarlar5);
            ListeHazirla(setWin.lvAlarmAyarlar6);

            ListeHazirla(setWin.lvEnergyAyarlar1);
            ListeHazirla(setWin.lvEnergyAyarlar2);
            ListeHazirla(setWin.lvEnergyAyarlar3);

            ListeHazirla(setWin.lvDIOAyarlar1);
            ListeHazirla(setWin.lvDIOAyarlar2);
            ListeHazirla(setWin.lvDIOAyarlar3);

            ListeHazirla(setWin.lvAOAyarlar1);

            if (Thread.CurrentThread.CurrentUICulture.Name == "tr-TR")
            {
                DilDegistir("tr-TR");
            }
            else
            {
                DilDegistir("en-US");
            }
        }
    }
}
