namespace PELSANIA.RALSAVEL.RD.WPVAT.API.Interfaces
{
	/// <summary>
	/// Interfejs obiektów, które można wypełnić danymi losowymi.
	/// </summary>
	public interface IRandomizable
	{
		/// <summary>
		/// Uzupełnia obiekt danymi losowymi.
		/// </summary>
		void FillRandom();
	}
}
