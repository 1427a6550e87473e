/*
 * A list of query parties whose constructors both pass through Assign, which empties the list and
 * then adds a new OsobaPodmiot for each source item. The list therefore never shares item objects
 * with its source. FillRandom likewise empties the list before filling it with random entries.
 */
using PELSANIA.RALSAVEL.RD.Entity;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Extensions;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Interfaces;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.MFRestAPI.Model;
using System.Collections.Generic;
using System.Diagnostics;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.Entities
{
	/// <summary>
	/// Dane osób lub podmiotów składających zapytanie.
	/// </summary>
	[DebuggerDisplay("{ToString(),nq}")]
	public class OsobyPodmioty : List<OsobaPodmiot>, IRandomizable
	{
		/// <summary>
		/// Konstruktor.
		/// </summary>
		public OsobyPodmioty() : base()
		{ }

		/// <summary>
		/// Konstruktor kopiujący.
		/// </summary>
		/// <param name="osobyPodmioy">Obiekt z którego dane są kopiowane.</param>
		public OsobyPodmioty(OsobyPodmioty osobyPodmioy) : this()
		{
			// Items are rebuilt through the OsobaPodmiot copy constructor, so changing a copied
			// item leaves the source list untouched.
			Assign(osobyPodmioy);
		}

		/// <summary>
		/// Konwerter.
		/// </summary>
		/// <param name="entityPeople">Obiekt z którego dane są odczytywane.</param>
		public OsobyPodmioty(List<EntityPerson> entityPeople) : this()
		{
			Assign(entityPeople);
		}

		/// <summary>
		/// Inicjalizuje właściwości obiektu wartościami z innego obiektu.
		/// </summary>
		/// <param name="osobyPodmioy">Obiekt z którego dane są kopiowane.</param>
		public void Assign(OsobyPodmioty osobyPodmioy)
		{
			// Clearing first makes Assign a replacement rather than an append; a null source
			// leaves the list empty without throwing.
			Clear();
			osobyPodmioy?.ForEach(p => Add(new OsobaPodmiot(p)));
		}

		/// <summary>
		/// Konwerter.
		/// </summary>
		/// <param name="entityPeople">Obiekt z którego dane są odczytywane.</param>
		public void Assign(List<EntityPerson> entityPeople)
		{
			Clear();
			// A null element in entityPeople throws ArgumentNullException from the OsobaPodmiot
			// converter, and items added before it stay in the list.
			entityPeople?.ForEach(p => Add(new OsobaPodmiot(p)));
		}

		/// <summary>
		/// Pobiera dane losowe.
		/// </summary>
		public void FillRandom()
		{
			// Earlier entries are dropped, so repeated calls never grow the list.
			Clear();
			for (int i = 1, ilosc = Rnd.Integer(1, 10); i <= ilosc; i++)
			{
				// Each entry is a separate object filled by its own FillRandom.
				OsobaPodmiot osobaPodmiot = new OsobaPodmiot();
				osobaPodmiot.FillRandom();
				Add(osobaPodmiot);
			}
		}

		/// <summary>
		/// Zwraca tekstową reprezentację obiektu.
		/// </summary>
		/// <returns>Dane w postaci tekstu.</returns>
		public override string ToString() => this.MembersValues();
	}
}
