/*
 * Wraps one COM application object and one open database document behind a lazily created,
 * lock-guarded singleton. CielApp creates the COM application on first use. OpenFile closes
 * whatever was open, opens the requested database through it and remembers the database, user name
 * and password, which CielSoc reuses to reopen when only the document is missing. The engine
 * factories and list readers work through the open document, and CloseDatabase ends its
 * transaction, drops it and releases the COM application so the next access creates a fresh one.
 * Most failures are caught and reported through boolean returns and ErrorMessage rather than
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using WGestCom;
using sggComLib;


namespace FenvaRio.Sage50c
{
    public class Application
    {
        /// <summary>
        /// Created lazily by CielApp; CloseDatabase releases it and sets it to null, so every
        /// reopen goes through a newly created object.
        /// </summary>
        private sggComLib.Application _CielApplication;
        /// <summary>
        /// Non-null only after a successful OpenFile; CielSoc, the list readers and the factories
        /// test it.
        /// </summary>
        private sggComLib.Document _CielDocument;
        private bool _IsOpen;
        /// <summary>
        /// Written only on failure paths and not reset by a later success, so it holds the text of
        /// the most recent failure.
        /// </summary>
        private string _ErrorMessage;
        /// <summary>
        /// Last database, user name and password that opened successfully. CloseDatabase keeps
        /// them, which lets CielSoc and TestDatabase reopen the same file; an open that throws
        /// clears them.
        /// </summary>
        private string _Database;
        private string _Username;
        private string _Password;

        /// <summary>
        /// Private so the only instance comes from Instance(); every string starts empty.
        /// </summary>
        private Application()
        {
            _IsOpen = false;
            _ErrorMessage = "";
            _Database = "";
            _Username = "";
            _Password = "";

        }


        private static Application _Instance = null;
        private static readonly object mylock = new object();

        /// <summary>
        /// The instance is created on the first call inside the lock, so concurrent first calls
        /// still share one object.
        /// </summary>
        public static Application Instance()
        {
            lock (mylock)
            {
                    // THe locking construct must be at the start of your function so that only
                    // one thread can do the initialisations for you. Inaddition to this you may
                    // want to consider using a the locking construct inside the constructor 
                    // of the class that performs your initialisation
                    if (_Instance == null)
                        _Instance = new Application();
                    return _Instance;
            }

        }





        /// <summary>
        /// Calls Marshal.ReleaseComObject until the wrapper's reference count reaches zero, pausing
        /// 50 ms between calls. It then nulls the caller's variable through the ref parameter and
        /// forces a collection between further pauses. Any exception is printed to debug output and
        /// swallowed, so the caller's cleanup continues.
        /// </summary>
        private void ReleaseComObject(ref object Reference)
        {
            try
            {

                // ReleaseComObject returns the remaining count; a wrapper handed out three times
                // returns 2, 1, then 0, giving two pauses.
                while (System.Runtime.InteropServices.Marshal.ReleaseComObject(Reference) > 0)
                {
                   Sleep(50);
                }
            }
            catch (Exception exc)
            {
                ProjectData.SetProjectError(exc);
                System.Diagnostics.Debug.Print(exc.Message);
                ProjectData.ClearProjectError();
            }
            finally
            {
                // In finally, so the caller's reference is cleared even when the release threw.
                Reference = null;
            }
            Sleep(50);
            System.GC.Collect();
            Sleep(50);
        }




        /// <summary>
        /// Busy-waits in 1 ms steps against Environment.TickCount rather than one long sleep.
        /// TickCount is a signed int that wraps roughly every 24.9 days, so the loop counts the
        /// ticks elapsed since the start, which stays right across the wrap.
        /// </summary>
        private void Sleep(long MilliSecondes)
        {
            int myStartTime;          // tick at the start
            myStartTime = Environment.TickCount;
            // Example: start = int.MaxValue - 2; five ticks later TickCount has wrapped to
            // int.MinValue + 2, and the unchecked difference is still 5.
            while (unchecked(Environment.TickCount - myStartTime) < MilliSecondes)
                System.Threading.Thread.Sleep(1);
        }
        


        public Document CielSoc
        {
            get
            {
                // Reopens only when the COM application exists but the document does not, reusing
                // the stored credentials. After CloseDatabase the application is null too, so this
                // returns null instead of reopening.
                if (_CielDocument == null & _CielApplication != null )
                   OpenFile(_Database, _Username, _Password, false);
               
                return _CielDocument;
            }
        }


        public sggComLib.Application CielApp
        {
            get
            {
                // If creation throws, the field stays null and the getter returns null, so callers
                // must check the result.
                if (_CielApplication == null)
                {
                    
                    try
                    {
                        _CielApplication = (sggComLib.Application)Interaction.CreateObject("CielGestionCommerciale.Application", "");
                        _CielApplication.UIEnabled = true;
                    }
                    catch (Exception exc)
                    {
                        ProjectData.SetProjectError(exc);
                        
                        _CielApplication = null;

                        ProjectData.ClearProjectError();
                    }
                }

                return _CielApplication;
            }
        }

        public bool IsOpen
        {
            get
            {
                return _IsOpen;
            }
        }

        public string ErrorMessage
        {
            get
            {
                return _ErrorMessage;
                
            }
        }

        /// <summary>
        /// Case-insensitive test on the stored database string, not on one being opened; false
        /// until something has opened, since _Database starts empty.
        /// </summary>
        public bool IsCDMDatabase
        {
            get
            {
                return (_Database.ToLower().Contains("<smart>"));
            }
        }

        /// <summary>
        /// Returns true when the document ends up open. A call with the same database, user name
        /// and password as the open document returns at once without reopening. Any other call
        /// first closes and releases everything, so the COM application is recreated for the new
        /// open. An empty Database leaves everything closed and returns false.
        /// </summary>
        public bool OpenFile( string Database, string UserName, string Password, bool AutoCloseApplication)
        {
         
            if(_CielDocument !=null)
            {
                // Case-sensitive comparisons; all three must match for the open document to be
                // reused.
                if ( Operators.CompareString(_Database, Database, false) == 0 & Operators.CompareString(UserName, _Username, false) == 0 & Operators.CompareString(Password, _Password, false) == 0)
                    return _IsOpen;
                else
                    this.CloseDatabase();
            }
            else
            {
                // Runs even when no document is open, so a leftover COM application is also
                // released before reopening.
                this.CloseDatabase();
            }
            
            // Fermer Appli si Cas CDM
            if ( Database.ToLower().Contains("<smart>") & AutoCloseApplication )
                CloseWGCApplication();

            _IsOpen = false;

            if( Operators.CompareString(Database, "", false) != 0)
            {

                
                try
                {
                    // CielApp creates a new application here because CloseDatabase above set the
                    // field to null.
                    _CielDocument = this.CielApp.OpenFile(Database, UserName, Password, 0);


                    // A null result without an exception leaves _IsOpen false and keeps the
                    // credentials stored earlier.
                    if (_CielDocument != null)
                    {
                        _IsOpen = true;
                        _Database = Database;
                        _Username = UserName;
                        _Password = Password;
                        return true;
                    }
                    
                    
                }
                catch (Exception exc)
                {
                    ProjectData.SetProjectError(exc);

                    _CielDocument = null;

                    // Joins the outer and inner exception messages on separate lines.
                    string Erreur = exc.Message;
                    if( exc.InnerException !=null)
                        Erreur += "\r\n" + exc.InnerException.Message;

                    _ErrorMessage = Erreur;
                   
                    _IsOpen = false;
                    // With the credentials cleared, a later reopen passes an empty name, which
                    // OpenFile treats as nothing to open.
                    _Database = "";
                    _Username= "";
                    _Password= "";
                    

                    ProjectData.ClearProjectError();
                }

            }
            else
                _IsOpen = false;

            return _IsOpen;
        }

        /// <summary>
        /// Tries to open a database without keeping it and returns whether the open call threw
        /// nothing. The current database is closed for the test and reopened afterwards from the
        /// stored credentials. If the arguments match the open document, it returns IsOpen without
        /// testing.
        /// </summary>
        public bool TestDatabase(string Database, string UserName, string Password)
        {
            bool CloseDB = false;
          
            if (_CielDocument != null)
            {
                if (Operators.CompareString(_Database, Database, false) == 0 & Operators.CompareString(UserName, _Username, false) == 0 & Operators.CompareString(Password, _Password, false) == 0)
                    return _IsOpen;
                else
                {
                    this.CloseDatabase();
                    CloseDB = true;
                 }
            }
            else
            {
                this.CloseDatabase();
                CloseDB = true;
            }

            bool Ok = false;


            if (Operators.CompareString(Database, "", false) != 0)
            {

                try
                {
                    // The returned document is neither kept nor checked for null; success means
                    // only that no exception was thrown.
                    sggComLib.Document cielDocument = this.CielApp.OpenFile(Database, UserName, Password, 0);
                    Ok = true;
                }
                catch (Exception exc)
                {
                    ProjectData.SetProjectError(exc);

                    string Erreur = exc.Message;
                    if (exc.InnerException != null)
                        Erreur += "\r\n" + exc.InnerException.Message;

                    _ErrorMessage = Erreur;

                    ProjectData.ClearProjectError();
                }

            }

            // Every path that reaches here has set CloseDB, so the previous database is reopened;
            // with none stored, OpenFile gets an empty name and leaves things closed.
            if (CloseDB)
                this.OpenFile(_Database, _Username, _Password, false);

            return Ok;
        }

        
        /// <summary>
        /// Closes the main window of the first process named WGC, then kills it. Other processes
        /// with that name are left running, and any exception is swallowed.
        /// </summary>
        public void CloseWGCApplication()
        {
            // Fermer les  fenetre Batch
            
            try
            {
                System.Diagnostics.Process[] processlist = System.Diagnostics.Process.GetProcessesByName("WGC");
                
                if (processlist.Length > 0)
                {
                    processlist[0].CloseMainWindow();
                    processlist[0].Kill();
                }
                
                
            }
            catch (Exception exc)
            {
                ProjectData.SetProjectError(exc);
               ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Ends the document's transaction, ignoring errors, and drops the document. It runs two
        /// collect-and-finalize rounds, then fully releases the COM application and nulls the
        /// field. Stored credentials and ErrorMessage are left as they were.
        /// </summary>
        public void CloseDatabase()
        {

            // terminer la transaction Sage
            try
            {
                if (_CielDocument != null)
                    _CielDocument.EndTransaction();

            }
            catch (Exception exc)
            {
                ProjectData.SetProjectError(exc);
                
                ProjectData.ClearProjectError();
            }

            this._CielDocument = null;
           
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();

            // Reading CielApp here creates an application when none exists, so the release always
            // receives an object.
            object Obj = CielApp;
            this.ReleaseComObject(ref Obj);
            Sleep(50);
            System.GC.Collect();
            Sleep(50);

            this._CielApplication = null;
            this._IsOpen = false;

        }

        /// <summary>
        /// This factory and those below ask CielSoc, which may reopen the stored database, for an
        /// engine of a fixed type code and cast it. They return null when no document is available.
        /// </summary>
        public WGestCom.CtaEngCompte CreateCtaEngCompte()
        {
            if (this.CielSoc != null)
            {
                return (WGestCom.CtaEngCompte)this.CielSoc.CreateEngine(105001);
            }


            return null;
        }


        public WGestCom.WgcEngClient CreateWgcEngClient()
        {
            if (this.CielSoc != null)
            {
                return (WGestCom.WgcEngClient)this.CielSoc.CreateEngine(97004);
            }
           

            return null;
        }

        public WGestCom.WgcEngArticle CreateWgcEngArticle()
        {
            if (this.CielSoc != null)
            {
                return (WGestCom.WgcEngArticle)this.CielSoc.CreateEngine(97005);
            }


            return null;
        }

        public WGestCom.WgcEngPieceCli CreateWgcEngPieceCli()
        {
            if (this.CielSoc != null)
            {
                return (WGestCom.WgcEngPieceCli)this.CielSoc.CreateEngine(97001);
            }


            return null;
        }

        public WGestCom.WgcEngLineCli CreateWgcEngLineCli()
        {
            if (this.CielSoc != null)
            {
                return (WGestCom.WgcEngLineCli)this.CielSoc.CreateEngine(97002);
            }
          

            return null;
        }

        public WGestCom.WgcEngRegCli CreateWgcEngRegCli()
        {
            if (this.CielSoc != null)
            {
                return (WGestCom.WgcEngRegCli)this.CielSoc.CreateEngine(97003);
            }
            

            return null;
        }


        /// <summary>
        /// Copies every row of a table of the open document into ModeReglement objects. It uses the
        /// document field directly, so with no file open it returns an empty list without
        /// reopening.
        /// </summary>
        public List<Classes.ModeReglement> GetListModeReglement()
        {
            List<Classes.ModeReglement> l = new List<Classes.ModeReglement>();

            if (_CielDocument != null)
            {
               Table t = _CielDocument.OpenTable(105003);
               if(t != null)
                {
                    Classes.ModeReglement m;
                    // Enumerating the table moves its current row; i is unused, and GetVal reads
                    // columns of the row just reached.
                    foreach ( int i in t )
                    {
                        m = new Classes.ModeReglement();
                        m.Code = Conversions.ToString(t.GetVal(1));
                        m.Libelle = Conversions.ToString(t.GetVal(2));
                        m.Type = Conversions.ToString(t.GetVal(3));
                        m.CodeBQ = Conversions.ToString(t.GetVal(10));
                        m.Journal = Conversions.ToString(t.GetVal(6));
                        l.Add(m);
                    }
                }
            }

            return l;
        }

        public List<Classes.TauxTva> GetListTauxTVA()
        {
            List<Classes.TauxTva> l = new List<Classes.TauxTva>();

            if (_CielDocument != null)
            {
                Table t = _CielDocument.OpenTable(105011);
                if (t != null)
                {
                    Classes.TauxTva m;
                    foreach (int i in t)
                    {
                        m = new Classes.TauxTva();

                        m.Code = Conversions.ToString(t.GetVal(4));
                        m.Libelle = Conversions.ToString(t.GetVal(3));
                        m.Taux = Conversions.ToDouble(t.GetVal(2));

                        l.Add(m);
                    }
                }
            }

            return l;
        }


        /// <summary>
        /// Returns true when the account already exists, in which case nothing is changed. On a
        /// failed save, ErrorMessage is built from the exception's text, if the save threw, and
        /// descriptions 2 and 3 of the Verif object.
        /// </summary>
        public bool CreateCustomerAccountingNumber(string Number, string Caption)
        {
            bool Ok = false;


            if (_CielDocument != null)
            {
                sggComLib.Verif V;
                string Erreur = "";

                // Assumes a file is open; Compte would be null if CielSoc could not be obtained.
                WGestCom.CtaEngCompte Compte = this.CreateCtaEngCompte();
                if (!Compte.Exist(Number))
                {
                    Compte.Create();

                    Compte.Type = eCtaCptType.kCtaCptTypeClient;
                    Compte.Numero = Number;
                    Compte.Intitule = Caption;

                    // The Verif collects Save's validation results and is read below even when
                    // Save succeeded.
                    V = this.CielApp.CreateVerif();
                    try
                    {
                        if (Compte.Save(V))
                            Ok = true;
                    }
                    catch (Exception exc)
                    {
                        ProjectData.SetProjectError(exc);
                        Ok = false;
                        Erreur = exc.Message + System.Environment.NewLine;
                        ProjectData.ClearProjectError();
                    }

                    // Non-short-circuit or: the message is built when Save failed or threw. It is
                    // also built when Save returned true but V reports errors; then Ok stays true
                    // while ErrorMessage is still overwritten.
                    if (V.Errors > 0 | !Ok)
                        _ErrorMessage = Erreur + V.Desc(2).ToString() + System.Environment.NewLine + V.Desc(3).ToString();

                }
                else
                {
                    Ok = true;
                }
            }

             return Ok;
        }

        /// <summary>
        /// Prices one product for one customer by building an unsaved order document with a single
        /// line and letting the engine fill the line's prices and discounts. An exception at any
        /// step returns the object with the fields not yet filled left at their defaults.
        /// </summary>
        public Classes.CustomerProductPrice getCustomerProductPrice(string CustomerKey, string ProductKey, double Quantity)
        {
            Classes.CustomerProductPrice p = new Classes.CustomerProductPrice();

            try
            {

                string CustomerKeyExt = "";
                
                sggComLib.Table tbl = this.CielSoc.OpenTable(97003);
                tbl.CurIndex = 1;
                
                // Enumerates on index 1, copying column 1 of each row into CustomerKeyExt and
                // stopping at the first row whose value differs from CustomerKey. CustomerKeyExt
                // keeps that row's value, or the last row's if none differs, and stays empty for
                // an empty table.
                foreach (int i in tbl)
                {
                    
                    CustomerKeyExt = tbl.GetVal(1).ToString();
                    if (Operators.CompareString(CustomerKeyExt, CustomerKey, false) != 0)
                        break;
                    
                }
                
                // Create 'Commande' Document 
                WGestCom.WgcEngPieceCli doc = this.CreateWgcEngPieceCli();
                doc.Create(WGestCom.eWgcType.kWgcTypeCde);
               
                doc.Client = CustomerKeyExt;

                // add line to get default price for a customer
                WGestCom.WgcEngLineCli line = this.CreateWgcEngLineCli();

                // fill new line fields
                line.Article = ProductKey;
                line.Quantite = Quantity;

                // add line to document
                doc.AddLine((sggComLib.Engine)(line));
                
                
                doc.Client = CustomerKey;

                // load and fill line fields from document
                doc.LoadLine(1, (sggComLib.Engine)(line));

                // get data from line fields
                p.PrixUnitaireHT = line.PUHT;
                p.PrixUnitaireTTC = line.PUTTC;
                p.TauxRemise = line.TauxRemise;

                string sv = "";
                line.GetFieldIdValStr(20, out sv, 0, 0);
                try
                {
                    p.RemiseHT = Conversions.ToDouble(sv);
                }
                catch (Exception exc)
                {
                    ProjectData.SetProjectError(exc);
                    ProjectData.ClearProjectError();
                }

                line.GetFieldIdValStr(21, out sv, 0, 0);
                try
                {
                    p.RemiseTTC= Conversions.ToDouble(sv); 
                }
                catch (Exception exc)
                {
                    ProjectData.SetProjectError(exc);
                    ProjectData.ClearProjectError();
                }



                // our target is to get a default price
                // never save in this procedure unless you need to
            }
            catch (Exception exc)
            {
                ProjectData.SetProjectError(exc);
                ProjectData.ClearProjectError();
            }
            
               return p;    
          }


    }
}
