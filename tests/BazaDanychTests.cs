/*
 * Checks the local database layer against a live database. Values written through the Unmanaged
 * export functions are read back from the buffer tables, the grouped task queue is pruned and
 * summarised, and the Database wrapper runs scalars, tables, readers, procedures and session
 * kills. Each test starts from the empty tables and zeroed settings left by the Wspolne
 * constructor, so counts and single-row assertions hold only when nothing else writes to these
 * tables at the same time. NIPs and account numbers are written in one spelling and read in
 * another, which shows that both spellings reach the same row.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using PELSANIA.RALSAVEL.RD.WPVAT.API.DB;
using PELSANIA.RALSAVEL.RD.WPVAT.API.ExportAPI;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Extensions;
using Xunit;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.Tests
{
    public class BazaDanychTests : Wspolne
    {
        [Fact]
        public void ZapisanyStatusPodatnikaJestCzytanyZBufora()
        {
            // The same NIP is written with 1 and then 0 in its dashed form. The plain-form read
            // below expects 0, so the later write wins and both spellings share one row.
            Assert.Equal(1, Unmanaged.CzynnyPodatnikZapis(Serwer, Baza, Uzytkownik, Haslo, "113-000-00-45", NaDzien, 1, "R1"));
            Assert.Equal(1, Unmanaged.CzynnyPodatnikZapis(Serwer, Baza, Uzytkownik, Haslo, "113-000-00-45", NaDzien, 0, "R2"));
            // A null last argument is accepted, and the stored -1 comes back as the read result
            // below.
            Assert.Equal(1, Unmanaged.CzynnyPodatnikZapis(Serwer, Baza, Uzytkownik, Haslo, "5250000015", NaDzien, -1, null));

            Assert.Equal(0, Unmanaged.StatusCzynnegoPodatnikaVAT(Serwer, Baza, Uzytkownik, Haslo, "1130000045", NaDzien, 1));
            Assert.Equal(-1, Unmanaged.StatusCzynnegoPodatnikaVAT(Serwer, Baza, Uzytkownik, Haslo, "5250000015", NaDzien, 1));
        }

        [Fact]
        public void ZapisanyStatusRachunkuJestCzytanyZBufora()
        {
            // The first write uses the PL-prefixed, spaced IBAN, while the read uses the bare 26
            // digits. The second write uses a plain NIP and IBAN, while the read uses a dashed NIP
            // and a PL-prefixed IBAN, so both values are normalised.
            Assert.Equal(1, Unmanaged.RachunekBankowyZapis(Serwer, Baza, Uzytkownik, Haslo, "5250000015", "PL51 1090 1014 0000 0001 0000 0001", NaDzien, 0, 0, "R1"));
            Assert.Equal(1, Unmanaged.RachunekBankowyZapis(Serwer, Baza, Uzytkownik, Haslo, "6340000054", "20105000020000000300000004", NaDzien, 1, -2, null));

            Assert.Equal(0, Unmanaged.StatusKontaBankowego(Serwer, Baza, Uzytkownik, Haslo, "5250000015", "51109010140000000100000001", NaDzien, 1));
            // The stored -2 is returned as the result.
            Assert.Equal(-2, Unmanaged.StatusKontaBankowego(Serwer, Baza, Uzytkownik, Haslo, "634-000-00-54", "PL20105000020000000300000004", NaDzien, 1));
        }

        [Fact]
        public void UsunNieczynneZostawiaZadaniaCzynnychPodatnikow()
        {
            // Only these statuses decide the pruning: 5250000015 is stored as 1 and 7770000028 as
            // 0.
            Unmanaged.CzynnyPodatnikZapis(Serwer, Baza, Uzytkownik, Haslo, "5250000015", NaDzien, 1, null);
            Unmanaged.CzynnyPodatnikZapis(Serwer, Baza, Uzytkownik, Haslo, "7770000028", NaDzien, 0, null);
            using (var db = new DBAdHoc(Unmanaged.SystemZdalny, Serwer, Baza, Uzytkownik, Haslo))
            {
                db.WykonanieGrupoweZapis("G", "StatusKontaBankowego", Dzien, "5250000015", "51109010140000000100000001");
                db.WykonanieGrupoweZapis("G", "StatusKontaBankowego", Dzien, "7770000028", "54124010370000000200000003");
                // This task is queued with the dashed NIP and is still removed, so the pruning
                // matches NIP spellings.
                db.WykonanieGrupoweZapis("G", "StatusCzynnegoPodatnikaVAT", Dzien, "777-000-00-28");

                // Both tasks for 7770000028 are removed, including the account check, which leaves
                // exactly one row.
                Assert.Equal(1, Unmanaged.WykonanieGrupoweUsunNieczynne(Serwer, Baza, Uzytkownik, Haslo));

                var zadania = db.ExecCmdDataTable("Select Kryterium1 From dbo.WPVAT_WykonanieGrupowe");
                Assert.Equal("5250000015", Assert.Single(zadania.Rows.Cast<System.Data.DataRow>())[0]);
            }
        }

        [Fact]
        public void BledneHasloDajeBladSQL()
        {
            // A wrong password makes the call return -3 instead of throwing, and the server's
            // message stays readable through OstatniKomunikatBledu.
            Assert.Equal(-3, Unmanaged.CzynnyPodatnikZapis(Serwer, Baza, Uzytkownik, "zle-haslo", "5250000015", NaDzien, 1, null));
            Assert.Contains("password authentication failed", Unmanaged.OstatniKomunikatBledu());
        }

        [Fact]
        public void DatabaseCzytaWierszeIZabijaSesje()
        {
            // Two independent connections are opened so that one can end the other's session.
            using (var db = new Database(Serwer, Baza, Uzytkownik, Haslo))
            using (var inna = new Database(Serwer, Baza, Uzytkownik, Haslo))
            {
                Assert.Equal(5, db.ExecScalar<int>("Select @a + 2", new SqlParameter("@a", 3)));
                // Builds rows for n = 1..3 with t = 'w' || n, so the third row's t is "w3", and
                // the @d parameter comes back as the same DateTime.
                var tabela = db.ExecCmdDataTable("Select n, 'w' || n As t, @d::timestamp As d From generate_series(1, 3) n", new SqlParameter("@d", Dzien));
                Assert.Equal(3, tabela.Rows.Count);
                Assert.Equal("w3", tabela.Rows[2]["t"]);
                Assert.Equal(Dzien, tabela.Rows[0]["d"]);
                // A SQL null comes back as null here because the type argument is nullable.
                Assert.Null(db.ExecScalar<int?>("Select Null::int"));
                using (var czytnik = db.ExecCmdQuery("Select Null::int As brak, 7 As jest"))
                {
                    Assert.True(czytnik.Read());
                    Assert.Null(czytnik.Get<int?>("brak"));
                    Assert.Equal(7, czytnik.Get<int?>("jest"));
                }

                // The session ID of inna is taken before the kill. The kill runs through db's
                // connection string, so it acts from a different session than the one it ends.
                var sesja = inna.GetSessionID();
                Assert.NotEqual(sesja, db.GetSessionID());
                Database.KillSession(db.ConnectionString, sesja);
                // The killed connection fails with SqlException on its next use, while db keeps
                // working.
                Assert.Throws<SqlException>(() => inna.ExecScalar<int>("Select 1"));
                Assert.Equal(1, db.ExecScalar<int>("Select 1"));
            }
        }

        [Fact]
        public void DatabaseZwracaLiczbeWierszyIWierszeProcedury()
        {
            using (var db = new DBAdHoc(Unmanaged.SystemZdalny, Serwer, Baza, Uzytkownik, Haslo))
            {
                db.WykonanieGrupoweZapis("SPRZEDAZ", "StatusKontaBankowego", Dzien, "5250000015", "51109010140000000100000001");
                db.WykonanieGrupoweZapis("SPRZEDAZ", "StatusKontaBankowego", Dzien, "7770000028", "54124010370000000200000003");
                db.WykonanieGrupoweZapis("SPRZEDAZ", "StatusCzynnegoPodatnikaVAT", Dzien, "7770000028");

                var bloki = new System.Collections.Generic.List<(string, int)>();
                // The (object)0 cast forces the SqlParameter(string, object) overload. A bare 0
                // literal converts implicitly to SqlDbType, so it would select the type overload
                // instead.
                using (var czytnik = db.ExecProcQuery("dbo.WPVAT_WykonanieGrupoweBloki", new SqlParameter("@DostawcaSystemu", (object)0),
                           new SqlParameter("@RodzajSystemu", (object)0), new SqlParameter("@Grupa", "SPRZEDAZ")))
                    while (czytnik.Read())
                        bloki.Add(((string)czytnik["MetodaWywolywana"], (int)czytnik["Pozycji"]));
                // Expects one row per called method with its queued count (one status check, two
                // account checks), in exactly this order.
                Assert.Equal(new[] { ("StatusCzynnegoPodatnikaVAT", 1), ("StatusKontaBankowego", 2) }, bloki);

                // ExecCmdNonQuery returns the affected row count: 2 for the first delete and 0
                // when the delete is repeated.
                Assert.Equal(2, db.ExecCmdNonQuery("Delete From dbo.WPVAT_WykonanieGrupowe Where MetodaWywolywana = @m", new SqlParameter("@m", "StatusKontaBankowego")));
                Assert.Equal(0, db.ExecCmdNonQuery("Delete From dbo.WPVAT_WykonanieGrupowe Where MetodaWywolywana = @m", new SqlParameter("@m", "StatusKontaBankowego")));
            }
        }
    }
}
