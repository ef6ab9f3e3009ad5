// Stand-in for the automation server's type library sggComLib: a plain replacement that lets the
// library run without the host program, and computes every answer from a text company file (one
// row a line: the table number, then the row's columns, separated by ';').
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace sggComLib
{
    [ProgId("CielGestionCommerciale.Application")]
    public class Application
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool _UIEnabled;

        public bool UIEnabled
        {
            get
            {
                return this._UIEnabled;
            }
            set
            {
                this._UIEnabled = value;
            }
        }

        /// <summary>
        /// A database string holding "&lt;smart&gt;" names the file that follows the marker. Rows
        /// of table 0 are the users (name;password).
        /// </summary>
        public Document OpenFile(string Database, string User, string Password, int Mode)
        {
            int marque = Database.ToLower().IndexOf("<smart>");
            string chemin = marque < 0 ? Database : Database.Substring(marque + "<smart>".Length);
            Document doc = new Document(chemin);
            if (!doc.Lignes(0).Any(r => r.Length > 1 && r[0] == User && r[1] == Password))
                throw new UnauthorizedAccessException("Unknown user or wrong password for " + chemin);
            return doc;
        }

        public Verif CreateVerif()
        {
            return new Verif();
        }
    }

    /// <summary>
    /// An open company file. Rows saved since the open are read like the others and are written
    /// into the file by EndTransaction.
    /// </summary>
    public class Document
    {
        private readonly string _Chemin;
        private readonly Dictionary<int, List<string[]>> _Tables = new Dictionary<int, List<string[]>>();
        private readonly List<string> _Nouvelles = new List<string>();

        internal Document(string Chemin)
        {
            _Chemin = Chemin;
            foreach (string ligne in File.ReadAllLines(Chemin))
            {
                string[] colonnes = ligne.Split(';');
                Lignes(int.Parse(colonnes[0])).Add(colonnes.Skip(1).ToArray());
            }
        }

        internal List<string[]> Lignes(int Numero)
        {
            if (!_Tables.ContainsKey(Numero))
                _Tables[Numero] = new List<string[]>();
            return _Tables[Numero];
        }

        /// <summary>
        /// The row of the table whose first column is Cle; an unknown key throws.
        /// </summary>
        internal string[] Chercher(int Numero, string Cle)
        {
            string[] r = Lignes(Numero).FirstOrDefault(l => l[0] == Cle);
            if (r == null)
                throw new KeyNotFoundException("'" + Cle + "' is no row of table " + Numero);
            return r;
        }

        internal static double Nombre(string Valeur)
        {
            return double.Parse(Valeur, CultureInfo.InvariantCulture);
        }

        internal void Ajouter(int Numero, params string[] Colonnes)
        {
            Lignes(Numero).Add(Colonnes);
            _Nouvelles.Add(Numero + ";" + string.Join(";", Colonnes));
        }

        public Table OpenTable(int Numero)
        {
            return new Table(Lignes(Numero));
        }

        public object CreateEngine(int Numero)
        {
            switch (Numero)
            {
                case 105001: return new WGestCom.CtaEngCompte(this);
                case 97004: return new WGestCom.WgcEngClient();
                case 97005: return new WGestCom.WgcEngArticle();
                case 97001: return new WGestCom.WgcEngPieceCli(this);
                case 97002: return new WGestCom.WgcEngLineCli();
                case 97003: return new WGestCom.WgcEngRegCli();
                default: throw new ArgumentException("No engine " + Numero);
            }
        }

        public void EndTransaction()
        {
            if (_Nouvelles.Count > 0)
                File.AppendAllLines(_Chemin, _Nouvelles);
            _Nouvelles.Clear();
        }
    }

    /// <summary>
    /// A walk over a table's rows: each step makes the next row current and yields its position
    /// (from 1), in the order of column CurIndex when it is set.
    /// </summary>
    public class Table : IEnumerable
    {
        private readonly List<string[]> _Lignes;
        private string[] _Courante = new string[0];
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int _CurIndex;

        internal Table(List<string[]> Lignes)
        {
            _Lignes = Lignes;
        }

        public int CurIndex
        {
            get
            {
                return this._CurIndex;
            }
            set
            {
                this._CurIndex = value;
            }
        }

        public IEnumerator GetEnumerator()
        {
            IEnumerable<string[]> ordre = _Lignes;
            if (CurIndex > 0)
                ordre = _Lignes.OrderBy(l => Colonne(l, CurIndex), StringComparer.Ordinal);
            int position = 0;
            foreach (string[] ligne in ordre.ToList())
            {
                _Courante = ligne;
                yield return ++position;
            }
        }

        private static string Colonne(string[] Ligne, int Numero)
        {
            return Numero <= Ligne.Length ? Ligne[Numero - 1] : "";
        }

        public string GetVal(int Numero)
        {
            return Colonne(_Courante, Numero);
        }
    }

    public class Engine
    {
    }

    /// <summary>
    /// The last error of a save: Desc(n) is part n of its description, "" when there is none.
    /// </summary>
    public class Verif
    {
        private string[] _Desc = new string[0];
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int _Errors;

        public int Errors
        {
            get
            {
                return this._Errors;
            }
        }

        internal void Erreur(params string[] Desc)
        {
            _Errors++;
            _Desc = Desc;
        }

        public string Desc(int n)
        {
            return n >= 1 && n <= _Desc.Length ? _Desc[n - 1] : "";
        }
    }
}
