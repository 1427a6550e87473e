/*
 * Builds an MF REST search for a list of REGON numbers as of a given date. Each number's BasePlain
 * form goes comma-joined into the single {regons} path segment. The base EndPoint is parameterised
 * with EntryListResponse, EntryList and Model.Exception.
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
    /// Sprawdza w MF dane podatnika po listach REGON.
    /// </summary>
    internal class EndPointSerachREGONs
        : EndPoint<EntryListResponse, EntryList, Model.Exception>
    {

        public IEnumerable<REGON> REGONs { get; }

        public override string Resource { get; } = @"/api/search/regons/{regons}";
        /// <summary>
        /// Accepts from one to thirty REGON numbers per request.
        /// </summary>
        public override IEndPointLimit Limit { get; } = new EndPointLimit(1, 30);

        public EndPointSerachREGONs(IEnumerable<REGON> rEGONs, DateTime naDzien)
            : base(naDzien)
        {
            REGONs = rEGONs;
        }

        public override void PrepareRequest(RestSharp.RestRequest restRequest)
        {
            base.PrepareRequest(restRequest);
            // REGONs is enumerated by each Count(), by the join and by ToString. The exception is
            // thrown before the segment is added, whether the list is empty or over the limit.
            if (!Limit.IsInRange(REGONs.Count()))
            {
                throw new System.Exception($@"Ilość REGON-ów {REGONs.Count()} w zapytaniu przekracza limit {Limit}!");
            }
            // Three numbers a, b and c give the segment "a,b,c".
            restRequest.AddUrlSegment(@"regons", string.Join(@",", REGONs.Select(n => n.BasePlain).ToArray()));
        }

        public override string ToString() => $@"{base.ToString()},REGONs={string.Join(@",", REGONs.Select(n => n.BasePlain).ToArray())}";

    }
}
