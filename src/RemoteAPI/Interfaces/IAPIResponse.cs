namespace PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.Interfaces
{
	/// <summary>
	/// Interfejs odpowiedzi pojedynczej z API.
	/// </summary>
	internal interface IAPIResponse
	{
		/// <summary>
		/// Identyfikator żądania.
		/// </summary>
		string RequestID { get; }

		/// <summary>
		/// Informacja, czy odpowiedź jest pusta.
		/// </summary>
		bool IsNull { get; }

		/// <summary>
		/// Przekazuje obiekt w postaci tekstu XML.
		/// </summary>
		/// <returns>Tekst XML.</returns>
		string ToXmlString();
	}
}
