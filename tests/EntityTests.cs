/*
 * Exercises the identifier types and entity collections without touching the database: check-digit
 * validation of NIP, PESEL, REGON and IBAN, merging subjects by normalised NIP, mapping status
 * text to the enum, random filling, and the global settings in Unmanaged. Unlike the other test
 * classes this one does not derive from Wspolne, so no tables are cleared and no settings are
 * reset before these tests.
 */
using System.Linq;
using PELSANIA.RALSAVEL.RD.Entity;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Entities;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Enumerators;
using PELSANIA.RALSAVEL.RD.WPVAT.API.ExportAPI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.Tests
{
    public class EntityTests
    {
        [Fact]
        public void AddOrUpdateTrzymaJednegoPodatnikaDlaNIPuWpisanegoNaDwaSposoby()
        {
            var podmioty = new Podmioty();
            // The three spellings of one NIP merge into one subject. The first and third IBANs are
            // the same number in different formats, so the subject ends with two accounts, in
            // order of first appearance.
            podmioty.AddOrUpdate(new NIP("525-000-00-15"), new IBAN("PL51 1090 1014 0000 0001 0000 0001"));
            podmioty.AddOrUpdate(new NIP("PL 5250000015"), new IBAN("24109010140000000100000002"));
            podmioty.AddOrUpdate(new NIP("5250000015"), new IBAN("51109010140000000100000001"));

            var podmiot = Assert.Single(podmioty);
            Assert.Equal("5250000015", podmiot.NIP.BasePlain);
            Assert.Equal(new[] { "51109010140000000100000001", "24109010140000000100000002" }, podmiot.RachunkiBankowe.Select(r => r.IBAN.NRBPlain));
        }

        [Fact]
        public void CyfryKontrolneOdrozniajaNumeryPoprawneOdNiepoprawnych()
        {
            Assert.True(new NIP("525-000-00-15").Valid);
            // Differs from the valid NIP above only in the last digit.
            Assert.False(new NIP("5250000016").Valid);
            Assert.False(new NIP("5270000060").Valid); // suma modulo 11 równa 10
            // Nine digits, one short of a NIP.
            Assert.False(new NIP("525000001").Valid);
            Assert.True(new PESEL("44051401359").Valid);
            Assert.False(new PESEL("44051401358").Valid);
            Assert.True(new REGON("109000004").Valid);
            Assert.False(new REGON("109000005").Valid);
            // REGON is checked in both its 9-digit and 14-digit forms.
            Assert.True(new REGON("12345678512347").Valid);
            Assert.False(new REGON("12345678512346").Valid);
            Assert.True(new IBAN("51109010140000000100000001").Valid);
            Assert.True(new IBAN("PL51 1090 1014 0000 0001 0000 0001").Valid);
            // Only the check digits differ from the valid number, and the next number has 25
            // digits, one too few.
            Assert.False(new IBAN("52109010140000000100000001").Valid);
            Assert.False(new IBAN("5110901014000000010000000").Valid);
            // A null string yields an invalid NIP rather than an exception.
            Assert.False(new NIP((string)null).Valid);
        }

        [Fact]
        public void UstawieniaSystemuZwracajaKodINieZmieniajaSieDlaNieznanegoKodu()
        {
            // Each setter returns the value in force after the call. An unknown code such as 7
            // keeps the previous value, while -1 is accepted by UstawRodzajSystemu.
            Assert.Equal(1, Unmanaged.UstawDostawceSystemu(1));
            Assert.Equal(0, Unmanaged.UstawRodzajSystemu(0));
            Assert.Equal(1, Unmanaged.UstawDostawceSystemu(7));
            Assert.Equal(0, Unmanaged.UstawRodzajSystemu(7));
            Assert.Equal(-1, Unmanaged.UstawRodzajSystemu(-1));
            // Sets both values again at the end of the test.
            Assert.Equal(0, Unmanaged.UstawDostawceSystemu(0));
            Assert.Equal(1, Unmanaged.UstawRodzajSystemu(1));
        }

        [Fact]
        public void NieznanaNazwaStatusuNieDajeStatusu()
        {
            var podmiot = new Podmiot { StatusVATText = "Zwolniony" };
            Assert.Equal(CzynnyPodatnikStatus.Zwolniony, podmiot.StatusVAT);
            podmiot.StatusVATText = "Wykreslony";
            // A name with no matching enum member yields null rather than a default member.
            Assert.Null(podmiot.StatusVAT);
        }

        [Fact]
        public void FillRandomDajePoprawneNumery()
        {
            var podmiot = new Podmiot();
            podmiot.FillRandom();
            Assert.True(podmiot.NIP.Valid);
            Assert.True(podmiot.REGON.Valid);
            Assert.True(podmiot.PESEL.Valid);
            Assert.NotEmpty(podmiot.RachunkiBankowe);
            Assert.All(podmiot.RachunkiBankowe, r => Assert.True(r.IBAN.Valid));
        }
    }
}
