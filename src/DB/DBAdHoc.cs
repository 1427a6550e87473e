/*
 * Reads and writes per-system records in SQL Server through scalar functions, table functions and
 * stored procedures named with the WPVAT prefix, all tagged with the codes of one SystemZdalny.
 * Each method that talks to the database calls Open() and then builds a SqlCommand on the
 * Connection inherited from Database. The read methods return a nullable enum or string, and a
 * NULL from SQL comes back as C# null. The batch writers reuse one command for a whole collection
 * and run it once per item. The WykonanieGrupowe methods record, list, page through and delete
 * queued grouped-execution entries for this system.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Reflection;
using PELSANIA.RALSAVEL.RD.Base;
using PELSANIA.RALSAVEL.RD.Entity;
using PELSANIA.RALSAVEL.RD.WPVAT.API.DB.DataRecords;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Entities;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Enumerators;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.DB
{
    /// <summary>
    /// Each instance is bound to one remote system and one database connection, so callers needing
    /// another RodzajSystemu or DostawcaSystemu need another instance.
    /// </summary>
    public sealed class DBAdHoc : Database
    {
        /// <summary>
        /// The source of the RodzajSystemu and DostawcaSystemu integers sent with the commands.
        /// Every read and write here is scoped by them.
        /// </summary>
        public SystemZdalny SystemZdalny { get; }

        /// <summary>
        /// The optional credentials are passed straight to the Database base constructor, with null
        /// as the default.
        /// </summary>
        public DBAdHoc(SystemZdalny systemZdalny, string serverName, string databaseName, string userName = null, string userPassword = null) : base(serverName, databaseName, userName, userPassword) => SystemZdalny = systemZdalny;

        public CzynnyPodatnikStatus? CzynnyPodatnikStatus(NIP nIP, DateTime naDzien)
        {
            // Runs before the command is created so that the shared Connection it is bound to is
            // ready to execute.
            Open();
            using (SqlCommand sqlCommand = new SqlCommand("Select dbo.WPVAT_CzynnyPodatnikStatus(@RodzajSystemu, @NIP, @NaDzien)", Connection))
            {
                sqlCommand.Parameters.AddWithValue("@RodzajSystemu", (int)SystemZdalny.RodzajSystemu);
                // A null NIP is sent as a null value rather than failing here; BasePlain is the
                // form stored in the database.
                sqlCommand.Parameters.AddWithValue("@NIP", nIP?.BasePlain);
                // .Date drops the time of day, so a check at 14:30 and one at 09:00 on the same
                // day look up the same day.
                sqlCommand.Parameters.AddWithValue("@NaDzien", naDzien.Date);
                var wynik = sqlCommand.ExecuteScalar();
                // The function returns SQL NULL when nothing is stored, and ExecuteScalar hands
                // that back as DBNull. Any other value is unboxed to int, so a non-int result
                // would throw InvalidCastException.
                int? kodStatusu = Convert.IsDBNull(wynik) ? null : (int?)wynik;
                // The int is cast without a range check, so a code not defined in
                // CzynnyPodatnikStatus comes back as an undefined enum value.
                return kodStatusu == null ? (CzynnyPodatnikStatus?)null : (CzynnyPodatnikStatus)kodStatusu;
            }
        }

        public void CzynnyPodatnikZapis(NIP nIP, DateTime naDzien, CzynnyPodatnikStatus status, string requestID, bool zapisUzytkownika = false)
        {
            // Wraps the single NIP and status in a one-element Podmioty so that single and batch
            // writes share the same stored-procedure path.
            CzynnyPodatnikZapis(
                new Podmioty(new Podmiot(nIP, status)),
                naDzien,
                requestID,
                zapisUzytkownika);
        }

        public void CzynnyPodatnikZapis(Podmioty podmioty, DateTime naDzien, string requestID, bool zapisUzytkownika = false)
        {
            // Checked before Open(), so a null collection never touches the connection.
            if (podmioty == null)
                throw new ArgumentNullException(nameof(podmioty));
            Open();
            using (SqlCommand sqlCommand = new SqlCommand("WPVAT_CzynnyPodatnikZapis", Connection) { CommandType = CommandType.StoredProcedure })
            {
                // Entities whose StatusVAT is null are skipped and write nothing, so an empty or
                // all-null collection makes no calls at all.
                foreach (var p in podmioty)
                    if (p.StatusVAT != null)
                    {
                        // The command is reused for each entity, so its parameters are cleared
                        // first. Otherwise AddWithValue would add a second parameter with the same
                        // name.
                        sqlCommand.Parameters.Clear();
                        sqlCommand.Parameters.AddWithValue("@DostawcaSystemu", (int)SystemZdalny.DostawcaSystemu);
                        sqlCommand.Parameters.AddWithValue("@RodzajSystemu", (int)SystemZdalny.RodzajSystemu);
                        // The caller is recorded as the path of the current process's main
                        // executable. If MainModule is null, a null value is sent.
                        sqlCommand.Parameters.AddWithValue("@Wywolujacy", Process.GetCurrentProcess()?.MainModule?.FileName);
                        // The flag is sent as 1 or 0 rather than as a bool.
                        sqlCommand.Parameters.AddWithValue("@ZapisUzytkownika", zapisUzytkownika ? 1 : 0);
                        sqlCommand.Parameters.AddWithValue("@NIP", p.NIP.BasePlain);
                        sqlCommand.Parameters.AddWithValue("@NaDzien", naDzien.Date);
                        sqlCommand.Parameters.AddWithValue("@Status", (int)p.StatusVAT.Value);
                        sqlCommand.Parameters.AddWithValue("@RequestID", requestID);
                        sqlCommand.ExecuteNonQuery();
                    }
            }
        }

        public RachunekBankowyStatus? RachunekBankowyStatus(NIP nIP, IBAN iBAN, DateTime naDzien)
        {
            Open();
            using (SqlCommand sqlCommand = new SqlCommand("Select dbo.WPVAT_RachunekBankowyStatus(@RodzajSystemu, @NIP, @Numer, @NaDzien)", Connection))
            {
                sqlCommand.Parameters.AddWithValue("@RodzajSystemu", (int)SystemZdalny.RodzajSystemu);
                sqlCommand.Parameters.AddWithValue("@NIP", nIP?.BasePlain);
                sqlCommand.Parameters.AddWithValue("@Numer", iBAN?.NRBPlain);
                sqlCommand.Parameters.AddWithValue("@NaDzien", naDzien.Date);
                var wynik = sqlCommand.ExecuteScalar();
                int? kodStatusu = Convert.IsDBNull(wynik) ? null : (int?)wynik;
                return kodStatusu == null ? (RachunekBankowyStatus?)null : (RachunekBankowyStatus)kodStatusu;
            }
        }

        public void RachunekBankowyZapis(NIP nIP, IBAN iBAN, DateTime naDzien, bool wirtualny, RachunekBankowyStatus status, string requestID, bool zapisUzytkownika = false)
        {
            // StatusVAT is passed as null because only the bank account inside the Podmiot is
            // written by the batch overload.
            RachunekBankowyZapis(
                new Podmioty(new Podmiot(nIP, null, new RachunekBankowy(iBAN, status, wirtualny))),
                naDzien,
                requestID,
                zapisUzytkownika);
        }

        public void RachunekBankowyZapis(Podmioty podmioty, DateTime naDzien, string requestID, bool zapisUzytkownika = false)
        {
            if (podmioty == null)
                throw new ArgumentNullException(nameof(podmioty));
            Open();
            using (SqlCommand sqlCommand = new SqlCommand("WPVAT_RachunekBankowyZapis", Connection) { CommandType = CommandType.StoredProcedure })
            {
                // The parameters shared by the whole batch are added once, outside the loops.
                sqlCommand.Parameters.AddWithValue("@DostawcaSystemu", (int)SystemZdalny.DostawcaSystemu);
                sqlCommand.Parameters.AddWithValue("@RodzajSystemu", (int)SystemZdalny.RodzajSystemu);
                sqlCommand.Parameters.AddWithValue("@Wywolujacy", Process.GetCurrentProcess()?.MainModule?.FileName);
                sqlCommand.Parameters.AddWithValue("@ZapisUzytkownika", zapisUzytkownika ? 1 : 0);
                sqlCommand.Parameters.AddWithValue("@NaDzien", naDzien.Date);
                sqlCommand.Parameters.AddWithValue("@RequestID", requestID);
                foreach (var p in podmioty)
                    foreach (var r in p.RachunkiBankowe)
                    {
                        // Only the per-account parameters are added in each pass, and they are
                        // removed after execution so the next pass can add them again.
                        sqlCommand.Parameters.AddWithValue("@NIP", p.NIP.BasePlain);
                        sqlCommand.Parameters.AddWithValue("@Numer", r.IBAN.NRBPlain);
                        // Status.Value requires every account to carry a status. A null Status
                        // throws InvalidOperationException in the middle of the batch, after
                        // earlier rows were already written.
                        sqlCommand.Parameters.AddWithValue("@Status", (int)r.Status.Value);
                        sqlCommand.Parameters.AddWithValue("@Wirtualny", r.Wirtualny);
                        sqlCommand.ExecuteNonQuery();
                        sqlCommand.Parameters.RemoveAt("@NIP");
                        sqlCommand.Parameters.RemoveAt("@Numer");
                        sqlCommand.Parameters.RemoveAt("@Status");
                        sqlCommand.Parameters.RemoveAt("@Wirtualny");
                    }
            }
        }

        public void NieudaneZapytanieZapis(Exception komunikat, string requestID, DateTime kryteriumNaDzien, object kryterium1 = null, object kryterium2 = null, object kryterium3 = null)
        {
            if (komunikat == null)
                throw new ArgumentNullException(nameof(komunikat));
            // The whole write is wrapped so that a failure while logging the failed request is
            // only printed to the console. It never reaches the caller, who may already be
            // handling komunikat.
            try
            {
                Open();
                using (SqlCommand sqlCommand = new SqlCommand("WPVAT_NieudaneZapytanieZapis", Connection) { CommandType = CommandType.StoredProcedure })
                {
                    // For an AggregateException, InnerException is its first inner exception, so
                    // the logged message and type name come from the real failure.
                    var wyjatek = komunikat is AggregateException ? komunikat.InnerException : komunikat;
                    // StackFrame(1) is the frame of the method that called this one, so the
                    // procedure receives the caller's method name.
                    sqlCommand.Parameters.AddWithValue("@MetodaWywolana", new System.Diagnostics.StackFrame(1).GetMethod()?.Name);
                    sqlCommand.Parameters.AddWithValue("@DostawcaSystemu", (int)SystemZdalny.DostawcaSystemu);
                    sqlCommand.Parameters.AddWithValue("@RodzajSystemu", (int)SystemZdalny.RodzajSystemu);
                    sqlCommand.Parameters.AddWithValue("@Wywolujacy", Process.GetCurrentProcess()?.MainModule?.FileName);
                    sqlCommand.Parameters.AddWithValue("@Komunikat", wyjatek?.MessageExpanded());
                    sqlCommand.Parameters.AddWithValue("@Wyjatek", wyjatek?.GetType().Name);
                    // A null requestID is converted to DBNull explicitly so the procedure receives
                    // SQL NULL.
                    sqlCommand.Parameters.AddWithValue("@RequestID", requestID ?? (object)DBNull.Value);
                    sqlCommand.Parameters.AddWithValue("@KryteriumNaDzien", kryteriumNaDzien);
                    // Each optional criterion becomes DBNull when omitted, which keeps the
                    // parameter present with a NULL value.
                    sqlCommand.Parameters.AddWithValue("@Kryterium1", kryterium1 ?? DBNull.Value);
                    sqlCommand.Parameters.AddWithValue("@Kryterium2", kryterium2 ?? DBNull.Value);
                    sqlCommand.Parameters.AddWithValue("@Kryterium3", kryterium3 ?? DBNull.Value);
                    sqlCommand.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("NieudaneZapytanieZapis-Błąd:" + e.MessageExpanded());
            }
        }

        /// <summary>
        /// Queues one entry under the given group. The method name and up to three criteria are
        /// stored, and missing criteria are stored as NULL.
        /// </summary>
        public void WykonanieGrupoweZapis(string grupa, string metodaWywolywana, DateTime kryteriumNaDzien, object kryterium1 = null, object kryterium2 = null, object kryterium3 = null)
        {
            Open();
            using (SqlCommand sqlCommand = new SqlCommand("WPVAT_WykonanieGrupoweZapis", Connection) { CommandType = CommandType.StoredProcedure })
            {
                sqlCommand.Parameters.AddWithValue("@DostawcaSystemu", (int)SystemZdalny.DostawcaSystemu);
                sqlCommand.Parameters.AddWithValue("@RodzajSystemu", (int)SystemZdalny.RodzajSystemu);
                sqlCommand.Parameters.AddWithValue("@Grupa", grupa);
                sqlCommand.Parameters.AddWithValue("@MetodaWywolywana", metodaWywolywana);
                sqlCommand.Parameters.AddWithValue("@KryteriumNaDzien", kryteriumNaDzien);
                sqlCommand.Parameters.AddWithValue("@Kryterium1", kryterium1 ?? DBNull.Value);
                sqlCommand.Parameters.AddWithValue("@Kryterium2", kryterium2 ?? DBNull.Value);
                sqlCommand.Parameters.AddWithValue("@Kryterium3", kryterium3 ?? DBNull.Value);
                sqlCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The list's constructor reads every row before the using block disposes the command. Each
        /// row's method name is resolved through ExportedMethods, and an unknown name throws.
        /// </summary>
        public WykonanieGrupoweListaBlokow WykonanieGrupoweBloki(string grupa)
        {
            Open();
            using (SqlCommand sqlCommand = new SqlCommand("Select * From dbo.WPVAT_WykonanieGrupoweBloki(@DostawcaSystemu, @RodzajSystemu, @Grupa)", Connection))
            {
                sqlCommand.Parameters.AddWithValue("@DostawcaSystemu", (int)SystemZdalny.DostawcaSystemu);
                sqlCommand.Parameters.AddWithValue("@RodzajSystemu", (int)SystemZdalny.RodzajSystemu);
                sqlCommand.Parameters.AddWithValue("@Grupa", grupa);
                return new WykonanieGrupoweListaBlokow(sqlCommand.ExecuteReader());
            }
        }

        /// <summary>
        /// Fetches one page of the block's tasks. The block is identified by its method's Name and
        /// its KryteriumNaDzien, and paging is left to the table function through rozmiarPorcji and
        /// numerPorcji.
        /// </summary>
        public WykonanieGrupoweListaZadan WykonanieGrupoweZadania(string grupa, WykonanieGrupoweBlok blok, int rozmiarPorcji, int numerPorcji)
        {
            if (blok == null)
                throw new ArgumentNullException(nameof(blok));
            Open();
            using (SqlCommand sqlCommand = new SqlCommand("Select * From dbo.WPVAT_WykonanieGrupoweZadania(@DostawcaSystemu, @RodzajSystemu, @Grupa, @MetodaWywolywana, @KryteriumNaDzien, @RozmiarPorcji, @NumerPorcji)", Connection))
            {
                sqlCommand.Parameters.AddWithValue("@DostawcaSystemu", (int)SystemZdalny.DostawcaSystemu);
                sqlCommand.Parameters.AddWithValue("@RodzajSystemu", (int)SystemZdalny.RodzajSystemu);
                sqlCommand.Parameters.AddWithValue("@Grupa", grupa);
                // Only the method name is sent, so overloads sharing a name cannot be told apart
                // here.
                sqlCommand.Parameters.AddWithValue("@MetodaWywolywana", blok.MetodaWywolywana.Name);
                // Unlike the status lookups, KryteriumNaDzien is sent with its time of day as read
                // from the block.
                sqlCommand.Parameters.AddWithValue("@KryteriumNaDzien", blok.KryteriumNaDzien);
                sqlCommand.Parameters.AddWithValue("@RozmiarPorcji", rozmiarPorcji);
                sqlCommand.Parameters.AddWithValue("@NumerPorcji", numerPorcji);
                return new WykonanieGrupoweListaZadan(sqlCommand.ExecuteReader());
            }
        }

        /// <summary>
        /// Runs WPVAT_WykonanieGrupoweUsunNieczynne with only this system's two codes as input;
        /// there is no group or task filter.
        /// </summary>
        public void WykonanieGrupoweUsunNieczynne()
        {
            Open();
            using (SqlCommand sqlCommand = new SqlCommand("WPVAT_WykonanieGrupoweUsunNieczynne", Connection) { CommandType = CommandType.StoredProcedure })
            {
                sqlCommand.Parameters.AddWithValue("@DostawcaSystemu", (int)SystemZdalny.DostawcaSystemu);
                sqlCommand.Parameters.AddWithValue("@RodzajSystemu", (int)SystemZdalny.RodzajSystemu);
                sqlCommand.ExecuteNonQuery();
            }
        }

        public void WykonanieGrupoweUsun(WykonanieGrupoweListaZadan zadania)
        {
            if (zadania == null)
                throw new ArgumentNullException(nameof(zadania));
            // Open() still runs for an empty list, but the loop then makes no calls.
            Open();
            using (SqlCommand sqlCommand = new SqlCommand("WPVAT_WykonanieGrupoweUsun", Connection) { CommandType = CommandType.StoredProcedure })
            {
                sqlCommand.Parameters.AddWithValue("@DostawcaSystemu", (int)SystemZdalny.DostawcaSystemu);
                sqlCommand.Parameters.AddWithValue("@RodzajSystemu", (int)SystemZdalny.RodzajSystemu);
                foreach (var z in zadania)
                {
                    // Each task is deleted in its own call by ID. @ID is removed after each run so
                    // the next pass can add it again without a duplicate name.
                    sqlCommand.Parameters.AddWithValue("@ID", z.ID);
                    sqlCommand.ExecuteNonQuery();
                    sqlCommand.Parameters.RemoveAt("@ID");
                }
            }
        }

        public string DanePodmiotuOdczyt(NIP nIP, DateTime naDzien)
        {
            Open();
            using (SqlCommand sqlCommand = new SqlCommand("Select dbo.WPVAT_DanePodmiotuOdczyt(@RodzajSystemu, @NIP, @NaDzien)", Connection))
            {
                sqlCommand.Parameters.AddWithValue("@RodzajSystemu", (int)SystemZdalny.RodzajSystemu);
                sqlCommand.Parameters.AddWithValue("@NIP", nIP?.BasePlain);
                sqlCommand.Parameters.AddWithValue("@NaDzien", naDzien.Date);
                var wynik = sqlCommand.ExecuteScalar();
                // NULL from the function is returned as null. Any non-string result would throw
                // InvalidCastException on the cast.
                return Convert.IsDBNull(wynik) ? null : (string)wynik;
            }
        }

        public void DanePodmiotuZapis(NIP nIP, DateTime naDzien, string dane, string requestID)
        {
            Open();
            using (SqlCommand sqlCommand = new SqlCommand("WPVAT_DanePodmiotuZapis", Connection) { CommandType = CommandType.StoredProcedure })
            {
                sqlCommand.Parameters.AddWithValue("@DostawcaSystemu", (int)SystemZdalny.DostawcaSystemu);
                sqlCommand.Parameters.AddWithValue("@RodzajSystemu", (int)SystemZdalny.RodzajSystemu);
                sqlCommand.Parameters.AddWithValue("@Wywolujacy", Process.GetCurrentProcess()?.MainModule?.FileName);
                // A null NIP is sent as a null value, as in DanePodmiotuOdczyt.
                sqlCommand.Parameters.AddWithValue("@NIP", nIP?.BasePlain);
                // The day is normalised with .Date so it matches what DanePodmiotuOdczyt passes
                // when reading the data back.
                sqlCommand.Parameters.AddWithValue("@NaDzien", naDzien.Date);
                sqlCommand.Parameters.AddWithValue("@Dane", dane);
                sqlCommand.Parameters.AddWithValue("@RequestID", requestID);
                sqlCommand.ExecuteNonQuery();
            }
        }
    }
}
