/*
 * Serves the bank account status checks against the PELSANIA REST API for the remote system given
 * at construction. The single check goes through EndPointCheckNIPNRB and the batch check through
 * EndPointCheckMulti; SystemZdalny is passed to each request. The other IAPICaller operations
 * throw NotSupportedException when awaited. Both supported methods let HttpStatusException and
 * RestException through and wrap any other failure in a RestException.
 */
using PELSANIA.RALSAVEL.RD.Entity;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Entities;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Enumerators;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Exceptions;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Extensions;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Interfaces;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.PELSANIARestAPI.EndPoints;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.PELSANIARestAPI.Model;
using System;
using System.Threading.Tasks;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.PELSANIARestAPI
{
    internal sealed class RestCaller
        : IAPICaller
    {
        /// <summary>
        /// The remote system that every request is sent with. It is set once in the constructor.
        /// </summary>
        public SystemZdalny SystemZdalny { get; }

        public RestCaller(SystemZdalny systemZdalny)
        {
            SystemZdalny = systemZdalny;
        }

        /// <summary>
        /// Only suppresses finalization; this class creates no resources of its own that need
        /// releasing.
        /// </summary>
        public void Dispose() => GC.SuppressFinalize(this);

        /// <summary>
        /// Dane pojedynczego podmiotu.
        /// </summary>
        /// <param name="nIP"></param>
        /// <param name="naDzien"></param>
        /// <returns></returns>
        public async Task<APIResponse<Podmiot>> DanePodatnika(NIP nIP, DateTime naDzien)
        {
            // Awaiting the faulted task rethrows NotSupportedException to the caller, as in the
            // three methods below.
            await Task.Run(() => { throw new NotSupportedException(); }).ConfigureAwait(false);
            return null;
        }

        /// <summary>
        /// Dane zbiorcze podmiotu.
        /// </summary>
        /// <param name="podmioty"></param>
        /// <param name="naDzien"></param>
        /// <returns></returns>
        public async Task<APIResponse<Podmioty>> DanePodatnikow(Podmioty podmioty, DateTime naDzien)
        {
            await Task.Run(() => { throw new NotSupportedException(); }).ConfigureAwait(false);
            return null;
        }

        /// <summary>
        /// Status pojedynczego podmiotu.
        /// </summary>
        /// <param name="nIP"></param>
        /// <param name="naDzien"></param>
        /// <returns></returns>
        public async Task<APIResponse<CzynnyPodatnikStatus?>> CzynnyPodatnikStatus(NIP nIP, DateTime naDzien)
        {
            await Task.Run(() => { throw new NotSupportedException(); }).ConfigureAwait(false);
            return null;
        }

        /// <summary>
        /// Status zbiorczy podmiotu.
        /// </summary>
        /// <param name="podmioty"></param>
        /// <param name="naDzien"></param>
        /// <returns></returns>
        public async Task<APIResponse<Podmioty>> CzynnyPodatnikStatus(Podmioty podmioty, DateTime naDzien)
        {
            await Task.Run(() => { throw new NotSupportedException(); }).ConfigureAwait(false);
            return null;
        }

        /// <summary>
        /// Status numeru rachunku podmiotu.<br/>
        /// </summary>
        /// <param name="iBAN"></param>
        /// <param name="naDzien"></param>
        /// <returns></returns>
        public async Task<APIResponse<RachunekBankowyStan>> RachunekBankowyStatus(NIP nIP, IBAN iBAN, DateTime naDzien)
        {
            try
            {
                // A new endpoint per call keeps the NIP, IBAN, date and request identifier
                // separate between calls.
                var endPointNIPNRB = new EndPointCheckNIPNRB(nIP, iBAN, naDzien);
                // The endpoint's RequestID is read only after this await completes, in the
                // response built below.
                var result = await endPointNIPNRB.SendRequest(SystemZdalny).ConfigureAwait(false);
                // A null result maps to BrakWRejestrze. Otherwise the customerStatus text is
                // compared, ignoring case, with the RestEnumName names on RachunekBankowyStatus;
                // text with no match gives a null status.
                return result is null
                    ? new APIResponse<RachunekBankowyStan>(new RachunekBankowyStan(Enumerators.RachunekBankowyStatus.BrakWRejestrze, false), endPointNIPNRB.RequestID)
                    : new APIResponse<RachunekBankowyStan>(new RachunekBankowyStan(result.CustomerStatus.RestEnumTo<RachunekBankowyStatus>(), false), endPointNIPNRB.RequestID);
            }
            catch (HttpStatusException) { throw; }
            catch (RestException) { throw; }
            catch (System.Exception ex) { throw new RestException(ex); }
        }

        /// <summary>
        /// Status zbiorczy numeru rachunku podmiotu.
        /// </summary>
        /// <param name="podmioty"></param>
        /// <param name="naDzien"></param>
        /// <returns></returns>
        public async Task<APIResponse<Podmioty>> RachunekBankowyStatus(Podmioty podmioty, DateTime naDzien)
        {
            try
            {
                // Podmioty must fit the endpoint's one-to-a-thousand limit, or PrepareRequest
                // throws; that exception is then wrapped as a RestException below.
                var endPointMulti = new EndPointCheckMulti(podmioty, naDzien);
                var result = await endPointMulti.SendRequest(SystemZdalny).ConfigureAwait(false);
                // Update runs only for a non-null, non-empty result and matches entries by
                // Podmiot.CompareNIP. An empty result leaves podmioty as it was passed in.
                if (result != null && result.Count > 0)
                {
                    podmioty.Update(result, true, Podmiot.CompareNIP);
                }
                // The response wraps the same podmioty object that was passed in, after any Update
                // call on it.
                return new APIResponse<Podmioty>(podmioty, endPointMulti.RequestID);
            }
            catch (HttpStatusException) { throw; }
            catch (RestException) { throw; }
            catch (System.Exception ex) { throw new RestException(ex); }
        }
    }
}
