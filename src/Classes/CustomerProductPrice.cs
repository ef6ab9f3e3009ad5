/*
 * Carries the five figures that getCustomerProductPrice gives for one customer, article and
 * quantity: the unit price excluding and including tax, the discount rate, and the discount
 * amounts excluding and including tax. The unit prices are per unit, while the discount amounts
 * cover the whole quantity asked.
 */
using System;

namespace FenvaRio.Sage50c.Classes
{
    /// <summary>
    /// A customer's price for an article as read by getCustomerProductPrice. Every field stays 0
    /// when the price could not be found.
    /// </summary>
    public class CustomerProductPrice
    {
        /// <summary>
        /// DebuggerBrowsable Never hides each backing field, so a debugger shows only the
        /// properties.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _PrixUnitaireHT;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _PrixUnitaireTTC;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _TauxRemise;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _RemiseHT;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private double _RemiseTTC;

        public double PrixUnitaireHT
        {
            get
            {
                return this._PrixUnitaireHT;
            }
            set
            {
                this._PrixUnitaireHT = value;
            }
        }

        /// <summary>
        /// In the test, ART1 gives 48 here against 40 excluding tax.
        /// </summary>
        public double PrixUnitaireTTC
        {
            get
            {
                return this._PrixUnitaireTTC;
            }
            set
            {
                this._PrixUnitaireTTC = value;
            }
        }

        /// <summary>
        /// A percentage, not a fraction: 5 means 5 %, as for customer C001 in the test, and C002
        /// gets 12.5.
        /// </summary>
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

        /// <summary>
        /// Scaled by the quantity: for C001, ART1 and quantity 2 the test expects 40 × 2 × 5 / 100
        /// = 4.
        /// </summary>
        public double RemiseHT
        {
            get
            {
                return this._RemiseHT;
            }
            set
            {
                this._RemiseHT = value;
            }
        }

        /// <summary>
        /// Same discount computed from the price including tax: 48 × 2 × 5 / 100 = 4.8.
        /// </summary>
        public double RemiseTTC
        {
            get
            {
                return this._RemiseTTC;
            }
            set
            {
                this._RemiseTTC = value;
            }
        }
    }

}
