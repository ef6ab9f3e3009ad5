/*
 * Opens the company file named in the arguments with the given user and password, prints its
 * payment methods and VAT rates, then asks for one customer's price and discount on an article for
 * a quantity, prints them and closes the database. Every call after the open depends on it
 * succeeding.
 */
using System;
using FenvaRio.Sage50c;
using FenvaRio.Sage50c.Classes;

namespace FenvaRio.Example
{
    /// <summary>
    /// Usage: Example.exe companyFile user password customer article quantity
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Application app = Application.Instance();
            // A false return stops here with exit code 1, so the lists and the price are only read
            // from an open file.
            if (!app.OpenFile(args[0], args[1], args[2], false))
            {
                Console.WriteLine(app.ErrorMessage);
                return 1;
            }

            Console.WriteLine("Payment methods:");
            foreach (ModeReglement m in app.GetListModeReglement())
                Console.WriteLine("  " + m.Code + " " + m.Libelle + " type " + m.Type + " journal " + m.Journal + " bank " + m.CodeBQ);

            Console.WriteLine("VAT rates:");
            foreach (TauxTva t in app.GetListTauxTVA())
                Console.WriteLine("  " + t.Code + " " + t.Libelle + " " + t.Taux + " %");

            // The quantity is parsed with the current culture, so its decimal separator must match
            // the machine's settings; a non-numeric value throws here.
            CustomerProductPrice p = app.getCustomerProductPrice(args[3], args[4], double.Parse(args[5]));
            Console.WriteLine("Price of " + args[4] + " for " + args[3] + ": " + p.PrixUnitaireHT + " excl. tax, " + p.PrixUnitaireTTC
                + " incl. tax, discount " + p.TauxRemise + " % = " + p.RemiseHT + " excl. tax, " + p.RemiseTTC + " incl. tax");

            app.CloseDatabase();
            return 0;
        }
    }
}
