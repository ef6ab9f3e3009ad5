/*
 * Holds the five string values that Application.GetListModeReglement reads for one table row:
 * Code, Libelle, Type, CodeBQ and Journal, each a plain read-write property.
 */
using System;

namespace FenvaRio.Sage50c.Classes
{
    public class ModeReglement
    {
        /// <summary>
        /// These backing fields are hidden from the debugger's variable views, so the properties
        /// show the values instead.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _Code;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _Libelle;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _Type;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _CodeBQ;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _Journal;

        public string Code
        {
            get
            {
                return this._Code;
            }
            set
            {
                this._Code = value;
            }
        }

        public string Libelle
        {
            get
            {
                return this._Libelle;
            }
            set
            {
                this._Libelle = value;
            }
        }

        public string Type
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

        public string CodeBQ
        {
            get
            {
                return this._CodeBQ;
            }
            set
            {
                this._CodeBQ = value;
            }
        }

        public string Journal
        {
            get
            {
                return this._Journal;
            }
            set
            {
                this._Journal = value;
            }
        }

        /// <summary>
        /// Starts every property at an empty string, so readers never get null from an instance
        /// built this way.
        /// </summary>
        public ModeReglement()
        {
            this.Code = "";
            this.Libelle = "";
            this.Type = "";
            this.CodeBQ = "";
            this.Journal = "";
        }

        /// <summary>
        /// Sets Code and Libelle straight from the arguments through the backing fields and the
        /// other three to empty strings. A null argument is stored as null, unlike with the
        /// parameterless constructor.
        /// </summary>
        public ModeReglement(string CodeReglement, string LibelleReglement)
        {
            this.Type = "";
            this.CodeBQ = "";
            this.Journal = "";
            this._Code = CodeReglement;
            this._Libelle = LibelleReglement;
        }
    }

}
