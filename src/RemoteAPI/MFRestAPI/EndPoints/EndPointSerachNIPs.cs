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
    /// Punkt dostępowy do wyszukiwania wielu podmiotów po numerze NIP
    /// </summary>
    class EndPointSerachNIPs : EndPoint<EntryListResponse, EntryList, Model.Exception>
    {
        /// <summary>
        /// Numery NIP karty podatkowe których są poszukiwane
        /// </summary>
        public System.Collections.Generic.IEnumerable<NIP> NIPs { get; }
        /// <inheritdoc/>
        public override string Resource { get; } = "/api/search/nips/{nips}";
        /// <inheritdoc/>
        public override IEndPointLimit Limit { get; } = new EndPointLimit(1, 30);

        /// <summary>
        /// <see cref="EndPointSerachNIPs"/>
        /// </summary>
        public EndPointSerachNIPs(IEnumerable<NIP> nIPs, DateTime naDzien) : base(naDzien)
        {
            NIPs = nIPs;
        }

        /// <inheritdoc/>
        /// <exception cref="System.Exception">
        /// W zapytaniu przekroczono dozwoloną ilość NIP-ów.
        /// </exception>
        public override void PrepareRequest(RestRequest restRequest)
        {
            base.PrepareRequest(restRequest);
            if (!Limit.IsInRange(NIPs.Count()))
                throw new System.Exception($"Ilość NIP-ów {NIPs.Count()} w zapytaniu przekracza limit {Limit}!");
            restRequest.AddUrlSegment("nips", string.Join(",", NIPs.Select(n => n.BasePlain).ToArray()));
        }

        /// <inheritdoc/>
        public override string ToString() => $"{base.ToString()},NIPs={string.Join(",", NIPs.Select(n => n.BasePlain).ToArray())}";
    }
}
