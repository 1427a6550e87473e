namespace PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.Interfaces
{
	/// <summary>
	/// Interfejs limitów serii zapytań do endpoint API.
	/// </summary>
	internal interface IEndPointLimit
	{
		/// <summary>
		/// Minimalna liczba elementów.
		/// </summary>
		int? MinNumberOfElements { get; }

		/// <summary>
		/// Maksymalna liczba elementów.
		/// </summary>
		int? MaxNumberOfElements { get; }

		/// <summary>
		/// Sprawdza czy ilość obiektów mieści się w limitach.
		/// </summary>
		/// <param name="count">Ilość obiektów.</param>
		/// <returns>Wartość logiczna.</returns>
		bool IsInRange(int count);

		/// <summary>
		/// Sprawdza czy ilość obiektów jest tak sama jak przewidywana.
		/// </summary>
		/// <param name="count">Ilość obiektów.</param>
		/// <returns>Wartość logiczna.</returns>
		bool ExactlyExpected(int count);
	}
}
