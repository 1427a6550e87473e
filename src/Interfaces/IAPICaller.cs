using PELSANIA.RALSAVEL.RD.Entity;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Entities;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Enumerators;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI;
using System;
using System.Threading.Tasks;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.Interfaces
{
	/// <summary>
	/// Interfejs aplikacyjny do wykonywania zapytań do zdalnych właściwości.
	/// </summary>
	public interface IAPICaller : IDisposable
	{
		/// <summary>
		/// Parametry systemu zdalnego.
		/// </summary>
		SystemZdalny SystemZdalny { get; }

		/// <summary>
		/// Sprawdza czy dany podmiot (podatnik podatku VAT) jest podatnikiem VAT i jego aktualne statusy bieżące.
		/// </summary>
		/// <param name="nIP">Nr NIP do sprawdzenia.</param>
		/// <param name="naDzien">Data, na którą chcemy uzyskać informację.</param>
		/// <returns>Statusy bieżące podatnika VAT.</returns>
		Task<APIResponse<Podmiot>> DanePodatnika(NIP nIP, DateTime naDzien);

        /// <summary>
        /// Sprawdza czy dany podmiot (podatnik podatku VAT) jest podatnikiem VAT i jego aktualne statusy bieżące.
        /// </summary>
        /// <param name="podmioty">Lista podmiotów do sprawdzenia.</param>
        /// <param name="naDzien">Data, na którą chcemy uzyskać informację.</param>
        /// <returns>Statusy bieżące podatnika VAT.</returns>
        Task<APIResponse<Podmioty>> DanePodatnikow(Podmioty podmioty, DateTime naDzien);

        /// <summary>
        /// Sprawdza czy dany podmiot (podatnik podatku VAT) jest podatnikiem VAT czynnym.
        /// </summary>
        /// <param name="nIP">Nr NIP do sprawdzenia.</param>
        /// <param name="naDzien">Data, na którą chcemy uzyskać informację.</param>
        /// <returns>Status bieżący podatnika VAT.</returns>
        Task<APIResponse<Nullable<CzynnyPodatnikStatus>>> CzynnyPodatnikStatus(NIP nIP, DateTime naDzien);

        /// <summary>
        /// Sprawdza czy dany podmiot (podatnik podatku VAT) jest podatnikiem VAT czynnym.
        /// </summary>
        /// <param name="podmioty">Lista podmiotów do sprawdzenia.</param>
        /// <param name="naDzien">Data, na którą chcemy uzyskać informację.</param>
        /// <returns>Statusy bieżące podatnika VAT.</returns>
        Task<APIResponse<Podmioty>> CzynnyPodatnikStatus(Podmioty podmioty, DateTime naDzien);

        /// <summary>
        /// Sprawdza na podstawie "Zaświadczenia o statusie rachunku w bazie podatnika" czy dany numer rachunku bankowego (IBAN) jest przypisany do podatnika VAT.
        /// </summary>
        /// <param name="nIP">Nr NIP do sprawdzenia.</param>
        /// <param name="iBAN">Nr IBAN (nr rachunku bankowego) do sprawdzenia.</param>
        /// <param name="naDzien">Data, na którą chcemy uzyskać informację.</param>
        /// <returns>Stan rachunku bankowego.</returns>
        Task<APIResponse<RachunekBankowyStan>> RachunekBankowyStatus(NIP nIP, IBAN iBAN, DateTime naDzien);

        /// <summary>
        /// Sprawdza na podstawie "Zaświadczenia o statusie rachunku w bazie podatnika" czy dany numer rachunku bankowego (IBAN) jest przypisany do podatnika VAT.
        /// </summary>
        /// <param name="podmioty">Lista podmiotow do sprawdzenia.</param>
        /// <param name="naDzien">Data, na którą chcemy uzyskać informację.</param>
        /// <returns>Statusy bieżące podatnika VAT.</returns>
        Task<APIResponse<Podmioty>> RachunekBankowyStatus(Podmioty podmioty, DateTime naDzien);
	}
}
