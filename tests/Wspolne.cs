/*
 * Base class for the database-backed tests. It holds fixed connection settings and a fixed query
 * day, and its constructor, which xUnit runs before every test, resets both system settings to 0
 * and empties the five WPVAT tables.
 */
using System;
using PELSANIA.RALSAVEL.RD.WPVAT.API.DB;
using PELSANIA.RALSAVEL.RD.WPVAT.API.ExportAPI;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.Tests
{
    /// <summary>
    /// Ustawienia wspólne testów: baza wpvat za stand-inem SQL Server (stubs/start.sh) i czysty stan przed każdym testem.
    /// </summary>
    public abstract class Wspolne
    {
        protected const string Serwer = "localhost,14330", Baza = "wpvat", Uzytkownik = "wpvat", Haslo = "wpvat";

        protected static readonly DateTime Dzien = new DateTime(2024, 3, 15);
        /// <summary>
        /// Dzien as its whole OLE Automation day number, 45366, which is the form the export
        /// functions take.
        /// </summary>
        protected static readonly int NaDzien = (int)Dzien.ToOADate();

        protected Wspolne()
        {
            Unmanaged.UstawDostawceSystemu(0);
            Unmanaged.UstawRodzajSystemu(0);
            // Emptying every table lets tests assert exact row counts and single rows.
            using (var db = new Database(Serwer, Baza, Uzytkownik, Haslo))
                db.ExecCmdNonQuery("Delete From dbo.WPVAT_CzynnyPodatnik; Delete From dbo.WPVAT_RachunekBankowy; Delete From dbo.WPVAT_DanePodmiotu; " +
                                   "Delete From dbo.WPVAT_NieudaneZapytanie; Delete From dbo.WPVAT_WykonanieGrupowe");
        }
    }
}
