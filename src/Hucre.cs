/*
 * Holds one row's data as plain fields behind public properties. Each setter stores the new value
 * and then calls Degisti with the property's own name, so bound controls refresh. Setters do not
 * compare old and new values, so assigning the same value still raises the event. Only whole-value
 * assignment notifies: changing an element of Bits or calling Add on ComboListe goes through the
 * getter and raises nothing. Defaults differ by field: the two text values start as empty strings,
 * editDeger as -1, Bits as 32 false flags and ComboListe as an empty list.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace ElroVio
{
    /// <summary>
    /// Listelerdeki bir satır (register map kaydı ve cihazdan okunan değeri). XAML bu özelliklere
    /// bağlandığı için her değişiklik PropertyChanged olayını tetikler.
    /// </summary>
    public class Hucre : INotifyPropertyChanged
    {
        /// <summary>
        /// Stays null until something subscribes; Degisti checks for that, so properties can be set
        /// before any binding exists.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private string _Adres;
        public string Adres
        {
            get { return _Adres; }
            set { _Adres = value; Degisti("Adres"); }
        }

        private string _Sira;
        public string Sira
        {
            get { return _Sira; }
            set { _Sira = value; Degisti("Sira"); }
        }

        private string _Grup;
        public string Grup
        {
            get { return _Grup; }
            set { _Grup = value; Degisti("Grup"); }
        }

        private string _Tip;
        public string Tip
        {
            get { return _Tip; }
            set { _Tip = value; Degisti("Tip"); }
        }

        private string _ReadWriteDurum;
        public string ReadWriteDurum
        {
            get { return _ReadWriteDurum; }
            set { _ReadWriteDurum = value; Degisti("ReadWriteDurum"); }
        }

        private string _BirimOzel;
        public string BirimOzel
        {
            get { return _BirimOzel; }
            set { _BirimOzel = value; Degisti("BirimOzel"); }
        }

        private string _AltLimit;
        public string AltLimit
        {
            get { return _AltLimit; }
            set { _AltLimit = value; Degisti("AltLimit"); }
        }

        private string _UstLimit;
        public string UstLimit
        {
            get { return _UstLimit; }
            set { _UstLimit = value; Degisti("UstLimit"); }
        }

        private string _UstLimitOzel;
        public string UstLimitOzel
        {
            get { return _UstLimitOzel; }
            set { _UstLimitOzel = value; Degisti("UstLimitOzel"); }
        }

        private string _Register;
        public string Register
        {
            get { return _Register; }
            set { _Register = value; Degisti("Register"); }
        }

        private string _Birim;
        public string Birim
        {
            get { return _Birim; }
            set { _Birim = value; Degisti("Birim"); }
        }

        private string _BirimDefault;
        public string BirimDefault
        {
            get { return _BirimDefault; }
            set { _BirimDefault = value; Degisti("BirimDefault"); }
        }

        private string _Deger;
        public string Deger
        {
            get { return _Deger; }
            set { _Deger = value; Degisti("Deger"); }
        }

        private string _Model;
        public string Model
        {
            get { return _Model; }
            set { _Model = value; Degisti("Model"); }
        }

        /// <summary>
        /// Starts as an empty string, unlike the other string properties, which stay null until
        /// assigned, so reads before the first assignment never see null.
        /// </summary>
        private string _stringDeger = "";
        public string stringDeger
        {
            get { return _stringDeger; }
            set { _stringDeger = value; Degisti("stringDeger"); }
        }

        private string _stringEditDeger = "";
        public string stringEditDeger
        {
            get { return _stringEditDeger; }
            set { _stringEditDeger = value; Degisti("stringEditDeger"); }
        }

        private double _doubleDeger;
        public double doubleDeger
        {
            get { return _doubleDeger; }
            set { _doubleDeger = value; Degisti("doubleDeger"); }
        }

        private double _ComboDeger;
        public double ComboDeger
        {
            get { return _ComboDeger; }
            set { _ComboDeger = value; Degisti("ComboDeger"); }
        }

        /// <summary>
        /// Starts at -1, whereas doubleDeger and ComboDeger start at the default 0.
        /// </summary>
        private double _editDeger = -1;
        public double editDeger
        {
            get { return _editDeger; }
            set { _editDeger = value; Degisti("editDeger"); }
        }

        private bool _ReadWrite;
        public bool ReadWrite
        {
            get { return _ReadWrite; }
            set { _ReadWrite = value; Degisti("ReadWrite"); }
        }

        private bool _rwEditDurum;
        public bool rwEditDurum
        {
            get { return _rwEditDurum; }
            set { _rwEditDurum = value; Degisti("rwEditDurum"); }
        }

        private bool _Bayrak;
        public bool Bayrak
        {
            get { return _Bayrak; }
            set { _Bayrak = value; Degisti("Bayrak"); }
        }

        private int _BitIndeks;
        public int BitIndeks
        {
            get { return _BitIndeks; }
            set { _BitIndeks = value; Degisti("BitIndeks"); }
        }

        /// <summary>
        /// Has 32 elements at creation, but the setter accepts an array of any length. Writing
        /// Bits[i] in place changes the array without raising PropertyChanged, so assign a new
        /// array when the view must refresh.
        /// </summary>
        private bool[] _Bits = new bool[32];
        public bool[] Bits
        {
            get { return _Bits; }
            set { _Bits = value; Degisti("Bits"); }
        }

        /// <summary>
        /// Same rule as Bits: Add or Remove on this list is silent to bindings, and only assigning
        /// a list notifies.
        /// </summary>
        private List<string> _ComboListe = new List<string>();
        public List<string> ComboListe
        {
            get { return _ComboListe; }
            set { _ComboListe = value; Degisti("ComboListe"); }
        }

        /// <summary>
        /// The name passed must match the property name exactly, since bindings look up the changed
        /// property by this string; renaming a property without updating its literal leaves its
        /// bindings stale.
        /// </summary>
        private void Degisti(string ozellik)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(ozellik));
        }
    }
}
