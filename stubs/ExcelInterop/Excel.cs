// Stands in for Microsoft Excel's interop assembly (Microsoft.Office.Interop.Excel). Excel is a host
// program and no package registry serves its interop assembly, so this plain library has exactly
// the members the program uses and keeps the cell values it is given; nothing is shown. On a PC with
// Excel, the Office interop assembly takes its place.
using System;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlSheetType
    {
        xlWorksheet = -4167
    }

    public enum XlHAlign
    {
        xlHAlignCenter = -4108,
        xlHAlignRight = -4152
    }

    public class Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();
        public bool Visible { get; set; }
        /// <summary>
        /// Pencere tutamacı; burada pencere olmadığından 0.
        /// </summary>
        public int Hwnd { get; }
    }

    public class Workbooks
    {
        public Workbook Add(object Template)
        {
            return new Workbook();
        }
    }

    public class Workbook
    {
        public object ActiveSheet { get; } = new Worksheet();
    }

    public class Worksheet
    {
        /// <summary>
        /// Yazılan hücre değerleri, (satır, sütun) anahtarıyla; ikisi de 1'den başlar.
        /// </summary>
        public Dictionary<(int, int), object> Hucreler { get; } = new Dictionary<(int, int), object>();

        public Range Cells
        {
            get { return new Range(this); }
        }

        public Range Columns
        {
            get { return new Range(this); }
        }

        public Range get_Range(object Cell1, object Cell2)
        {
            return new Range(this);
        }
    }

    public class Range
    {
        private readonly Worksheet sayfa;

        internal Range(Worksheet sayfa)
        {
            this.sayfa = sayfa;
        }

        public object this[object RowIndex, object ColumnIndex]
        {
            get
            {
                object deger;
                sayfa.Hucreler.TryGetValue((Convert.ToInt32(RowIndex), Convert.ToInt32(ColumnIndex)), out deger);
                return deger;
            }
            set
            {
                sayfa.Hucreler[(Convert.ToInt32(RowIndex), Convert.ToInt32(ColumnIndex))] = value;
            }
        }

        public Range EntireRow
        {
            get { return this; }
        }

        public Range EntireColumn
        {
            get { return this; }
        }

        public Font Font { get; } = new Font();
        public object NumberFormat { get; set; }
        public object HorizontalAlignment { get; set; }

        public object AutoFit()
        {
            return true;
        }
    }

    public class Font
    {
        public object Bold { get; set; }
    }
}
