/*
 * Lets the user tick which stored counters and records to clear, or choose a return to factory
 * settings. After a confirmation, it sends the matching requests through the owner MainWindow's
 * rwd object, saves, then re-queries the active tab. Window_Loaded must run first, because it sets
 * mWin and rm, which every later handler uses. The checkbox handlers keep a tick count that
 * enables the Reset and Cancel buttons, and CancelReset unticks every box, which drives that count
 * back down. The factory-settings choice skips every other reset and, once saved, sets the slave
 * ID back to 1 and reopens the link.
 */
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using static ElroVio.OzelDurumlar;

namespace ElroVio
{
    /// <summary>
    /// resetWindow.xaml etkileşim mantığı
    /// </summary>
    public partial class resetWindow : Window
    {
        /// <summary>
        /// Loaded by name once per window, and used only as the source assembly for the language
        /// resources.
        /// </summary>
        Assembly asm = Assembly.Load("ElroVio");

        CultureInfo ci;
        ResourceManager rm;


        MainWindow mWin;

        /// <summary>
        /// Net number of Checked minus Unchecked events from the boxes wired to chk_Checked and
        /// chk_Unchecked. For example, ticking two boxes gives 2, and unticking one leaves 1, so
        /// the buttons stay enabled.
        /// </summary>
        int saveEnable;
        /// <summary>
        /// Set only by the factory-settings branch of ResetValues, then passed to ResetSave and
        /// used to decide whether to rewrite settings and reconnect. It is cleared again on both
        /// outcomes.
        /// </summary>
        bool returnFactorySettings;

        public resetWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // An owner that is not a MainWindow makes this cast throw, and a null owner fails at
            // the positioning lines below.
            mWin = (MainWindow)this.Owner;

            ci = Thread.CurrentThread.CurrentUICulture;
            // The resource name is built from the two-letter UI language, e.g. "tr" gives
            // "ElroVio.lang.tr"; GetString throws if no such resource exists.
            rm = new ResourceManager("ElroVio.lang." + ci.TwoLetterISOLanguageName, asm);
            lblResetValues.Content = rm.GetString("lblResetValues", ci);
            btnReset.Content = rm.GetString("btnReset", ci);
            btnCancel.Content = rm.GetString("btnCancel", ci);
            btnExit.Content = rm.GetString("btnExit", ci);

            CheckEnergyMeters.Content = rm.GetString("ResetEnergyMeters", ci);
            CheckDemandValues.Content = rm.GetString("ResetDemandValues", ci);
            CheckDigInputAccumulator.Content = rm.GetString("ResetDigInputAccumulator", ci);
            CheckRunHour.Content = rm.GetString("ResetRunHour", ci);
            CheckHourlyRecords.Content = rm.GetString("ResetHourlyRecords", ci);
            CheckDailyRecords.Content = rm.GetString("ResetDailyRecords", ci);
            CheckMonthlyRecords.Content = rm.GetString("ResetMontlyRecords", ci);
            CheckAlarmRecords.Content = rm.GetString("ResetAlarmRecords", ci);
            CheckFactorySettings.Content = rm.GetString("ReturntoFactorySettings", ci);


            // Offsets by a quarter of this window's size from the owner's centre. For example,
            // with an owner Top of 100, an owner Height of 600 and a window Height of 200, Top is
            // 100 + 300 - 50 = 350.
            this.Top = (Owner.Top + Owner.Height / 2) - this.Height / 4;
            this.Left = (Owner.Left + Owner.Width / 2) - this.Width / 4;
        }

        private void lblResetValues_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so other buttons are ignored here.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            // Unticking first resets the tick count and button states before the window closes.
            CancelReset(true);

            this.Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                CancelReset(true);
                this.Close();
            }
        }


        /// <summary>
        /// Returns false at the first request that fails. Requests already sent before that point
        /// stay applied, and nothing is rolled back.
        /// </summary>
        private bool ResetValues()
        {
            // A factory reset is exclusive: when it is ticked, none of the other boxes are
            // processed, even if they are ticked too.
            if (CheckFactorySettings.IsChecked == true)
            {
                if (!mWin.rwd.WriteRegisters(8000, 1))
                {
                    return false;
                }
                // Each item is cast to Hucre, so a list holding any other type throws here.
                foreach (Hucre item in mWin.lvAlarmDurumlari1.Items)
                {
                    item.Birim = "";
                    item.BirimDefault = "";
                }
                foreach (Hucre item in mWin.lvAlarmDurumlari2.Items)
                {
                    item.Birim = "";
                    item.BirimDefault = "";
                }
                foreach (Hucre item in mWin.lvAlarmDurumlari3.Items)
                {
                    item.Birim = "";
                    item.BirimDefault = "";
                }

                returnFactorySettings = true;
                return true;
            }

            // The boxes are handled in this fixed order, each sending its own address with value
            // 1.
            if (CheckEnergyMeters.IsChecked == true)
            {
                if (!mWin.rwd.ResetValues(1900, 1)) return false;
            }
            if (CheckDemandValues.IsChecked == true)
            {
                if (!mWin.rwd.ResetValues(1902, 1)) return false;
            }
            if (CheckDigInputAccumulator.IsChecked == true)
            {
                if (!mWin.rwd.ResetValues(1904, 1)) return false;
            }
            if (CheckRunHour.IsChecked == true)
            {
                // When Sabitler.YENI_VERSIYON_MU is false, this box sends nothing and still counts
                // as success.
                if (Sabitler.YENI_VERSIYON_MU)
                    if (!mWin.rwd.ResetValues(1908, 1)) return false;
            }
            if (CheckHourlyRecords.IsChecked == true)
            {
                if (!mWin.rwd.ResetValues(1910, 1)) return false;
            }
            if (CheckDailyRecords.IsChecked == true)
            {
                if (!mWin.rwd.ResetValues(1912, 1)) return false;
            }
            if (CheckMonthlyRecords.IsChecked == true)
            {
                if (!mWin.rwd.ResetValues(1914, 1)) return false;
            }
            if (CheckAlarmRecords.IsChecked == true)
            {
                // The alarm cells in the three lists are cleared only after the device request
                // succeeds.
                if (mWin.rwd.ResetValues(1916, 1))
                {
                    foreach (Hucre item in mWin.lvAlarmDurumlari1.Items)
                    {
                        item.Birim = "";
                        item.BirimDefault = "";
                    }
                    foreach (Hucre item in mWin.lvAlarmDurumlari2.Items)
                    {
                        item.Birim = "";
                        item.BirimDefault = "";
                    }
                    foreach (Hucre item in mWin.lvAlarmDurumlari3.Items)
                    {
                        item.Birim = "";
                        item.BirimDefault = "";
                    }
                }
                else return false;
            }

            return true;

        }

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks until the confirmation closes, and only Onaylandi decides whether
            // anything is sent.
            onayWindow onay = new onayWindow();
            onay.lblOnayMessage.Text = rm.GetString("msgResetOnay", ci);
            onay.Owner = this;
            onay.ShowDialog();

            if (onay.Onaylandi)
            {
                // The wait window is shown modeless, but the resets, sleeps and reconnect below
                // all run on the UI thread, so both windows stay unresponsive until they finish.
                waitWindow wWin = new waitWindow();
                wWin.Owner = this;
                wWin.progWait.Visibility = Visibility.Hidden;
                wWin.lblwaitMessage.Text = rm.GetString("msgWait", ci);
                wWin.BorderBrush = System.Windows.Media.Brushes.DarkRed;
                wWin.Show();

                // The 100 ms pause separates the last reset request from the save request.
                if (ResetValues())
                {
                    Thread.Sleep(100);
                    // The flag tells ResetSave whether this save follows a factory reset.
                    if (mWin.rwd.ResetSave(returnFactorySettings))
                    {
                        if (Data.tcpSettings.cnnTCP)
                        {
                            // Blocks for 10 seconds before any reconnect or query on the TCP path.
                            Thread.Sleep(10000);
                            if (returnFactorySettings)
                            {
                                // The stored TCP settings are overwritten and written to file
                                // before the connection is closed and reopened, so the reopened
                                // link uses slave ID 1.
                                Data.tcpSettings.slaveID_tcp = 1;
                                cnnWindow.DosyaYaz();
                                returnFactorySettings = false;
                                mWin.CloseCnnTCP();
                                mWin.OpenCnnTCP(false, false, null);
                                mWin.PortDurumuGoster();
                            }
                            // Up to 10 attempts, 1 ms apart, until a query of the active tab
                            // succeeds.
                            for (int yedek = 0; mWin.Sorgula(mWin.aktifTab, false) == false && yedek < 10; yedek++) { Thread.Sleep(1); }
                        }
                        else
                        {
                            // On the serial path, a factory reset also sets the baud rate to 38400
                            // before the port is reopened with the saved settings.
                            if (returnFactorySettings)
                            {
                                Data.portSettings.slaveID = 1;
                                Data.portSettings.baudRate = 38400;
                                cnnWindow.DosyaYaz();
                                returnFactorySettings = false;
                                mWin.CloseCnn();
                                mWin.OpenCnn(false, false, null);
                                mWin.PortDurumuGoster();
                            }
                            for (int yedek = 0; mWin.Sorgula(mWin.aktifTab, false) == false && yedek < 10; yedek++) { Thread.Sleep(1); }
                        }
                        // Unticking every box fires Unchecked on each ticked one, which brings
                        // saveEnable back to 0. The buttons are then disabled explicitly as well.
                        CancelReset(true);
                        wWin.Close();
                        btnReset.IsEnabled = false;
                        btnCancel.IsEnabled = false;
                        Metodlar.StatusBarAlert(rm.GetString("msgResetSuccess", ci), System.Windows.Media.Brushes.DarkGreen, System.Windows.Media.Brushes.LightGreen, mWin, null);
                    }
                    else
                    {
                        // On a failed save the boxes stay ticked, so the user can retry with the
                        // same selection.
                        returnFactorySettings = false;
                        Metodlar.StatusBarAlert(rm.GetString("msgResetError", ci), System.Windows.Media.Brushes.DarkRed, System.Windows.Media.Brushes.LightCoral, mWin, null);
                        wWin.Close();
                    }
                }
                else
                {
                    // Reached when any single reset request fails. The selection is kept as it is.
                    Metodlar.StatusBarAlert(rm.GetString("msgResetError", ci), System.Windows.Media.Brushes.DarkRed, System.Windows.Media.Brushes.LightCoral, mWin, null);
                    wWin.Close();
                }
            }
        }

        /// <summary>
        /// Any positive count enables both buttons, so ticking a further box just increments the
        /// counter.
        /// </summary>
        private void chk_Checked(object sender, RoutedEventArgs e)
        {
            saveEnable++;
            if (saveEnable > 0) btnReset.IsEnabled = true;
            if (saveEnable > 0) btnCancel.IsEnabled = true;
        }

        /// <summary>
        /// Both buttons are disabled only when the count reaches exactly zero.
        /// </summary>
        private void chk_Unchecked(object sender, RoutedEventArgs e)
        {
            saveEnable--;
            if (saveEnable == 0) btnReset.IsEnabled = false;
            if (saveEnable == 0) btnCancel.IsEnabled = false;
        }

        /// <summary>
        /// Sets all nine boxes to false. Only boxes that were ticked raise Unchecked, so saveEnable
        /// drops by exactly the number of ticked boxes.
        /// </summary>
        private void CancelReset(bool hepsiDahilMi)
        {
            CheckEnergyMeters.IsChecked = false;
            CheckDemandValues.IsChecked = false;
            CheckDigInputAccumulator.IsChecked = false;
            CheckRunHour.IsChecked = false;
            CheckHourlyRecords.IsChecked = false;
            CheckDailyRecords.IsChecked = false;
            CheckMonthlyRecords.IsChecked = false;
            CheckAlarmRecords.IsChecked = false;
            CheckFactorySettings.IsChecked = false;
        }

        /// <summary>
        /// Clears the selection but keeps the window open, unlike Exit and Escape.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CancelReset(true);
        }
    }
}
