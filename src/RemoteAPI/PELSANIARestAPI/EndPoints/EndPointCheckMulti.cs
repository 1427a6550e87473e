/*
 * Builds a POST call to the PELSANIA REST API that checks many entities in one request as of a
 * given date. Unlike the path-based endpoints it adds no URL segments. PrepareRequest lets the
 * base set up the request, enforces the count limit on Podmioty, then adds the AccessToken header.
 * The response is typed as RootCustomers holding a CustomerList.
 */
using PELSANIA.RALSAVEL.RD.WPVAT.API.Extensions;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.PELSANIARestAPI.Model;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.Interfaces;
using RestSharp;
using System;
using System.Linq;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.PELSANIARestAPI.EndPoints
{
    /// <summary>
    /// Sprawdza w MF dane podatnika po NIP i NRB.
    /// </summary>
    internal class EndPointCheckMulti
        : EndPoint<RootCustomers, CustomerList, Model.Exception>
    {

        public Entities.Podmioty Podmioty { get; }

        public override string Resource { get; } = @"/api/Check/checkmulti/20191121";
        /// <summary>
        /// Accepts from one to a thousand entities in one request.
        /// </summary>
        public override IEndPointLimit Limit { get; } = new EndPointLimit(1, 1000);

        public EndPointCheckMulti(Entities.Podmioty podmioty, DateTime naDzien)
            : base(naDzien, RestSharp.Method.POST)
        {
            Podmioty = podmioty;
        }

        public override void PrepareRequest(RestSharp.RestRequest restRequest)
        {
            base.PrepareRequest(restRequest);
            // An empty Podmioty also fails this range check, although the message speaks only of
            // too much data.
            if (!Limit.IsInRange(Podmioty.Count))
            {
                throw new System.Exception(@"W zapytaniu podano zbyt dużo danych!");
            }
            // Adds the same AccessToken header as EndPointCheckNIPNRB.
            restRequest.AddHeader(@"AccessToken", @"YOUR_ACCESS_TOKEN");
        }

        public override string ToString() => $@"{base.ToString()},Podmioty=" + Podmioty.MembersValues();

    }
}
