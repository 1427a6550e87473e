using PELSANIA.RALSAVEL.RD.Entity;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Enumerators;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Extensions;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Interfaces;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.PELSANIARestAPI.Model;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.MFRestAPI.Model;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.Entities
{
    [DebuggerDisplay("{ToString(),nq}")]
    public class Podmioty : List<Podmiot>, IRandomizable
    {
        /// <summary>
        /// Lista identyfikatorów NIP zawartych w podmiotach. 
        /// </summary>
        public List<NIP> NIPs => this.Select(p => p.NIP).ToList();

        /// <summary>
        /// Lista identyfikatorów IBAN zawartych w rachunkach bankowych podmiotów tej kolekcji.
        /// </summary>
        public List<IBAN> IBANs => this.Select(p => p.RachunkiBankowe).SelectMany(r => r.IBANs).ToList();

        /// <summary>
        /// <see cref="Podmioty"/>
        /// </summary>
        public Podmioty() : base()
        {
        }

        /// <summary>
        /// <see cref="Podmioty"/>
        /// </summary>
        public Podmioty(Podmioty podmioty) : this()
        {
            podmioty?.ForEach(p => Add(new Podmiot(p)));
        }

        /// <summary>
        /// <see cref="Podmioty"/>
        /// </summary>
        public Podmioty(params Podmiot[] podmioty) : this()
        {
            podmioty.ToList().ForEach(p => Add(new Podmiot(p)));
        }

        /// <summary>
        /// <see cref="Podmioty"/>
        /// </summary>
        public Podmioty(params NIP[] nIPy) : this()
        {
            nIPy.ToList().ForEach(n => Add(new Podmiot(n, null)));
        }
        /// <summary>
        /// Tworzy listę podmiotów reprezentowanych przez wpisane.
        /// </summary>
        public Podmioty(List<RemoteAPI.MFRestAPI.Model.Entity> entities) : this()
        {
            entities?.ForEach(e => Add(new Podmiot(e)));
        }

        /// <summary>
        /// Dodaje nowego podmiot lub aktualizuje istniejący podmiot o rachunek bankowy
        /// </summary>
        /// <param name="nIP">IDentyfikator NIP podmiotu</param>
        /// <param name="iBAN">Rachunek bankowy podmiotu</param>
        /// <returns>Dodany podmiot lub istniejący</returns>
        public Podmiot AddOrUpdate(NIP nIP, IBAN iBAN)
        {
            var podmiot = this.FirstOrDefault(p => p.NIP == nIP);
            var rachunek = new RachunekBankowy(iBAN, null);
            if (podmiot == null)
            {
                podmiot = new Podmiot(nIP, null, rachunek);
                Add(podmiot);
            }
            if (!podmiot.RachunkiBankowe.Contains(rachunek))
                podmiot.RachunkiBankowe.Add(rachunek);
            return podmiot;
        }

        /// <summary>
        /// Aktualizuje statusy VAT oraz rachunków bankowych ze zwróconych odpowiedzi
        /// </summary>
        /// <param name="entities">Odpowiedzi</param>
        /// <param name="tylkoRachunkiBankowe">Aktualizuj tylko rachunki bankowe. Statusy pozostałych danych będą usunięte</param>
        /// <param name="compare">Komparator sprawdzający czy odpowiedź odnosi się do podmiotu</param>
        public void Update(List<RemoteAPI.MFRestAPI.Model.Entity> entities, bool tylkoRachunkiBankowe, System.Func<RemoteAPI.MFRestAPI.Model.Entity, Podmiot, bool> compare)
        {
            SetStatusy(CzynnyPodatnikStatus.BrakWRejestrze);
            ForEach(podmiot =>
            {
                if (tylkoRachunkiBankowe)
                    podmiot.RachunkiBankowe.SetStatusy(RachunekBankowyStatus.BrakWRejestrze);
                var odpowiedź = entities.FirstOrDefault(e => compare(e, podmiot));
                if (odpowiedź != null)
                {
                    if (tylkoRachunkiBankowe)
                        podmiot.RachunkiBankowe.UpdateStatusy(odpowiedź);
                    else
                        podmiot.Assign(odpowiedź);
                }
            });
        }

		/// <summary>
		/// Aktualizuje statusy VAT oraz rachunków bankowych ze zwróconych odpowiedzi
		/// </summary>
		/// <param name="customers">Odpowiedzi</param>
		/// <param name="tylkoRachunkiBankowe">Aktualizuj tylko rachunki bankowe. Statusy pozostałych danych będą usunięte</param>
		/// <param name="compare">Komparator sprawdzający czy odpowiedź odnosi się do podmiotu</param>
		public void Update(CustomerList customers, bool tylkoRachunkiBankowe, System.Func<Customer, Podmiot, bool> compare)
		{
			SetStatusy(CzynnyPodatnikStatus.BrakWRejestrze);
			ForEach(podmiot =>
			{
				if (tylkoRachunkiBankowe)
					podmiot.RachunkiBankowe.SetStatusy(RachunekBankowyStatus.BrakWRejestrze);
				var odpowiedź = customers.FirstOrDefault(c => compare(c, podmiot));
				if (odpowiedź != null)
				{
					if (tylkoRachunkiBankowe)
						podmiot.RachunkiBankowe.UpdateStatusy(odpowiedź);
					else
						podmiot.Assign(odpowiedź);
				}
			});
		}

		/// <summary>
		/// Czyści statusy VAT zawarte w wszystkich podmiotach
		/// </summary>
		public void ClearStatusy() => ForEach(p => p.StatusVAT = null);

        /// <summary>
        /// Zmiana statusów VAT
        /// </summary>
        /// <param name="status">Na jaki status zmienić</param>
        public void SetStatusy(CzynnyPodatnikStatus status) => ForEach(p => p.StatusVAT = status);

        /// <summary>
        /// Wypełnia obiekt losowymi danymi
        /// </summary>
        public void FillRandom()
        {
            Clear();
            for (int i = 1, ilosc = Rnd.Integer(1, 10); i <= ilosc; i++)
            {
                var podmiot = new Entities.Podmiot();
                podmiot.FillRandom();
                Add(podmiot);
            }
        }

        /// <inheritdoc/>
        public override string ToString() => this.MembersValues();
    }
}
