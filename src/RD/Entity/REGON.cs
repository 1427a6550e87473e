namespace PELSANIA.RALSAVEL.RD.Entity
{
    /// <summary>
    /// Numer REGON (9 lub 14 cyfr, ostatnia kontrolna).
    /// </summary>
    public class REGON : IDNumber<REGON>
    {
        private static readonly int[] Wagi9 = { 8, 9, 2, 3, 4, 5, 6, 7 };
        private static readonly int[] Wagi14 = { 2, 4, 8, 5, 0, 9, 7, 3, 6, 1, 2, 4, 8 };

        /// <summary>
        /// Konstruktor pustego numeru.
        /// </summary>
        public REGON()
        {
        }

        /// <summary>
        /// Konstruktor numeru podanego tekstem.
        /// </summary>
        public REGON(string rEGON) : base(rEGON)
        {
        }

        /// <summary>
        /// Konstruktor kopiujący.
        /// </summary>
        public REGON(REGON rEGON) : base(rEGON)
        {
        }

        /// <summary>
        /// Pełny numer REGON (wszystkie jego 9 lub 14 cyfr) bez separatorów.
        /// </summary>
        public string FullPlain => BasePlain;

        /// <inheritdoc/>
        public override bool Valid =>
            IsDigits(BasePlain, 9, 14) && CyfraKontrolna(BasePlain, BasePlain.Length == 9 ? Wagi9 : Wagi14) == BasePlain[BasePlain.Length - 1] - '0';

        private static int CyfraKontrolna(string cyfry, int[] wagi) => WeightedSum(cyfry, wagi) % 11 % 10;

        /// <summary>
        /// Losowy poprawny 9-cyfrowy numer REGON.
        /// </summary>
        public static REGON GetRandom()
        {
            var cyfry = Rnd.TextDigit(8, 8);
            return new REGON(cyfry + CyfraKontrolna(cyfry, Wagi9));
        }
    }
}
