/*
 * Base for one remote REST operation: a subclass supplies the resource path, limit and HTTP
 * method, and SendRequest runs the operation against a SystemZdalny. SendRequest opens a Security
 * scope and builds the client from the service configuration. It then executes the request,
 * validates the channel, and maps the reply either to the result entity or to an exception.
 */
using PELSANIA.RALSAVEL.RD.WPVAT.API.Entities;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Exceptions;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.Interfaces;
using RestSharp;
using RestSharp.Serialization.Json;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Threading.Tasks;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI
{
#pragma warning disable 1591
    [DebuggerDisplay("{ToString(),nq}")]
    abstract class EndPoint<TResponse, TEntity, TException> : IEndPoint
        where TResponse : IResponse<TEntity>, new()
        where TEntity : IEntity, new()
        where TException : IRemoteException
    {
        public readonly String userAgent = "RALSAVEL Client REST API";

        public abstract String Resource { get; }

        public Method Method { get; private set; }

        public Type ResponseType { get; } = typeof(TResponse);

        public DateTime NaDzien { get; }

        public abstract IEndPointLimit Limit { get; }

        public String RequestID { get; private set; }

        public EndPoint(DateTime naDzien)
        {
            this.NaDzien = naDzien;
        }

        public EndPoint(DateTime naDzien, Method method)
        {
            this.NaDzien = naDzien;
            this.Method = method;
        }

        /// <summary>
        /// Subclasses may override this to add parameters. The base adds JSON headers and the date
        /// query parameter in year-month-day form with invariant culture, so the format does not
        /// depend on the machine's locale.
        /// </summary>
        public virtual void PrepareRequest(RestRequest restRequest)
        {
            restRequest.AddHeader("Accept", "application/json, text/json, text/x-json");
            restRequest.AddHeader("Content-Type", "application/json");

            restRequest.AddQueryParameter("date", this.NaDzien.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
        }

        private async Task<IRestResponse<TResponse>> GetResponse(SystemZdalny systemZdalny)
        {
            RestClient restClient = new RestClient(systemZdalny.ServiceConfig().Uri)
            {
                UserAgent = this.userAgent
            };

            var restRequest = new RestRequest(this.Resource, this.Method);
            PrepareRequest(restRequest);

            try
            {
                // If execution throws, the catch builds a response with status 0 and the exception
                // attached, so SendRequest handles it like any other failed reply.
                return await restClient.ExecuteAsync<TResponse>(restRequest).ConfigureAwait(false);
            }
            // #lizard forgives
            catch (Exception exception)
            {
                RestResponse<TResponse> restResponse = new RestResponse<TResponse>
                {
                    ErrorException = exception,
                    ResponseStatus = ResponseStatus.Error,
                    StatusCode = 0,
                    ResponseUri = restClient.BaseUrl
                };

                return restResponse;
            }
        }

        public async Task<TEntity> SendRequest(SystemZdalny systemZdalny)
        {
            // #lizard forgives
            using var security = new Security(systemZdalny);

            // The Security scope above must exist before this call so that its certificate
            // callback sees the TLS handshake.
            var restResponse = await GetResponse(systemZdalny).ConfigureAwait(false);

            // This is recorded before validation so that ToString shows the request id even when a
            // later check throws.
            this.RequestID = restResponse?.Data?.Result?.RequestId;

            // A transport error skips this check, so that failure is reported below as
            // HttpStatusException rather than as an insecure channel.
            security.ResponseValidation(restResponse);

            if (restResponse.StatusCode == HttpStatusCode.OK)
            {
                if (restResponse.Data == null)
                    throw new RestException("Pusta odpowiedź systemu zdalnego");

                if (restResponse.Data.Exception != null)
                    throw new RestException(restResponse.Data.Exception.ToRestException());

                if (restResponse.Data.Result == null)
                    throw new RestException("Brak elementu 'Result' w odpowiedzi systemu zdalnego");

                return restResponse.Data.Result;
            }

            // This handles any status other than OK. A 400 body is read as the TException error.
            // Other failures that carry an exception are wrapped with their status, and for status
            // 0 the message has no status prefix. The rest report the status and the response
            // address.
            if (restResponse.StatusCode == HttpStatusCode.BadRequest)
            {
                var exception = new JsonDeserializer().Deserialize<TException>(restResponse);
                throw exception.ToRestException();
            }
            else if (restResponse.ErrorException != null)
            {
                throw new HttpStatusException(restResponse.StatusCode, restResponse.ErrorException);
            }
            else
            {
                throw new HttpStatusException(restResponse.StatusCode, restResponse?.ResponseUri?.ToString());
            }
        }

        public override String ToString()
        {
            return $"{this.Method.ToString()} {this.Resource},NaDzień={this.NaDzien.ToString("d", CultureInfo.InvariantCulture)},RequestID={this.RequestID}";
        }
    }
#pragma warning restore 1591
}
