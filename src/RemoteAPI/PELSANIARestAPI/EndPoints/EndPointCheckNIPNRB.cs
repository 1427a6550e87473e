/*
 * Builds a GET call to the PELSANIA REST API that checks one NIP together with one bank account
 * number as of a given date. The response is typed as RootObject holding a single Result.
 * PrepareRequest lets the base set up the request, rejects a blank NIP or account, fills the {nip}
 * and {bankAccount} placeholders, and adds the AccessToken header.
 */
using PELSANIA.RALSAVEL.RD.Entity;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.PELSANIARestAPI.Model;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.Interfaces;
using RestSharp;
using System;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.PELSANIARestAPI.EndPoints
{
    /// <summary>
    /// Sprawdza w MF dane podatnika po NIP i NRB.
    /// </summary>
    internal class EndPointCheckNIPNRB
        : EndPoint<RootObject, Result, Model.Exception>
    {

        public NIP NIP { get; }
        public IBAN IBAN { get; }

        /// <summary>
        /// This placeholder is spelled bankAccount, while the MF endpoints use bank-account. The
        /// AddUrlSegment name below must match it.
        /// </summary>
        public override string Resource { get; } = @"/api/Check/nip/{nip}/bank-account/{bankAccount}";
        public override IEndPointLimit Limit { get; } = new EndPointLimit(1, 1);

        public EndPointCheckNIPNRB(NIP nIP, IBAN iBAN, DateTime naDzien)
            : base(naDzien)
        {
            NIP = nIP;
            IBAN = iBAN;
        }

        public override void PrepareRequest(RestSharp.RestRequest restRequest)
        {
            base.PrepareRequest(restRequest);
            // Validation runs only when the one-item limit reports ExactlyExpected(1). A null,
            // empty or whitespace NIP BasePlain or IBAN NRBPlain then throws before anything is
            // added.
            if (Limit.ExactlyExpected(1))
            {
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
            restRequest.AddUrlSegment(@"bankAccount", IBAN.NRBPlain);
            // The header is added after the segments, in the same way as in EndPointCheckMulti.
            restRequest.AddHeader(@"AccessToken", @"YOUR_ACCESS_TOKEN");
        }

        public override string ToString() => $@"{base.ToString()},NIP={NIP},IBAN={IBAN}";

    }
}
