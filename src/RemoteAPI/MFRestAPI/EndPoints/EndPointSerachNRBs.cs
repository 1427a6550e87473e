/*
 * Builds an MF REST search for a list of bank account numbers as of a given date. All NRBPlain
 * values go comma-joined into the single {bank-accounts} path segment. The base EndPoint is
 * parameterised with EntryListResponse, EntryList and Model.Exception.
 */
using PELSANIA.RALSAVEL.RD.Entity;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.Interfaces;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.MFRestAPI.Model;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.MFRestAPI.EndPoints
{
    /// <summary>
    /// Sprawdza w MF dane podatnika po listach NRB (rachunków bankowych).
    /// </summary>
    internal class EndPointSerachNRBs
        : EndPoint<EntryListResponse, EntryList, Model.Exception>
    {

        public IEnumerable<IBAN> IBANs { get; }

        public override string Resource { get; } = @"/api/search/bank-accounts/{bank-accounts}";
        /// <summary>
        /// Accepts from one to thirty accounts per request. Longer lists have to be sent as several
        /// requests, for example after splitting them with EnumerableExtension.Split.
        /// </summary>
        public override IEndPointLimit Limit { get; } = new EndPointLimit(1, 30);

        public EndPointSerachNRBs(IEnumerable<IBAN> iBANs, DateTime naDzien)
            : base(naDzien)
        {
            IBANs = iBANs;
        }

        public override void PrepareRequest(RestSharp.RestRequest restRequest)
        {
            base.PrepareRequest(restRequest);
            // Count() enumerates IBANs again on each use, so a deferred sequence is evaluated
            // here, in the message and in the join. The exception is thrown before the segment is
            // added.
            if (!Limit.IsInRange(IBANs.Count()))
            {
                throw new System.Exception($@"Ilość NRB-ych {IBANs.Count()} w zapytaniu przekracza limit {Limit}!");
            }
            // Two accounts A and B give the segment "A,B".
            restRequest.AddUrlSegment(@"bank-accounts", string.Join(@",", IBANs.Select(i => i.NRBPlain).ToArray()));
        }

        public override string ToString() => $@"{base.ToString()},IBANs={string.Join(@",", IBANs.Select(i => i.NRBPlain).ToArray())}";

    }
}
