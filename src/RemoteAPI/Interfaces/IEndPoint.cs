using RestSharp;
using System;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.Interfaces
{
	/// <summary>
	/// Interfejs konfiguracji żądań do endpoint API.
	/// </summary>
	internal interface IEndPoint
	{
		/// <summary>
		/// Informacja o zakończeniu adresu URL zasobu, z którym wykonywane jest zapytanie.
		/// </summary>
		string Resource { get; }

		/// <summary>
		/// Metoda wykonania zapytania.
		/// </summary>
		Method Method { get; }

		/// <summary>
		/// Informacja o typie zwracanych danych.
		/// </summary>
		Type ResponseType { get; }

		/// <summary>
		/// Identyfikator żądania.
		/// </summary>
		string RequestID { get; }

		/// <summary>
		/// Limity serii tej samej akcji.
		/// </summary>
		IEndPointLimit Limit { get; }

		/// <summary>
		/// Metoda przygotowująca żądanie do wysłania.
		/// </summary>
		/// <param name="restRequest">Madel żądania strony klienta protokołu REST.</param>
		void PrepareRequest(RestRequest restRequest);

		/// <summary>
		/// Generuje spis właściwości obiektu w postaci tekstu.
		/// </summary>
		/// <returns>Spis właściwości w postaci tekstu.</returns>
		string ToString();
	}
}
