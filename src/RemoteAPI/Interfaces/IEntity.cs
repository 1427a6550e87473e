using PELSANIA.RALSAVEL.RD.WPVAT.API.Entities;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.Interfaces
{
	/// <summary>
	/// Interfejs obiektów podstawowych wykorzystywanych jako wyniki zapytań do endpoint API.
	/// <para/> UWAGA! Wszystkie obiekty powinny zostać odpowiednio wypełnione ustawieniami krytycznymi:
	/// <list type="bullet">
	/// <item>[XmlRoot("Podmiot", IsNullable = false)]</item>
	/// <item>[DebuggerDisplay("{ToString(),nq}")]</item>
	/// </list>
	/// </summary>
	internal interface IEntity
	{
		/// <summary>
		/// Identyfikator zapytania.
		/// </summary>
		string RequestId { get; set; }

		/// <summary>
		/// Generuje spis właściwości obiektu w postaci tekstu.
		/// </summary>
		/// <returns>Spis właściwości w postaci tekstu.</returns>
		string ToString();
	}
}
