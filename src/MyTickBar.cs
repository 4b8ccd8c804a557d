/*
 * Draws baud-rate text labels beneath the tick marks of a slider. OnRender first copies each tick
 * value into a string array, then for each tick computes a horizontal offset proportional to its
 * value across the control width, turns the tick code 0 to 6 into baud-rate text, and draws that
 * text at the offset.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Reflection;
using System.Threading;
using System.Windows.Media.Animation;


namespace ElroVio
{
    public class MyTickBar : TickBar
    {
        protected override void OnRender(DrawingContext dc)
        {
            Assembly myAssembly = Assembly.Load("ElroVio");
            CultureInfo currentCulture = Thread.CurrentThread.CurrentUICulture;

            ResourceManager rm = new ResourceManager("ElroVio.lang." + currentCulture.TwoLetterISOLanguageName, myAssembly);

            FontFamily fontFamily = new FontFamily("Arial");
            Typeface typeface = new Typeface(fontFamily, FontStyles.Normal, FontWeights.Bold, FontStretches.Condensed);
            Size size = new Size(this.ActualWidth, this.ActualHeight);
            double offset;
            FormattedText formattedText = null;
            string tickText = "";
            int i = 0;
            int j = 0;
            double deger = 0;
            string[] baudRate = new string[Ticks.Count];

            // Labels are drawn only when Maximum is 6; for any other maximum this override draws
            // nothing.
            if (Maximum == 6)   // 3'lü slider oldugu için, 6'ya eşit olması lazım
            {
                deger = 6;  // Ayrı bir şey yaratmamak için buraya 6 set ediyoruz.
                foreach (double item in Ticks)
                {
                    baudRate[j] = item.ToString();
                    j++;
                }

                i = 0;
                while (i < Ticks.Count)
                {
                    // Width plus 2 is split into six equal steps and the tick value picks the
                    // step; for example, width 298 and tick 3 gives (300 / 6) * 3 = 150. A
                    // fractional tick such as 2.5 becomes "2.5", which int.Parse rejects with an
                    // exception.
                    offset = ((size.Width + 2) / deger) * int.Parse(baudRate[i]);
                    // The raw tick value stays as the label when it falls outside codes 0 to 6.
                    tickText = baudRate[i];
                    // convert codes
                    switch (baudRate[i])
                    {
                        case "0":
                            tickText = "2400";
                            break;
                        case "1":
                            tickText = "4800";
                            break;
                        case "2":
                            tickText = "9600";
                            break;
                        case "3":
                            tickText = "19200";
                            break;
                        case "4":
                            tickText = "38400";
                            break;
                        case "5":
                            tickText = "57600";
                            break;
                        case "6":
                            tickText = "115200";
                            break;
                    }
                    // A fixed en-US culture keeps the digits' formatting independent of the UI
                    // language.
                    formattedText = new FormattedText(
                    tickText,
                    CultureInfo.GetCultureInfo("en-US"), /* Ayarlar Burayı Değiştirmedi */
                    FlowDirection.LeftToRight,
                    typeface,
                    11, /* Yazı Puntosu */
                    System.Windows.Media.Brushes.Black
                    );

                    // Shifting 10 to the left roughly centres the label under its tick; 32 places
                    // it below the bar.
                    dc.DrawText(formattedText, new Point(offset - 10, 32));
                    i += 1;
                }
            }
        }
    }
}
