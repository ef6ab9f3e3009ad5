// Stand-in for the automation server's type library WGestCom: the engines that the library
// creates, working on the rows of the stand-in's company file (see Serveur.cs).
using System.Collections.Generic;
using sggComLib;

namespace WGestCom
{
    public enum eCtaCptType
    {
        kCtaCptTypeClient
    }

    public enum eWgcType
    {
        kWgcTypeCde
    }

    /// <summary>
    /// An account, saved as a row of table 105001 (number;caption;type).
    /// </summary>
    public class CtaEngCompte : Engine
    {
        private readonly Document _Document;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private eCtaCptType _Type;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _Numero;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _Intitule;

        internal CtaEngCompte(Document Document)
        {
            _Document = Document;
            Create();
        }

        public eCtaCptType Type
        {
            get
            {
                return this._Type;
            }
            set
            {
                this._Type = value;
            }
        }

        public string Numero
        {
            get
            {
                return this._Numero;
            }
            set
            {
                this._Numero = value;
            }
        }

        public string Intitule
        {
            get
            {
                return this._Intitule;
            }
            set
            {
                this._Intitule = value;
            }
        }

        public bool Exist(string Numero)
        {
            return _Document.Lignes(105001).Exists(l => l[0] == Numero);
        }

        public void Create()
        {
            Numero = "";
            Intitule = "";
        }

        public bool Save(Verif V)
        {
            if (Numero == "")
            {
                V.Erreur("CtaEngCompte", "Numero", "The account number must not be empty");
                return false;
            }
            _Document.Ajouter(105001, Numero, Intitule, ((int)Type).ToString());
            return true;
        }
    }

    /// <summary>
    /// A customer document. Its lines are priced from the article (table 97005:
    /// code;label;unit price excl. tax;VAT rate in %) and the customer (table 97003:
    /// key;name;discount rate in %).
    /// </summary>
    public class WgcEngPieceCli : Engine
    {
        private readonly Document _Document;
        private readonly List<WgcEngLineCli> _Lignes = new List<WgcEngLineCli>();
        private double _TauxClient;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _Client;

        internal WgcEngPieceCli(Document Document)
        {
            _Document = Document;
        }

        public void Create(eWgcType Type)
        {
            _Lignes.Clear();
            _Client = "";
            _TauxClient = 0;
        }

        /// <summary>
        /// Setting the customer prices again, for that customer, the lines already added.
        /// </summary>
        public string Client
        {
            get
            {
                return this._Client;
            }
            set
            {
                _TauxClient = Document.Nombre(_Document.Chercher(97003, value)[2]);
                this._Client = value;
                foreach (WgcEngLineCli l in _Lignes)
                    Tarifer(l);
            }
        }

        private void Tarifer(WgcEngLineCli Ligne)
        {
            string[] article = _Document.Chercher(97005, Ligne.Article);
            Ligne.PUHT = Document.Nombre(article[2]);
            Ligne.PUTTC = Ligne.PUHT * (1 + Document.Nombre(article[3]) / 100);
            Ligne.TauxRemise = _TauxClient;
        }

        public void AddLine(Engine Line)
        {
            WgcEngLineCli ligne = new WgcEngLineCli();
            ((WgcEngLineCli)Line).CopierVers(ligne);
            Tarifer(ligne);
            _Lignes.Add(ligne);
        }

        public void LoadLine(int n, Engine Line)
        {
            _Lignes[n - 1].CopierVers((WgcEngLineCli)Line);
        }
    }

    /// <summary>
    /// A line of a customer document. Field 20 is the discount amount excl. tax, field 21 the one
    /// incl. tax: unit price x Quantite x TauxRemise / 100.
    /// </summary>
    public class WgcEngLineCli : Engine
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _Article;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _Quantite;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _PUHT;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _PUTTC;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _TauxRemise;

        public string Article
        {
            get
            {
                return this._Article;
            }
            set
            {
                this._Article = value;
            }
        }

        public double Quantite
        {
            get
            {
                return this._Quantite;
            }
            set
            {
                this._Quantite = value;
            }
        }

        public double PUHT
        {
            get
            {
                return this._PUHT;
            }
            set
            {
                this._PUHT = value;
            }
        }

        public double PUTTC
        {
            get
            {
                return this._PUTTC;
            }
            set
            {
                this._PUTTC = value;
            }
        }

        public double TauxRemise
        {
            get
            {
                return this._TauxRemise;
            }
            set
            {
                this._TauxRemise = value;
            }
        }

        internal void CopierVers(WgcEngLineCli Cible)
        {
            Cible.Article = Article;
            Cible.Quantite = Quantite;
            Cible.PUHT = PUHT;
            Cible.PUTTC = PUTTC;
            Cible.TauxRemise = TauxRemise;
        }

        public void GetFieldIdValStr(int Id, out string Value, int a, int b)
        {
            Value = "";
            if (Id == 20)
                Value = (PUHT * Quantite * TauxRemise / 100).ToString();
            else if (Id == 21)
                Value = (PUTTC * Quantite * TauxRemise / 100).ToString();
        }
    }

    public class WgcEngClient : Engine
    {
    }

    public class WgcEngArticle : Engine
    {
    }

    public class WgcEngRegCli : Engine
    {
    }
}
