using PELSANIA.RALSAVEL.RD.WPVAT.API.Exceptions;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.Interfaces
{
	/// <summary>
	/// Interfejs odpowiedzi API.
	/// </summary>
	/// <typeparam name="TResult">Typ obietu, który należy zwrócić z Rest.</typeparam>
	internal interface IResponse<TResult> where TResult : IEntity
	{
		/// <summary>
		/// Wyjątek.
		/// </summary>
		IRemoteException Exception { get; set; }

		/// <summary>
		/// Wynik.
		/// </summary>
		TResult Result { get; set; }
	}
}
