/*
 * Runs the Unmanaged export functions against the remote registry services named in environment
 * variables. Each test checks both the result codes and what ends up in the buffer tables, read
 * back through a DBAdHoc connection. Single calls, grouped runs of queued checks, the raw API
 * caller and the error paths are covered. Results depend on the UstawDostawceSystemu and
 * UstawRodzajSystemu settings: the Wspolne constructor resets both to 0, and several tests switch
 * the first to 1 midway, which stays in force until the next test's constructor. Error cases
 * expect the failure to remain readable afterwards through OstatniKomunikatBledu and
 * OstatniWyjatek.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PELSANIA.RALSAVEL.RD.Entity;
using PELSANIA.RALSAVEL.RD.WPVAT.API.DB;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Entities;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Enumerators;
using PELSANIA.RALSAVEL.RD.WPVAT.API.ExportAPI;
using Xunit;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.Tests
{
    /// <summary>
    /// Testy systemów zdalnych: zmienne WPVAT_MinisterstwoFinansow_Testowy i WPVAT_SyvafenBusinessSolutions_Testowy
    /// wskazują stand-in REST (stubs/), który odpowiada z rejestru stubs/rejestr.json.
    /// </summary>
    public class SystemyZdalneTests : Wspolne
    {
        /// <summary>
        /// Opens a new buffer connection on each call, and the caller must dispose it.
        /// </summary>
        private static DBAdHoc Bufor() => new DBAdHoc(Unmanaged.SystemZdalny, Serwer, Baza, Uzytkownik, Haslo);

        [Fact]
        public void StatusPodatnikaZMFTrafiaDoBufora()
        {
            // Expects three outcomes: 1, -1, and -2 for the NIP queried with 0 as the last
            // argument. The buffer reads below show that only the first two results were stored.
            Assert.Equal(1, Unmanaged.StatusCzynnegoPodatnikaVAT(Serwer, Baza, Uzytkownik, Haslo, "525-000-00-15", NaDzien, 1));
            Assert.Equal(-1, Unmanaged.StatusCzynnegoPodatnikaVAT(Serwer, Baza, Uzytkownik, Haslo, "9510000038", NaDzien, 1));
            Assert.Equal(-2, Unmanaged.StatusCzynnegoPodatnikaVAT(Serwer, Baza, Uzytkownik, Haslo, "1130000045", NaDzien, 0));
            using (var db = Bufor())
            {
                // The dashed NIP queried above was stored under its plain form.
                Assert.Equal(CzynnyPodatnikStatus.Czynny, db.CzynnyPodatnikStatus(new NIP("5250000015"), Dzien));
                Assert.Equal(CzynnyPodatnikStatus.Niezarejestrowany, db.CzynnyPodatnikStatus(new NIP("9510000038"), Dzien));
                Assert.Null(db.CzynnyPodatnikStatus(new NIP("1130000045"), Dzien));
            }
        }

        [Fact]
        public void StatusKontaBankowegoZMFIOdDostawcy()
        {
            // For the same NIP, 1 and 0 separate an account found from one not found, and the
            // spaced, PL-prefixed IBAN is accepted.
            Assert.Equal(1, Unmanaged.StatusKontaBankowego(Serwer, Baza, Uzytkownik, Haslo, "5250000015", "PL 24 1090 1014 0000 0001 0000 0002", NaDzien, 1));
            Assert.Equal(0, Unmanaged.StatusKontaBankowego(Serwer, Baza, Uzytkownik, Haslo, "5250000015", "54124010370000000200000003", NaDzien, 0));
            Assert.Equal(-2, Unmanaged.StatusKontaBankowego(Serwer, Baza, Uzytkownik, Haslo, "1130000045", "54124010370000000200000003", NaDzien, 0));
            // The buffered account is found again by its bare digits.
            using (var db = Bufor())
                Assert.Equal(RachunekBankowyStatus.JestNaLiscie, db.RachunekBankowyStatus(new NIP("5250000015"), new IBAN("24109010140000000100000002"), Dzien));

            // From here on UstawDostawceSystemu is 1, and the same NIP gives 1 for one account and
            // 0 for another.
            Unmanaged.UstawDostawceSystemu(1);
            Assert.Equal(1, Unmanaged.StatusKontaBankowego(Serwer, Baza, Uzytkownik, Haslo, "5250000015", "51109010140000000100000001", NaDzien, 0));
            Assert.Equal(0, Unmanaged.StatusKontaBankowego(Serwer, Baza, Uzytkownik, Haslo, "5250000015", "62114020040000000400000005", NaDzien, 0));
        }

        [Fact]
        public void DanePodmiotuZawierajaNazweIRachunki()
        {
            // Returns the subject data as an XML string. The buffer read below must return
            // identical text.
            var xml = Unmanaged.DanePodmiotu(Serwer, Baza, Uzytkownik, Haslo, "5250000015", NaDzien, 1);
            Assert.Contains("<Nazwa>PRZYKŁADOWA SPÓŁKA Z OGRANICZONĄ ODPOWIEDZIALNOŚCIĄ</Nazwa>", xml);
            Assert.Contains("IBAN=\"51109010140000000100000001\"", xml);
            Assert.Contains("IBAN=\"24109010140000000100000002\"", xml);
            using (var db = Bufor())
                Assert.Equal(xml, db.DanePodmiotuOdczyt(new NIP("5250000015"), Dzien));
        }

        [Fact]
        public void WykonanieGrupoweZapisujeStatusyIOprozniaKolejke()
        {
            using (var db = Bufor())
            {
                // Queues six checks in group G1: three status checks (one NIP with a wrong check
                // digit) and three account checks (one IBAN written with a PL prefix).
                db.WykonanieGrupoweZapis("G1", "StatusCzynnegoPodatnikaVAT", Dzien, "5250000015");
                db.WykonanieGrupoweZapis("G1", "StatusCzynnegoPodatnikaVAT", Dzien, "7770000028");
                db.WykonanieGrupoweZapis("G1", "StatusCzynnegoPodatnikaVAT", Dzien, "5250000016");
                db.WykonanieGrupoweZapis("G1", "StatusKontaBankowego", Dzien, "5250000015", "51109010140000000100000001");
                db.WykonanieGrupoweZapis("G1", "StatusKontaBankowego", Dzien, "5250000015", "PL54124010370000000200000003");
                db.WykonanieGrupoweZapis("G1", "StatusKontaBankowego", Dzien, "1130000045", "20105000020000000300000004");

                // The run returns 1 here, and returns 0 when the group is empty, as checked below.
                Assert.Equal(1, Unmanaged.WykonanieGrupowe(Serwer, Baza, Uzytkownik, Haslo, "G1"));

                Assert.Equal(CzynnyPodatnikStatus.Czynny, db.CzynnyPodatnikStatus(new NIP("5250000015"), Dzien));
                Assert.Equal(CzynnyPodatnikStatus.Zwolniony, db.CzynnyPodatnikStatus(new NIP("7770000028"), Dzien));
                // The NIP with the wrong check digit gets no stored status, yet the run still
                // returns 1.
                Assert.Null(db.CzynnyPodatnikStatus(new NIP("5250000016"), Dzien));
                Assert.Equal(RachunekBankowyStatus.JestNaLiscie, db.RachunekBankowyStatus(new NIP("5250000015"), new IBAN("51109010140000000100000001"), Dzien));
                // The three account checks give three different stored statuses: on the list, not
                // on the list, and absent from the register.
                Assert.Equal(RachunekBankowyStatus.NieJestNaLiscie, db.RachunekBankowyStatus(new NIP("5250000015"), new IBAN("54124010370000000200000003"), Dzien));
                Assert.Equal(RachunekBankowyStatus.BrakWRejestrze, db.RachunekBankowyStatus(new NIP("1130000045"), new IBAN("20105000020000000300000004"), Dzien));
                // Every processed entry leaves the queue.
                Assert.Equal(0L, db.ExecScalar<long>("Select Count(*) From dbo.WPVAT_WykonanieGrupowe"));
            }
            // A second run of the now empty group returns 0.
            Assert.Equal(0, Unmanaged.WykonanieGrupowe(Serwer, Baza, Uzytkownik, Haslo, "G1"));
        }

        [Fact]
        public void WykonanieGrupoweObejmujeWszystkiePorcjeKolejki()
        {
            // Random NIPs can repeat, so the expected buffer count below uses the number of
            // distinct values.
            var nipy = Enumerable.Range(0, 31).Select(_ => NIP.GetRandom().BasePlain).ToList();
            using (var db = Bufor())
            {
                nipy.ForEach(nip => db.WykonanieGrupoweZapis("G3", "StatusCzynnegoPodatnikaVAT", Dzien, nip));

                Assert.Equal(1, Unmanaged.WykonanieGrupowe(Serwer, Baza, Uzytkownik, Haslo, "G3"));

                Assert.Equal(0L, db.ExecScalar<long>("Select Count(*) From dbo.WPVAT_WykonanieGrupowe"));
                // Every queued NIP ends up with exactly one buffered status row.
                Assert.Equal((long)nipy.Distinct().Count(), db.ExecScalar<long>("Select Count(*) From dbo.WPVAT_CzynnyPodatnik"));
            }
        }

        [Fact]
        public void WykonanieGrupoweRachunkowUDostawcy()
        {
            // With UstawDostawceSystemu set to 1, both queued accounts are expected to be on the
            // list.
            Unmanaged.UstawDostawceSystemu(1);
            using (var db = Bufor())
            {
                db.WykonanieGrupoweZapis("G2", "StatusKontaBankowego", Dzien, "5250000015", "51109010140000000100000001");
                db.WykonanieGrupoweZapis("G2", "StatusKontaBankowego", Dzien, "6340000054", "20105000020000000300000004");

                Assert.Equal(1, Unmanaged.WykonanieGrupowe(Serwer, Baza, Uzytkownik, Haslo, "G2"));

                Assert.Equal(RachunekBankowyStatus.JestNaLiscie, db.RachunekBankowyStatus(new NIP("5250000015"), new IBAN("51109010140000000100000001"), Dzien));
                Assert.Equal(RachunekBankowyStatus.JestNaLiscie, db.RachunekBankowyStatus(new NIP("6340000054"), new IBAN("20105000020000000300000004"), Dzien));
            }
        }

        [Fact]
        public async Task DanePodatnikowDlaDwochNIPow()
        {
            // Calls the remote API directly and gets typed responses instead of result codes.
            using (var api = Unmanaged.SystemZdalny.APICaller())
            {
                // Data follows request order: entry 0 is the first NIP with two accounts, and
                // entry 1 is the second NIP, which is absent from the register.
                var odpowiedz = await api.DanePodatnikow(new Podmioty(new NIP("5250000015"), new NIP("1130000045")), Dzien);
                Assert.False(odpowiedz.IsNull);
                Assert.Equal("PRZYKŁADOWA SPÓŁKA Z OGRANICZONĄ ODPOWIEDZIALNOŚCIĄ", odpowiedz.Data[0].Nazwa);
                Assert.Equal(CzynnyPodatnikStatus.Czynny, odpowiedz.Data[0].StatusVAT);
                Assert.Equal(2, odpowiedz.Data[0].RachunkiBankowe.Count);
                Assert.Equal(CzynnyPodatnikStatus.BrakWRejestrze, odpowiedz.Data[1].StatusVAT);

                // A request mixing a valid NIP with one that has a wrong check digit still returns
                // data for the valid one, plus a single error mentioning WL-113.
                var statusy = await api.CzynnyPodatnikStatus(new Podmioty(new NIP("5250000015"), new NIP("5250000016")), Dzien);
                Assert.Equal(CzynnyPodatnikStatus.Czynny, statusy.Data[0].StatusVAT);
                Assert.Contains("WL-113", Assert.Single(statusy.Errors));
            }
        }

        [Fact]
        public void BledyZdalneDajaKodyIKomunikat()
        {
            // The remote rejection gives -5, keeps the message, and records the failed query with
            // the NIP in Kryterium1.
            Assert.Equal(-5, Unmanaged.StatusCzynnegoPodatnikaVAT(Serwer, Baza, Uzytkownik, Haslo, "5250000016", NaDzien, 1));
            Assert.Contains("WL-113", Unmanaged.OstatniKomunikatBledu());
            using (var db = Bufor())
                Assert.Equal(1L, db.ExecScalar<long>("Select Count(*) From dbo.WPVAT_NieudaneZapytanie Where Kryterium1 = @n", new System.Data.SqlClient.SqlParameter("@n", "5250000016")));

            Unmanaged.UstawDostawceSystemu(1);
            // With UstawDostawceSystemu at 1 and 0 as the last argument, the call gives -10, and
            // the NotSupportedException is kept as the inner exception of OstatniWyjatek.
            Assert.Equal(-10, Unmanaged.StatusCzynnegoPodatnikaVAT(Serwer, Baza, Uzytkownik, Haslo, "5250000015", NaDzien, 0));
            Assert.IsType<NotSupportedException>(Unmanaged.OstatniWyjatek.InnerException);

            Unmanaged.UstawDostawceSystemu(0);
            Unmanaged.UstawRodzajSystemu(-1);
            // With UstawRodzajSystemu at -1, this variable points at a local port 9 address, and
            // the call is expected to return -4.
            Environment.SetEnvironmentVariable("WPVAT_MinisterstwoFinansow_Nieistniejacy", "http://127.0.0.1:9/");
            try
            {
                Assert.Equal(-4, Unmanaged.StatusCzynnegoPodatnikaVAT(Serwer, Baza, Uzytkownik, Haslo, "5250000015", NaDzien, 0));
            }
            finally
            {
                // The variable belongs to the whole process, so it is cleared even when the
                // assertion fails, keeping it away from later tests.
                Environment.SetEnvironmentVariable("WPVAT_MinisterstwoFinansow_Nieistniejacy", null);
            }
        }
    }
}
