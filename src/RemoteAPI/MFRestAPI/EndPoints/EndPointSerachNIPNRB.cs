/*
 * Builds one MF REST call that checks a NIP together with a bank account number as of the date
 * passed to the base. The base EndPoint is parameterised with EntityCheckResponse, EntityCheck and
 * Model.Exception. PrepareRequest lets the base set up the request, rejects a blank NIP or
 * account, then fills the {nip} and {bank-account} placeholders.
 */
using PELSANIA.RALSAVEL.RD.Entity;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.Interfaces;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.MFRestAPI.Model;
using RestSharp;
using System;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.MFRestAPI.EndPoints
{

    /// <summary>
    /// Sprawdza w MF dane podatnika po NIP i NRB.
    /// </summary>
    internal class EndPointSerachNIPNRB
        : EndPoint<EntityCheckResponse, EntityCheck, Model.Exception>
    {

        public NIP NIP { get; }
        public IBAN IBAN { get; }

        /// <summary>
        /// The placeholder names must match the AddUrlSegment calls in PrepareRequest.
        /// </summary>
        public override string Resource { get; } = @"/api/check/nip/{nip}/bank-account/{bank-account}";
        public override IEndPointLimit Limit { get; } = new EndPointLimit(1, 1);

        public EndPointSerachNIPNRB(NIP nIP, IBAN iBAN, DateTime naDzien)
            : base(naDzien)
        {
            NIP = nIP;
            IBAN = iBAN;
        }

        public override void PrepareRequest(RestRequest restRequest)
        {
            base.PrepareRequest(restRequest);
            // Validation runs only when the one-item limit reports ExactlyExpected(1).
            if (Limit.ExactlyExpected(1))
            {
                // The NIP is checked and sent in its BasePlain form, and the account in its
                // NRBPlain form. Whitespace-only values count as missing and throw before any
                // segment is added.
                if (string.IsNullOrWhiteSpace(NIP.BasePlain))
                {
                    throw new System.Exception(@"W zapytaniu nie podano numeru NIP!");
                }
                if (string.IsNullOrWhiteSpace(IBAN.NRBPlain))
                {
                    throw new System.Exception(@"W zapytaniu nie podano numeru rachunku bankowego!");
                }
            }
            restRequest.AddUrlSegment(@"nip", NIP.BasePlain);
            restRequest.AddUrlSegment(@"bank-account", IBAN.NRBPlain);
        }

        /// <summary>
        /// Appends NIP and IBAN to the base description.
        /// </summary>
        public override string ToString() => $@"{base.ToString()},NIP={NIP},IBAN={IBAN}";

    }
}
