/*
 * Checks the library's Application the way a caller uses it: opening and testing company files,
 * creating engines, reading lists, saving an account and pricing an article. xUnit builds a new
 * class instance for each test, so each test gets its own temporary folder holding a copy of
 * company.txt. A test's saved rows therefore never reach another test. Parallel runs are switched
 * off because all tests work through the one application object. Tests that need a running WGC
 * process copy /bin/sleep under that name, which ties them to a system that has it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using FenvaRio.Sage50c;
using FenvaRio.Sage50c.Classes;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FenvaRio.Tests
{
    /// <summary>
    /// Each test works on a temporary copy of stubs/company.txt through the process-wide
    /// Application, as a caller does.
    /// </summary>
    public class ApplicationTests : IDisposable
    {
        private readonly Application app = Application.Instance();
        /// <summary>
        /// A GUID-named folder keeps each test's copy apart from the others.
        /// </summary>
        private readonly string dossier = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly string fichier;

        public ApplicationTests()
        {
            Directory.CreateDirectory(dossier);
            fichier = Path.Combine(dossier, "company.txt");
            // company.txt must sit in the test output directory; each test opens and may write
            // only its own copy.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "company.txt"), fichier);
        }

        public void Dispose()
        {
            // Closing before the folder is deleted means the next test starts with no file open on
            // the shared application object.
            app.CloseDatabase();
            Directory.Delete(dossier, true);
        }

        private bool Ouvrir()
        {
            // Succeeds only if Admin with password secret is a user of the copied file.
            return app.OpenFile(fichier, "Admin", "secret", false);
        }

        private Process LancerWGC()
        {
            string wgc = Path.Combine(dossier, "WGC");
            // The copy gives a process named WGC that just waits 60 seconds unless something ends
            // it.
            File.Copy("/bin/sleep", wgc);
            return Process.Start(wgc, "60");
        }

        [Fact]
        public void OpenFile_OpensWithTheRightUserOnly()
        {
            // A wrong password is expected to give false, leave nothing open and explain itself in
            // ErrorMessage, instead of throwing.
            Assert.False(app.OpenFile(fichier, "Admin", "wrong", false));
            Assert.False(app.IsOpen);
            Assert.Contains("wrong password", app.ErrorMessage);

            Assert.False(app.OpenFile("", "Admin", "secret", false));

            Assert.True(Ouvrir());
            Assert.True(app.IsOpen);
            // A plain path with no <smart> marker is not a CDM database.
            Assert.False(app.IsCDMDatabase);
        }

        [Fact]
        public void OpenFile_SmartDatabaseFirstClosesTheRunningApplication()
        {
            Process wgc = LancerWGC();

            // The marker is matched whatever its case ("<SMART>" here, "<smart>" in TestDatabase).
            // Opening this way is expected to end WGC within five seconds.
            Assert.True(app.OpenFile("<SMART>" + fichier, "Admin", "secret", true));

            Assert.True(app.IsCDMDatabase);
            Assert.True(wgc.WaitForExit(5000));
        }

        [Fact]
        public void CloseWGCApplication_EndsTheProcessNamedWGC()
        {
            Process wgc = LancerWGC();

            app.CloseWGCApplication();

            Assert.True(wgc.WaitForExit(5000));
        }

        [Fact]
        public void TestDatabase_ChecksTheCredentialsAndReopensTheOpenFile()
        {
            Ouvrir();

            // A failed check must not close the file that Ouvrir opened.
            Assert.False(app.TestDatabase(fichier, "Admin", "wrong"));
            Assert.Contains("wrong password", app.ErrorMessage);
            Assert.True(app.IsOpen);

            Assert.True(app.TestDatabase("<smart>" + fichier, "Admin", "secret"));
            Assert.True(app.IsOpen);
            // After a successful check with the marker, IsCDMDatabase stays false, unlike OpenFile
            // with the same path.
            Assert.False(app.IsCDMDatabase);
        }

        [Fact]
        public void CloseDatabase_ClosesAndWritesWhatWasSaved()
        {
            Ouvrir();
            app.CreateCustomerAccountingNumber("411NEW", "New customer");

            app.CloseDatabase();

            Assert.False(app.IsOpen);
            // The row holds the table number, account number, caption and the account type as a
            // number, 0 for a customer account.
            Assert.Contains("105001;411NEW;New customer;0", File.ReadAllLines(fichier));
        }

        [Fact]
        public void CreateEngines_AreOfTheirTypeWhileAFileIsOpen()
        {
            // With no file open, the factory methods give null instead of throwing.
            Assert.Null(app.CreateCtaEngCompte());

            Ouvrir();

            Assert.IsType<WGestCom.CtaEngCompte>(app.CreateCtaEngCompte());
            Assert.IsType<WGestCom.WgcEngClient>(app.CreateWgcEngClient());
            Assert.IsType<WGestCom.WgcEngArticle>(app.CreateWgcEngArticle());
            Assert.IsType<WGestCom.WgcEngPieceCli>(app.CreateWgcEngPieceCli());
            Assert.IsType<WGestCom.WgcEngLineCli>(app.CreateWgcEngLineCli());
            Assert.IsType<WGestCom.WgcEngRegCli>(app.CreateWgcEngRegCli());
        }

        [Fact]
        public void GetLists_ReadTheRowsColumnByColumn()
        {
            // With no file open, the lists are empty, not null.
            Assert.Empty(app.GetListModeReglement());
            Assert.Empty(app.GetListTauxTVA());

            Ouvrir();

            // Index 1 is the second payment method in file order, so this fixes both row order and
            // column mapping.
            ModeReglement m = app.GetListModeReglement()[1];
            Assert.Equal(3, app.GetListModeReglement().Count);
            Assert.Equal(new[] { "ESP", "Especes", "2", "CA", "530000" }, new[] { m.Code, m.Libelle, m.Type, m.Journal, m.CodeBQ });

            TauxTva t = app.GetListTauxTVA()[2];
            Assert.Equal(3, app.GetListTauxTVA().Count);
            Assert.Equal(new[] { "R", "Taux reduit" }, new[] { t.Code, t.Libelle });
            Assert.Equal(5.5, t.Taux);
        }

        [Fact]
        public void CreateCustomerAccountingNumber_CreatesOnlyANewNonEmptyNumber()
        {
            Ouvrir();

            Assert.True(app.CreateCustomerAccountingNumber("411NEW", "New customer"));
            Assert.True(app.CreateCtaEngCompte().Exist("411NEW"));
            // Creating an existing number still returns true, yet the file ends with one 105001
            // row, so the second call saves nothing.
            Assert.True(app.CreateCustomerAccountingNumber("411NEW", "Other caption"));

            Assert.False(app.CreateCustomerAccountingNumber("", "No number"));
            // The message is expected to hold the second and third parts of the save error (field
            // and text) joined by a newline, without the engine name.
            Assert.Equal("Numero" + Environment.NewLine + "The account number must not be empty", app.ErrorMessage);

            app.CloseDatabase();
            Assert.Single(File.ReadAllLines(fichier), l => l.StartsWith("105001;"));
        }

        [Fact]
        public void GetCustomerProductPrice_PricesForTheCustomerAsked()
        {
            Ouvrir();

            CustomerProductPrice p = app.getCustomerProductPrice("C001", "ART1", 2);
            // Rounding to 6 places first lets floating-point results such as 48 × 2 × 5 / 100
            // compare equal to 4.8.
            Assert.Equal(new[] { 40, 48, 5, 4, 4.8 }, new[] { p.PrixUnitaireHT, p.PrixUnitaireTTC, p.TauxRemise, p.RemiseHT, p.RemiseTTC }.Select(v => Math.Round(v, 6)));

            Assert.Equal(12.5, app.getCustomerProductPrice("C002", "ART1", 2).TauxRemise);

            p = app.getCustomerProductPrice("C001", "NONE", 2);
            // An unknown article gives all five fields at 0 rather than an exception.
            Assert.Equal(new double[5], new[] { p.PrixUnitaireHT, p.PrixUnitaireTTC, p.TauxRemise, p.RemiseHT, p.RemiseTTC });
        }

        [Fact]
        public void DatabaseToString_ShowsTheServerOnlyWhenThereIsOne()
        {
            Database d = new Database { SocName = "Soc", BaseName = "Base", Serveur = "" };
            // Without a server the text is the company name with the base in brackets; a non-empty
            // server goes in front, followed by "->".
            Assert.Equal("Soc [Base]", d.ToString());

            d.Serveur = "Srv";
            Assert.Equal("Srv->Soc [Base]", d.ToString());
        }
    }
}
