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
    /// <summary>
    /// Kolekcja rachunków bankowych
    /// </summary>
    [DebuggerDisplay("{ToString(),nq}")]
    public class RachunkiBankowe : List<RachunekBankowy>, IRandomizable
    {
        /// <summary>
        /// Lista identyfikatorów IBAN zawartych w rachunkach bankowych tej kolekcji.
        /// </summary>
        public List<IBAN> IBANs => this.Select(p => p.IBAN).ToList();

        /// <summary>
        /// <see cref="RachunkiBankowe"/>
        /// </summary>
        public RachunkiBankowe() : base()
        {
        }

        /// <summary>
        /// Zakopiuje rachunki do tablicy lokalnej
        /// </summary>
        public RachunkiBankowe(RachunkiBankowe rachunkiBankowe) : this() => Assign(rachunkiBankowe);

        /// <summary>
        /// Tworzy zestaw rachunków bankowych na podstawie rachunków ze zwróconych odpowiedzi
        /// </summary>
        public RachunkiBankowe(List<string> rachunki) : this() => Assign(rachunki);

        /// <summary>
        /// <see cref="RachunkiBankowe"/>
        /// </summary>
        public RachunkiBankowe(params RachunekBankowy[] rachunkiBankowe) : this() => Assign(rachunkiBankowe);

        /// <summary>
        /// Dodaje rachunki bankowe do tablicy lokalnej
        /// </summary>
        /// <param name="rachunkiBankowe">Dodajemy rachunki do tabeli lokalnej</param>
        public void AddRange(params RachunekBankowy[] rachunkiBankowe)
        {
            rachunkiBankowe.ToList().ForEach(r => Add(new RachunekBankowy(r)));
        }

        /// <summary>
        /// Kopiuje rachunki do tablicy lokalnej
        /// </summary>
        /// <param name="rachunkiBankowe">Kopiujemy rachunki do tabeli lokalnej</param>
        public void Assign(RachunkiBankowe rachunkiBankowe)
        {
            Clear();
            rachunkiBankowe?.ForEach(r => Add(new RachunekBankowy(r)));
        }
        /// <summary>
        /// Tworzy zestaw rachunków bankowych na podstawie rachunków ze zwróconych odpowiedzi
        /// </summary>
        /// <param name="rachunki">Rachunki ze zwróconych odpowiedzi</param>
        public void Assign(List<string> rachunki)
        {
            Clear();
            rachunki?.ForEach(r => Add(new RachunekBankowy(new IBAN(r), null)));
        }

        /// <summary>
        /// Kopiuje rachunki do tablicy lokalnej
        /// </summary>
        /// <param name="rachunkiBankowe">Kopiujemy rachunki do tabeli lokalnej</param>
        public void Assign(params RachunekBankowy[] rachunkiBankowe)
        {
            Clear();
            rachunkiBankowe.ToList().ForEach(r => Add(new RachunekBankowy(r)));
        }

        /// <summary>
        /// Czy zestaw zawiera rachunek bankowy o tym samym numerze IBAN
        /// </summary>
        public bool Contains(RachunekBankowy rachunekBankowy)
        {
            return this.FirstOrDefault(r => r.IBAN == rachunekBankowy.IBAN) != null;
        }

        /// <summary>
        /// Aktualizuje statusy rachunków ze zwróconych odpowiedzi 
        /// </summary>
        /// <param name="entity">Zwrócone odpowiedzi</param>
        public void UpdateStatusy(RemoteAPI.MFRestAPI.Model.Entity entity)
        {
            SetStatusy(RachunekBankowyStatus.NieJestNaLiscie);
            entity?.AccountNumbers.ForEach(account => { var rachunek = this.FirstOrDefault(r => r.IBAN == new IBAN(account)); if (rachunek != null) rachunek.Status = RachunekBankowyStatus.JestNaLiscie; });
        }

        /// <summary>
        /// Aktualizuje statusy rachunków ze zwróconych odpowiedzi 
        /// </summary>
        /// <param name="customer">Zwrócone odpowiedzi</param>
        public void UpdateStatusy(Customer customer)
        {
            var rachunek = this.FirstOrDefault(r => r.IBAN == new IBAN(customer._Customer.BankAccount));
            if (rachunek != null)
                rachunek.Status = RachunekBankowyStatus.JestNaLiscie;
        }

        /// <summary>
        /// Czyści statusy
        /// </summary>
        public void ClearStatusy() => ForEach(r => r.Status = null);

        /// <summary>
        /// Zmiana statusów
        /// </summary>
        /// <param name="status">Na jaki status zmienić</param>
        public void SetStatusy(RachunekBankowyStatus? status) => ForEach(r => r.Status = status);

        /// <summary>
        /// Wypełnia obiekt losowymi danymi
        /// </summary>
        public void FillRandom()
        {
            Clear();
            for (int i = 1, ilosc = Rnd.Integer(1, 10); i <= ilosc; i++)
            {
                var rachunek = new Entities.RachunekBankowy();
                rachunek.FillRandom();
                Add(rachunek);
            }
        }

        /// <inheritdoc/>
        public override string ToString() => this.MembersValues();
    }
}
