/*
 * Answers taxpayer and bank-account queries against a remote register by building an endpoint
 * object per request, sending it through the SystemZdalny given at construction, and mapping the
 * reply into an APIResponse. Single-NIP calls return fresh result objects, while the bulk calls
 * update the passed Podmioty in place and return that same collection along with errors reported
 * per entry. The status methods reuse the lookup methods. Every method that talks to the endpoints
 * lets HttpStatusException and RestException through unchanged and wraps any other exception in a
 * RestException, so callers need to catch only those two.
 */
using PELSANIA.RALSAVEL.RD.Entity;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Entities;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Enumerators;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Exceptions;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Interfaces;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.Interfaces;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.MFRestAPI.EndPoints;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.MFRestAPI.Model;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.MFRestAPI
{
    internal sealed class RestCaller : IAPICaller, IDisposable
    {
        public SystemZdalny SystemZdalny { get; }

        public RestCaller(SystemZdalny systemZdalny)
        {
            SystemZdalny = systemZdalny;
        }

        public void Dispose()
        {
            // The class keeps no disposable fields; Dispose only forces a garbage collection.
            GC.Collect();
        }

        public async Task<APIResponse<Podmiot>> DanePodatnika(NIP nIP, DateTime naDzien)
        {
            try
            {
                EndPointSerachNIP endPoint = new EndPointSerachNIP(nIP, naDzien);
                EntityItem entityItem = await endPoint.SendRequest(SystemZdalny).ConfigureAwait(false);
                // A reply without a subject is not an error: the taxpayer is reported as
                // BrakWRejestrze under the same request identifier.
                if (entityItem.Subject != null)
                    return new APIResponse<Podmiot>(new Podmiot(entityItem.Subject), endPoint.RequestID);

                return new APIResponse<Podmiot>(new Podmiot(nIP, PELSANIA.RALSAVEL.RD.WPVAT.API.Enumerators.CzynnyPodatnikStatus.BrakWRejestrze), endPoint.RequestID);
            }
            catch (HttpStatusException)
            {
                throw;
            }
            catch (RestException)
            {
                throw;
            }
            catch (System.Exception e)
            {
                throw new RestException(e);
            }
        }

        public async Task<APIResponse<Podmioty>> DanePodatnikow(Podmioty podmioty, DateTime naDzien)
        {
            try
            {
                EndPointSerachNIPs endPoint = new EndPointSerachNIPs(podmioty.NIPs, naDzien);
                EntryList entryList = await endPoint.SendRequest(SystemZdalny).ConfigureAwait(false);

                // Found subjects are merged into the caller's collection, matched by NIP through
                // Podmiot.CompareNIP; entries that carried an error instead become the response's
                // exceptions.
                if (entryList.Entries != null)
                    podmioty.Update(entryList.EntriesOnly.SelectMany(e => e.Subjects).ToList(), false, Podmiot.CompareNIP);

                return new APIResponse<Podmioty>(podmioty, endPoint.RequestID, entryList.ErrorsOnly.Select(e => e.Error).ToList<IRemoteException>());
            }
            catch (HttpStatusException)
            {
                throw;
            }
            catch (RestException)
            {
                throw;
            }
            catch (System.Exception e)
            {
                throw new RestException(e);
            }
        }

        public async Task<APIResponse<CzynnyPodatnikStatus?>> CzynnyPodatnikStatus(NIP nIP, DateTime naDzien)
        {
            // Failures from DanePodatnika propagate as they are; only the VAT status and the
            // request identifier are kept from its result.
            var response = await DanePodatnika(nIP, naDzien).ConfigureAwait(false);
            return new APIResponse<CzynnyPodatnikStatus?>(response.Data.StatusVAT, response.RequestID);
        }

        public async Task<APIResponse<Podmioty>> CzynnyPodatnikStatus(Podmioty podmioty, DateTime naDzien)
        {
            APIResponse<Podmioty> response = await DanePodatnikow(podmioty, naDzien).ConfigureAwait(false);
            // Same data, request identifier and exception list as DanePodatnikow, in a new
            // response object.
            return new APIResponse<Podmioty>(response.Data, response.RequestID, response.Exceptions);
        }

        public async Task<APIResponse<RachunekBankowyStan>> RachunekBankowyStatus(NIP nIP, IBAN iBAN, DateTime naDzien)
        {
            try
            {
                // The NIP lookup runs first, so an unknown taxpayer is reported as BrakWRejestrze
                // without any account query, and that response carries the NIP request's
                // identifier.
                EndPointSerachNIP endPointNIP = new EndPointSerachNIP(nIP, naDzien);
                EntityItem entityItemNIP = await endPointNIP.SendRequest(SystemZdalny).ConfigureAwait(false);
                if (entityItemNIP.Subject == null)
                    return new APIResponse<RachunekBankowyStan>(new RachunekBankowyStan(PELSANIA.RALSAVEL.RD.WPVAT.API.Enumerators.RachunekBankowyStatus.BrakWRejestrze, false), endPointNIP.RequestID);

                EndPointSerachNRB endPointNRB = new EndPointSerachNRB(iBAN, naDzien);
                EntityList entityListNRB = await endPointNRB.SendRequest(SystemZdalny).ConfigureAwait(false);
                // The account search returned no subjects, so the account is not on the list; from
                // here on the account request's identifier is returned.
                if (entityListNRB.Subjects == null || entityListNRB.Subjects.Count == 0)
                    return new APIResponse<RachunekBankowyStan>(new RachunekBankowyStan(PELSANIA.RALSAVEL.RD.WPVAT.API.Enumerators.RachunekBankowyStatus.NieJestNaLiscie, false), endPointNRB.RequestID);

                foreach (Model.Entity item in entityListNRB.Subjects)
                {
                    // Only a subject whose NIP equals the queried one counts. The flag is true
                    // when the account was found but is absent from that subject's AccountNumbers;
                    // if the search finds the subject but its list holds other numbers, the result
                    // is JestNaLiscie with the flag true.
                    if (item.Nip == nIP.BasePlain)
                        return new APIResponse<RachunekBankowyStan>(new RachunekBankowyStan(PELSANIA.RALSAVEL.RD.WPVAT.API.Enumerators.RachunekBankowyStatus.JestNaLiscie, !item.AccountNumbers.Contains(iBAN.NRBPlain)), endPointNRB.RequestID);
                }

                // An account listed only under other taxpayers ends here as NieJestNaLiscie.
                return new APIResponse<RachunekBankowyStan>(new RachunekBankowyStan(PELSANIA.RALSAVEL.RD.WPVAT.API.Enumerators.RachunekBankowyStatus.NieJestNaLiscie, false), endPointNRB.RequestID);
            }
            catch (HttpStatusException)
            {
                throw;
            }
            catch (RestException)
            {
                throw;
            }
            catch (System.Exception e)
            {
                throw new RestException(e);
            }
        }

        public async Task<APIResponse<Podmioty>> RachunekBankowyStatus(Podmioty podmioty, DateTime naDzien)
        {
            try
            {
                EndPointSerachNIPs endPointNIPs = new EndPointSerachNIPs(podmioty.NIPs, naDzien);
                EntryList entryItemNIPs = await endPointNIPs.SendRequest(SystemZdalny).ConfigureAwait(false);
                // Here the merge gets true as its second argument, unlike in DanePodatnikow.
                if (entryItemNIPs.Entries != null)
                    podmioty.Update(entryItemNIPs.EntriesOnly.SelectMany(e => e.Subjects).ToList(), true, Podmiot.CompareNIP);


                // One account request per account of each subject, awaited one after another, so n
                // accounts cost n round trips after the single NIP request.
                foreach (Podmiot podmiot in podmioty)
                {
                    foreach (RachunekBankowy rachunekBankowy in podmiot.RachunkiBankowe)
                    {
                        EndPointSerachNRB endPointNRB = new EndPointSerachNRB(rachunekBankowy.IBAN, naDzien);
                        EntityList entityListNRB = await endPointNRB.SendRequest(SystemZdalny).ConfigureAwait(false);

                        if (entityListNRB.Subjects != null)
                        {
                            foreach (Model.Entity item in entityListNRB.Subjects)
                            {
                                // Each matching subject overwrites Wirtualny, so if several match,
                                // the last one decides. Status changes only for accounts marked
                                // virtual; otherwise it keeps what the merge set.
                                if (item.Nip == podmiot.NIP.BasePlain)
                                {
                                    rachunekBankowy.Wirtualny = !item.AccountNumbers.Contains(rachunekBankowy.IBAN.NRBPlain);
                                    if (rachunekBankowy.Wirtualny)
                                        rachunekBankowy.Status = PELSANIA.RALSAVEL.RD.WPVAT.API.Enumerators.RachunekBankowyStatus.JestNaLiscie;
                                }
                            }
                        }
                    }
                }

                // Only the NIP request's identifier and entry errors are reported; identifiers of
                // the account requests are dropped.
                return new APIResponse<Podmioty>(podmioty, endPointNIPs.RequestID, entryItemNIPs.ErrorsOnly.Select(e => e.Error).ToList<IRemoteException>());
            }
            catch (HttpStatusException)
            {
                throw;
            }
            catch (RestException)
            {
                throw;
            }
            catch (System.Exception e)
            {
                throw new RestException(e);
            }
        }
    }
}
