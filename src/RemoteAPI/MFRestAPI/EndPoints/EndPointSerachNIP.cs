/*
 * Describes the search-by-NIP request to the MF API: the resource template with a nip placeholder,
 * a request limit, and the NIP to look up. PrepareRequest first lets the base class set up the
 * request, then checks the NIP, then fills the placeholder with the NIP's plain text. The reply is
 * read as an EntityResponse holding an EntityItem, and errors as the model Exception.
 */
using PELSANIA.RALSAVEL.RD.Entity;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.Interfaces;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.MFRestAPI.Model;
using RestSharp;
using System;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.MFRestAPI.EndPoints
{
    /// <summary>
    /// Obsługa zapytań do endpointa wyszukiwania podmiotu po numerze NIP.
    /// https://wl-api.mf.gov.pl/api/search/nip/{nip}
    /// </summary>
    class EndPointSerachNIP : EndPoint<EntityResponse, EntityItem, Model.Exception>
    {
        /// <summary>
        /// NIP.
        /// </summary>
        public NIP NIP { get; }
        /// <summary>
        /// Adres resource endpointa.
        /// </summary>
        public override string Resource { get; } = "/api/search/nip/{nip}";
        /// <summary>
        /// Limit 1/s.
        /// </summary>
        public override IEndPointLimit Limit { get; } = new EndPointLimit(1, 1);
        /// <summary>
        /// Konstruktor przyjmujący NIP.
        /// </summary>
        public EndPointSerachNIP(NIP nIP, DateTime naDzien) : base(naDzien)
        {
            // The NIP object is kept as given and read only later, when the request is prepared.
            NIP = nIP;
        }
        public override void PrepareRequest(RestRequest restRequest)
        {
            base.PrepareRequest(restRequest);
            // The blank-NIP check runs only when Limit.ExactlyExpected(1) is true. In that case an
            // empty or whitespace NIP stops the request before its URL is built.
            if(Limit.ExactlyExpected(1) && string.IsNullOrWhiteSpace(NIP.BasePlain))
            {
                throw new System.Exception("W zapytaniu nie podano numeru NIP!");
            }
            // Replaces the {nip} placeholder in Resource with the plain NIP text.
            restRequest.AddUrlSegment("nip", NIP.BasePlain);
        }
        public override string ToString()
        {
            return $"{base.ToString()},NIP={NIP}";
        }
    }
}
