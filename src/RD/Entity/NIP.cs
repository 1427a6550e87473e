namespace PELSANIA.RALSAVEL.RD.Entity
{
    /// <summary>
    /// Numer identyfikacji podatkowej (10 cyfr, ostatnia kontrolna).
    /// </summary>
    public class NIP : IDNumber<NIP>
    {
        private static readonly int[] Wagi = { 6, 5, 7, 2, 3, 4, 5, 6, 7 };

        /// <summary>
        /// Konstruktor pustego numeru.
        /// </summary>
        public NIP()
        {
        }

        /// <summary>
        /// Konstruktor numeru podanego tekstem (dopuszczalne spacje, myślniki i przedrostek "PL").
        /// </summary>
        public NIP(string nIP) : base(nIP)
        {
        }

        /// <summary>
        /// Konstruktor kopiujący.
        /// </summary>
        public NIP(NIP nIP) : base(nIP)
        {
        }

        /// <inheritdoc/>
        protected override string Normalize(string number)
        {
            var numer = base.Normalize(number);
            return numer.StartsWith("PL") ? numer.Substring(2) : numer;
        }

        /// <inheritdoc/>
        public override bool Valid => IsDigits(BasePlain, 10) && CyfraKontrolna(BasePlain) == BasePlain[9] - '0';

        private static int CyfraKontrolna(string cyfry) => WeightedSum(cyfry, Wagi) % 11;

        /// <summary>
        /// Losowy poprawny numer NIP.
        /// </summary>
        public static NIP GetRandom()
        {
            string cyfry;
            do
                cyfry = Rnd.TextDigit(9, 9);
            while (CyfraKontrolna(cyfry) == 10);
            return new NIP(cyfry + CyfraKontrolna(cyfry));
        }
    }
}
