using PELSANIA.RALSAVEL.RD.Entity;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Enumerators;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Interfaces;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.Entities
{
    /// <summary>
    /// Właściwości skojarzone ze stanem rachunku
    /// </summary>
    public class RachunekBankowyStan : IRandomizable
    {
        /// <summary>
        /// Status rachunku (jeśli wyciągnięty)
        /// </summary>
        public RachunekBankowyStatus? Status { get; }
        /// <summary>
        /// Czy rachunek nie występuje w żadnym banku.
        /// </summary>
        public bool Wirtualny { get; }

        /// <summary>
        /// <see cref="RachunekBankowyStan"/>
        /// </summary>
        public RachunekBankowyStan()
        {

        }

        /// <summary>
        /// <see cref="RachunekBankowyStan"/>
        /// </summary>
        public RachunekBankowyStan(RachunekBankowyStatus? status, bool wirtualny = false)
        {
            Status = status;
            Wirtualny = wirtualny;
        }

        /// <summary>
        /// Wypełnia obiekt losowymi danymi
        /// </summary>
        public void FillRandom()
        {
        }
    }
}
