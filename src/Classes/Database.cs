/*
 * Holds SocName, BaseName, Path, Serveur and two boolean flags as plain read-write properties with
 * no validation, and builds a display string from them in ToString.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace FenvaRio.Sage50c.Classes
{
    public class Database
    {
        /// <summary>
        /// These backing fields are hidden from the debugger's variable views, so the properties
        /// show the values instead.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _SocName;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _BaseName;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _Path;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _Serveur;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool _BelgianVersion;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool _Sage50cVersion;

        public string SocName
        {
            get
            {
                return this._SocName;
            }
            set
            {
                this._SocName = value;
            }
        }

        public string BaseName
        {
            get
            {
                return this._BaseName;
            }
            set
            {
                this._BaseName = value;
            }
        }

        public string Path
        {
            get
            {
                return this._Path;
            }
            set
            {
                this._Path = value;
            }
        }

        public string Serveur
        {
            get
            {
                return this._Serveur;
            }
            set
            {
                this._Serveur = value;
            }
        }

        /// <summary>
        /// The flags are stored as given; nothing in this class reads or checks them.
        /// </summary>
        public bool BelgianVersion
        {
            get
            {
                return this._BelgianVersion;
            }
            set
            {
                this._BelgianVersion = value;
            }
        }

        public bool Sage50cVersion
        {
            get
            {
                return this._Sage50cVersion;
            }
            set
            {
                this._Sage50cVersion = value;
            }
        }

        /// <summary>
        /// Adds the server and an arrow only when Serveur is non-empty; Operators.CompareString
        /// treats null as empty, so a null Serveur takes the shorter form. Example: Serveur "SRV1",
        /// SocName "Demo", BaseName "B01" gives "SRV1-&gt;Demo [B01]"; with Serveur empty it gives
        /// "Demo [B01]".
        /// </summary>
        public override string ToString()
        {
            if (Operators.CompareString(this.Serveur, "", false) != 0)
                return this.Serveur + "->" + this.SocName + " [" + this.BaseName + "]";
            else
                return this.SocName + " [" + this.BaseName + "]";
        }
    }

}
