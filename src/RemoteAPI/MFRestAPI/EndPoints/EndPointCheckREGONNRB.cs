/*
 * Builds one MF REST call that checks a REGON number together with a bank account number as of the
 * date passed to the base. The base EndPoint is parameterised with EntityCheckResponse,
 * EntityCheck and Model.Exception. PrepareRequest lets the base set up the request first, then
 * checks both identifiers, then fills the two URL placeholders.
 */
using PELSANIA.RALSAVEL.RD.Entity;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.Interfaces;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.MFRestAPI.Model;
using RestSharp;
using System;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.MFRestAPI.EndPoints
{
    /// <summary>
    /// Sprawdza w MF dane podatnika po REGON i NRB.
    /// </summary>
    internal class EndPointCheckREGONNRB
        : EndPoint<EntityCheckResponse, EntityCheck, Model.Exception>
    {

        public REGON REGON { get; }
        public IBAN IBAN { get; }

        /// <summary>
        /// The {regon} and {bank-account} placeholders are filled by AddUrlSegment in
        /// PrepareRequest, so a name changed here must also be changed there.
        /// </summary>
        public override string Resource { get; } = @"/api/check/regon/{regon}/bank-account/{bank-account}";
        /// <summary>
        /// Sets the allowed range to one item; PrepareRequest validates only when
        /// ExactlyExpected(1) holds on this limit.
        /// </summary>
        public override IEndPointLimit Limit { get; } = new EndPointLimit(1, 1);

        public EndPointCheckREGONNRB(REGON rEGON, IBAN iBAN, DateTime naDzien)
            : base(naDzien)
        {
            REGON = rEGON;
            IBAN = iBAN;
        }

        public override void PrepareRequest(RestSharp.RestRequest restRequest)
        {
            // The base runs first, so its setup is in place before validation can throw and before
            // the segments are added.
            base.PrepareRequest(restRequest);
            if (Limit.ExactlyExpected(1))
            {
                // A REGON that is null, empty or whitespace in its FullPlain form is rejected as
                // missing. This is the same form that goes into the URL.
                if (string.IsNullOrWhiteSpace(REGON.FullPlain))
                {
                    throw new System.Exception(@"W zapytaniu nie podano numeru REGON!");
                }
                if (string.IsNullOrWhiteSpace(IBAN.NRBPlain))
                {
                    throw new System.Exception(@"W zapytaniu nie podano numeru rachunku bankowego!");
                }
            }
            restRequest.AddUrlSegment(@"regon", REGON.FullPlain);
            restRequest.AddUrlSegment(@"bank-account", IBAN.NRBPlain);
        }

        /// <summary>
        /// Appends both identifiers to the base description.
        /// </summary>
        public override string ToString() => $@"{base.ToString()},REGON={REGON},IBAN={IBAN}";

    }
}
