/*
 * Holds the data of the person or entity that makes a query, keeping PESEL and NIP both as objects
 * and as text properties for XML serialization. The text properties read and write straight
 * through to the objects, so those objects must never be null. The constructors copy another
 * instance, take separate values, or convert an EntityPerson, and each gives the new instance its
 * own PESEL and NIP objects. FillRandom replaces every field with test data.
 */
using PELSANIA.RALSAVEL.RD.Entity;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Extensions;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Interfaces;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.MFRestAPI.Model;
using System;
using System.Xml.Serialization;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.Entities
{
	/// <summary>
	/// Dane osoby lub podmiotu składający zapytanie.
	/// </summary>
	public class OsobaPodmiot : IRandomizable
	{
		/// <summary>
		/// W przypadku weryfikacji rachunku bankowego przez podatnika VAT, jego nazwa lub imię i nazwisko.
		/// Pole nieobowiązkowe.
		/// </summary>
		public string Imie { get; set; }

		/// <summary>
		/// W przypadku weryfikacji rachunku bankowego przez podatnika VAT, jego nazwa lub imię i nazwisko.
		/// Pole nieobowiązkowe.
		/// </summary>
		public string Nazwisko { get; set; }

		/// <summary>
		/// Podatnik VAT weryfikujący rachunek bankowy musi jednoznacznie zidentyfikować się poprzez podanie nr NIP lub nr PESEL.
		/// Obiekt PESEL.
		/// </summary>
		[XmlIgnore]
		public PESEL PESEL { get; set; } = new PESEL();

		/// <summary>
		/// Nr PESEL w postaci tekstu.
		/// </summary>
		[XmlElement("PESEL")]
		public string PESELText
		{
			// The serializer writes no PESEL element when this returns null, which is what
			// NullIfEmpty is used for on the plain text.
			get => PESEL.BasePlain.NullIfEmpty();
			// The setter changes the existing PESEL object in place instead of creating one, so
			// deserialization depends on the property initializer; if PESEL were set to null, this
			// would throw NullReferenceException.
			set => PESEL.BasePlain = value;
		}

		/// <summary>
		/// Podatnik VAT weryfikujący rachunek bankowy musi jednoznacznie zidentyfikować się poprzez podanie nr NIP lub nr PESEL.
		/// Obiekt NIP.
		/// </summary>
		[XmlIgnore]
		public NIP NIP { get; set; } = new NIP();

		/// <summary>
		/// Nr NIP w postaci tekstu.
		/// </summary>
		[XmlElement("NIP")]
		public string NIPText
		{
			// Same pattern as PESELText: the text comes from NIP.BasePlain, and a null result
			// leaves the NIP element out of the XML.
			get => NIP.BasePlain.NullIfEmpty();
			set => NIP.BasePlain = value;
		}

		/// <summary>
		/// W przypadku weryfikacji rachunku bankowego przez podatnika VAT, jego nazwa lub imię i nazwisko.
		/// </summary>
		public string NazwaPodmiotu { get; set; }

		/// <summary>
		/// Konstruktor.
		/// </summary>
		public OsobaPodmiot()
		{ }

		/// <summary>
		/// Konstruktor kopiujący.
		/// </summary>
		/// <param name="osobaPodmiot">Obiekt z którego kopiowane są właściwości.</param>
		public OsobaPodmiot(OsobaPodmiot osobaPodmiot)
		{
			// A null source throws at once instead of failing on the first property read.
			if (osobaPodmiot == null) throw new ArgumentNullException(nameof(osobaPodmiot));
			Imie = osobaPodmiot.Imie;
			Nazwisko = osobaPodmiot.Nazwisko;
			// New PESEL and NIP objects are built rather than sharing the source's, because the
			// text setters change these objects in place and would otherwise change both
			// instances.
			PESEL = new PESEL(osobaPodmiot.PESEL);
			NIP = new NIP(osobaPodmiot.NIP);
			NazwaPodmiotu = osobaPodmiot.NazwaPodmiotu;
		}

		/// <summary>
		/// Konstruktor inicjujący.
		/// </summary>
		/// <param name="imie">Imię.</param>
		/// <param name="nazwisko">Nazwisko.</param>
		/// <param name="pESEL">Obiekt klasy PESEL.</param>
		/// <param name="nIP">Obiekt klasy NIP.</param>
		/// <param name="nazwaPodmiotu">Nazwa podmiotu.</param>
		public OsobaPodmiot(string imie, string nazwisko, PESEL pESEL, NIP nIP, string nazwaPodmiotu)
		{
			// Nothing is checked here, so null strings are stored as given; only PESEL and NIP are
			// wrapped in new objects.
			Imie = imie;
			Nazwisko = nazwisko;
			PESEL = new PESEL(pESEL);
			NIP = new NIP(nIP);
			NazwaPodmiotu = nazwaPodmiotu;
		}

		/// <summary>
		/// Konwerter.
		/// </summary>
		/// <param name="entityPerson">Obiekt z którego dane są odczytywane.</param>
		public OsobaPodmiot(EntityPerson entityPerson)
		{
			// Maps FirstName, LastName, Pesel, Nip and CompanyName onto the query fields; a null
			// entity throws ArgumentNullException.
			if (entityPerson == null) throw new ArgumentNullException(nameof(entityPerson));
			Imie = entityPerson.FirstName;
			Nazwisko = entityPerson.LastName;
			PESEL = new PESEL(entityPerson.Pesel);
			NIP = new NIP(entityPerson.Nip);
			NazwaPodmiotu = entityPerson.CompanyName;
		}

		/// <summary>
		/// Pobiera dane losowe.
		/// </summary>
		public void FillRandom()
		{
			// PESEL and NIP are replaced by new objects from GetRandom, so any reference to the
			// old objects taken before this call no longer follows this instance.
			Imie = Rnd.TextAlpha(60);
			Nazwisko = Rnd.TextAlpha(160);
			PESEL = PESEL.GetRandom();
			NIP = NIP.GetRandom();
			NazwaPodmiotu = Rnd.TextAlpha(255);
		}

		/// <summary>
		/// Zwraca tekstową reprezentację obiektu.
		/// </summary>
		/// <returns>Dane w postaci tekstu.</returns>
		public override string ToString() => $"Imie:{Imie},Nazwisko:{Nazwisko},PESEL:{PESEL},NIP:{NIP},Nazwa podmiotu:{NazwaPodmiotu}";
	}
}
