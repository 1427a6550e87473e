using PELSANIA.RALSAVEL.RD.WPVAT.API.Attributes;
using System.Net;
using System.Xml.Serialization;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.Enumerators
{
	/// <summary>
	/// Kod rodzaju systemów zdalnych.
	/// </summary>
	public enum RodzajSystemu
	{
		/// <summary>
		/// Rodzaj systemu nieistniejący.
		/// </summary>
		[ServiceConfig(DostawcaSystemu.MinisterstwoFinansow, "https://www.vendor.example/WPVAT_Test/", SecurityProtocolType.Tls12, true)]
		[CertificateConfig(DostawcaSystemu.MinisterstwoFinansow, "vendor.example", "9bd7e5fb73675742a3c570e4ffc9e8cf623eaa05")]
		Nieistniejacy = -1,

		/// <summary>
		/// System testowy.
		/// </summary>
		[ServiceConfig(DostawcaSystemu.MinisterstwoFinansow, "https://wl-test.mf.gov.pl/", SecurityProtocolType.Tls12, true)]
		[ServiceConfig(DostawcaSystemu.SyvafenBusinessSolutions, "http://testserver.vendor.example:8000", SecurityProtocolType.Tls12, false)]
		[CertificateConfig(DostawcaSystemu.MinisterstwoFinansow, "wl-test.mf.gov.pl", "d4ecb0dde8db221f09e05025141caac4d6d8a194")]
		[CertificateConfig(DostawcaSystemu.SyvafenBusinessSolutions, "testserver.vendor.example", "03FB2E7D58B32F8A9084D61854EF2ECA1EB3E453")]
		Testowy = 0,

		/// <summary>
		/// System produkcyjny.
		/// </summary>
		[ServiceConfig(DostawcaSystemu.MinisterstwoFinansow, "https://wl-api.mf.gov.pl/", SecurityProtocolType.Tls12, true)]
		[CertificateConfig(DostawcaSystemu.MinisterstwoFinansow, "wl-api.mf.gov.pl", "d4ecb0dde8db221f09e05025141caac4d6d8a194")]
		Produkcyjny = 1
	}

	/// <summary>
	/// Status podatnika VAT - czynny.
	/// </summary>
	public enum CzynnyPodatnikStatus
	{
		/// <summary>
		/// Czynny.
		/// </summary>
		[XmlEnum("Czynny")]
		[RestEnumName("Czynny")]
		Czynny = 1,
        /// <summary>
        /// Zwolniony.
        /// </summary>
        [RestEnumName("Zwolniony")]
        [XmlEnum("Zwolniony")]
        Zwolniony = 0,
		/// <summary>
		/// Niezarejestrowany.
		/// </summary>
		[XmlEnum("Niezarejestrowany")]
		[RestEnumName("Niezarejestrowany")]
		Niezarejestrowany = -1,
		/// <summary>
		/// Brak w rejestrze.
		/// </summary>
		[XmlEnum("BrakWRejestrze")]
		BrakWRejestrze = -2,
	}

	/// <summary>
	/// Status rachunku bankowego.
	/// </summary>
	public enum RachunekBankowyStatus
	{
		/// <summary>
		/// Jest na liście - aktywny.
		/// </summary>
		[XmlEnum("JestNaLiscie")]
		[RestEnumName("Aktywny")]
		JestNaLiscie = 1,
		/// <summary>
		/// Nie jest na liście - nieaktywny
		/// </summary>
		[XmlEnum("NieJestNaLiscie")]
		[RestEnumName("Nieaktywny")]
		NieJestNaLiscie = 0,
		/// <summary>
		/// Brak w rejestrze.
		/// </summary>
		[XmlEnum("BrakWRejestrze")]
		BrakWRejestrze = -2,
	}

	/// <summary>
	/// Enumerator dostawców systemów zdalnych.
	/// </summary>
	public enum DostawcaSystemu
	{
		/// <summary>
		/// Ministerstwo Finansów.
		/// </summary>
		MinisterstwoFinansow,

		/// <summary>
		/// Dostawca oprogramowania.
		/// </summary>
        SyvafenBusinessSolutions
	}

	/// <summary>
	/// Status przetwarzania grupowego.
	/// </summary>
	public enum WykonanieGrupoweStatus
	{
		/// <summary>
		/// Elementy zostały przetworzone i zwrócono odpowiednie wynikj.
		/// </summary>
		Przetworzono = 1,

		/// <summary>
		/// Nie przetworzono żadnego elementu.
		/// </summary>
		NicNiePrzetworzono = 0,

		/// <summary>
		/// Wystąpił błąd protokołu komunikacji HTTP i/lub modelu REST.
		/// </summary>
		BledyHTTPiREST = -1
	}
}
