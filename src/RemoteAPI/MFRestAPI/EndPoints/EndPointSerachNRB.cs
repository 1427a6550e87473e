using PELSANIA.RALSAVEL.RD.Entity;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.Interfaces;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.MFRestAPI.Model;
using RestSharp;
using System;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.MFRestAPI.EndPoints
{
    /// <summary>
    /// Punkt dostępowy do wyszukiwania podmiotu po identyfikatorze rachunku bankowego
    /// </summary>
    class EndPointSerachNRB : EndPoint<EntityListResponse, EntityList, Model.Exception>
    {
        /// <summary>
        /// Identyfikator rachunku bankowego.
        /// </summary>
        public IBAN IBAN { get; }
        /// <inheritdoc/>
        public override string Resource { get; } = "/api/search/bank-account/{bank-account}";
        /// <inheritdoc/>
        public override IEndPointLimit Limit { get; } = new EndPointLimit(1, 1);

        /// <summary>
        /// <see cref="EndPointSerachNRB"/>
        /// </summary>
        public EndPointSerachNRB(IBAN iBAN, DateTime naDzien) : base(naDzien)
        {
            IBAN = iBAN;
        }

        /// <inheritdoc/>
        /// <exception cref="System.Exception">
        /// W zapytaniu nie podano numeru rachunku bankowego.
        /// </exception>
        public override void PrepareRequest(RestRequest restRequest)
        {
            base.PrepareRequest(restRequest);
            if (Limit.ExactlyExpected(1) && string.IsNullOrWhiteSpace(IBAN.NRBPlain))
                throw new System.Exception("W zapytaniu nie podano numeru rachunku bankowego!");
            restRequest.AddUrlSegment("bank-account", IBAN.NRBPlain);
        }

        /// <inheritdoc/>
        public override string ToString() => $"{base.ToString()},IBAN={IBAN}";
    }
}
