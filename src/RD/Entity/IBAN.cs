using System.Linq;

namespace PELSANIA.RALSAVEL.RD.Entity
{
    /// <summary>
    /// Numer rachunku bankowego: IBAN z kodem kraju albo 26-cyfrowy polski NRB.
    /// Obiekty są porównywane po numerze NRB, więc "PL61 1090 ..." i "611090..." to ten sam rachunek.
    /// </summary>
    public class IBAN : IDNumber<IBAN>
    {
        /// <summary>
        /// Konstruktor pustego numeru.
        /// </summary>
        public IBAN()
        {
        }

        /// <summary>
        /// Konstruktor numeru podanego tekstem.
        /// </summary>
        public IBAN(string iBAN) : base(iBAN)
        {
        }

        /// <summary>
        /// Konstruktor kopiujący.
        /// </summary>
        public IBAN(IBAN iBAN) : base(iBAN)
        {
        }

        /// <summary>
        /// Numer rachunku bez kodu kraju PL (dla polskiego rachunku 26 cyfr).
        /// </summary>
        public string NRBPlain => BasePlain.StartsWith("PL") ? BasePlain.Substring(2) : BasePlain;

        /// <inheritdoc/>
        protected override string Key => NRBPlain;

        /// <summary>
        /// Pełny IBAN: 26-cyfrowy numer otrzymuje kod kraju PL.
        /// </summary>
        private string PelnyIBAN => IsDigits(BasePlain, 26) ? "PL" + BasePlain : BasePlain;

        /// <inheritdoc/>
        public override bool Valid
        {
            get
            {
                var iban = PelnyIBAN;
                if (iban.Length < 15 || iban.Length > 34 || (iban.StartsWith("PL") && iban.Length != 28))
                    return false;
                if (!char.IsLetter(iban[0]) || !char.IsLetter(iban[1]) || !IsDigits(iban.Substring(2, 2), 2) || !iban.All(char.IsLetterOrDigit))
                    return false;
                return Modulo97(iban.Substring(4) + iban.Substring(0, 4)) == 1;
            }
        }

        /// <summary>
        /// Reszta z dzielenia przez 97 liczby, w której litery zastąpiono liczbami 10 (A) do 35 (Z).
        /// </summary>
        private static int Modulo97(string tekst)
        {
            int reszta = 0;
            foreach (var znak in tekst)
            {
                if (char.IsDigit(znak))
                    reszta = (reszta * 10 + (znak - '0')) % 97;
                else if (znak >= 'A' && znak <= 'Z')
                    reszta = (reszta * 100 + (znak - 'A' + 10)) % 97;
                else
                    return -1;
            }
            return reszta;
        }

        /// <summary>
        /// Losowy poprawny 26-cyfrowy numer polskiego rachunku.
        /// </summary>
        public static IBAN GetRandom()
        {
            var bban = Rnd.TextDigit(24, 24);
            var kontrolne = 98 - Modulo97(bban + "PL00");
            return new IBAN(kontrolne.ToString("00", System.Globalization.CultureInfo.InvariantCulture) + bban);
        }
    }
}
