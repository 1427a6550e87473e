namespace PELSANIA.RALSAVEL.RD.WPVAT.API.ExportAPI.Enumerators
{
	/// <summary>
	/// Kod błędu biblioteki eksportu.
	/// </summary>
	public enum KodyBledow
	{
		/// <summary>
		/// Błąd odczytu danych z bazy SQL.
		/// </summary>
		BladSQL = -3,

		/// <summary>
		/// Błąd odczytu/zapisu informacji z Internetu.
		/// </summary>
		BladHTTP = -4,

		/// <summary>
		/// Błąd REST wewnątrz protokołu zdalnego.
		/// </summary>
		BladREST = -5,

		/// <summary>
		/// Inny nieprzewidziany błąd wejścia/wyjścia.
		/// </summary>
		BladInny = -10
	}

	/// <summary>
	/// Status przetwarzania.
	/// </summary>
	public enum StatusPrzetwarzania
	{
		/// <summary>
		/// Obiekt został przetworzony i zwrócono odpowiednie wyniki.
		/// </summary>
		Przetworzono = 1
	}
}
