using PELSANIA.RALSAVEL.RD.WPVAT.API.Exceptions;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.Interfaces
{
	/// <summary>
	/// Interfejs wyjątków.
	/// </summary>
	public interface IRemoteException
	{
		/// <summary>
		/// Konwerter.
		/// </summary>
		/// <returns>Wynikowy wyjątek.</returns>
		RestException ToRestException();
	}
}
