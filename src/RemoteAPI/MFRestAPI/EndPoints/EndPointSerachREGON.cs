/*
 * Builds an MF REST search for one REGON number as of the date passed to the base. The base
 * EndPoint is parameterised with EntityResponse, EntityItem and Model.Exception. PrepareRequest
 * lets the base set up the request, rejects a blank REGON, then fills the {regon} placeholder with
 * the REGON's FullPlain form.
 */
using PELSANIA.RALSAVEL.RD.Entity;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.Interfaces;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.MFRestAPI.Model;
using RestSharp;
using System;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.MFRestAPI.EndPoints
{
    /// <summary>
    /// Sprawdza w MF dane podatnika po REGON.
    /// </summary>
    internal class EndPointSerachREGON
        : EndPoint<EntityResponse, EntityItem, Model.Exception>
    {

        public REGON REGON { get; }

        public override string Resource { get; } = @"/api/search/regon/{regon}";
        public override IEndPointLimit Limit { get; } = new EndPointLimit(1, 1);

        public EndPointSerachREGON(REGON rEGON, DateTime naDzien)
            : base(naDzien)
        {
            REGON = rEGON;
        }

        public override void PrepareRequest(RestSharp.RestRequest restRequest)
        {
            base.PrepareRequest(restRequest);
            // Validation runs only when the one-item limit reports ExactlyExpected(1). A null,
            // empty or whitespace FullPlain then throws before the segment is added.
            if (Limit.ExactlyExpected(1))
            {
                if (string.IsNullOrWhiteSpace(REGON.FullPlain))
                {
                    throw new System.Exception(@"W zapytaniu nie podano numeru REGON!");
                }
            }
            restRequest.AddUrlSegment(@"regon", REGON.FullPlain);
        }

        /// <summary>
        /// Appends the REGON to the base description.
        /// </summary>
        public override string ToString() => $@"{base.ToString()},REGON={REGON}";

    }
}
