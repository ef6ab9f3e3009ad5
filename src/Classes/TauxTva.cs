/*
 * Carries one VAT rate as GetListTauxTVA returns it: a short code, a readable caption and the
 * rate. The example program prints all three, with a percent sign after the rate.
 */
using System;

namespace FenvaRio.Sage50c.Classes
{
    /// <summary>
    /// A VAT rate as read by GetListTauxTVA.
    /// </summary>
    public class TauxTva
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _Code;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _Libelle;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _Taux;

        /// <summary>
        /// A short key, such as "R" for the reduced rate in the test, kept apart from the caption.
        /// </summary>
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

        /// <summary>
        /// A percentage, not a fraction: the reduced rate reads 5.5, meaning 5.5 %.
        /// </summary>
        public double Taux
        {
            get
            {
                return this._Taux;
            }
            set
            {
                this._Taux = value;
            }
        }
    }

}
