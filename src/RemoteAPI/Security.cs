/*
 * Scopes TLS settings and certificate pinning around one remote call. The constructor switches the
 * process-wide security protocol to the configured one and registers a certificate callback, and
 * Dispose undoes both. During the handshake the callback checks the certificate against the
 * system's CertificateConfig and records the host in a static set. ResponseValidation then
 * requires that host to be in the set when a secure channel is demanded. Instances must be
 * disposed, or the callback stays registered and the old protocol is not restored.
 */
using PELSANIA.RALSAVEL.RD.WPVAT.API.Entities;
using RestSharp;
using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Web;


namespace PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI
{
#pragma warning disable 1591
    class Security : IDisposable
    {
        public readonly SystemZdalny SystemZdalny;
        /// <summary>
        /// Shared by all instances for the life of the process. Entries are only added, so a host
        /// certified once passes later validations.
        /// </summary>
        public readonly static HostUriList HostCertified = new HostUriList();
        public readonly SecurityProtocolType? UsedSecurityProtocolType;
        public readonly SecurityProtocolType LastSecurityProtocolType;
        public readonly bool SecureChannelRequired;

        public Security(SystemZdalny systemZdalny)
        {
            var serviceConfig = systemZdalny.ServiceConfig();
            this.SystemZdalny = systemZdalny;
            this.LastSecurityProtocolType = ServicePointManager.SecurityProtocol;

            ServicePointManager.SecurityProtocol = serviceConfig.SecurityProtocolType;
            UsedSecurityProtocolType = serviceConfig.SecurityProtocolType;

            this.SecureChannelRequired = serviceConfig.SecureChannelRequired;

            // This adds to a global delegate, so every certificate check done through
            // ServicePointManager in the process runs this method while the scope lives.
            ServicePointManager.ServerCertificateValidationCallback += ServerCertificateValidation;
        }

        void IDisposable.Dispose()
        {
            ServicePointManager.ServerCertificateValidationCallback -= ServerCertificateValidation;
            ServicePointManager.SecurityProtocol = this.LastSecurityProtocolType;

            GC.SuppressFinalize(this);
        }

        private bool ServerCertificateValidation(
            Object sender,
            X509Certificate certificate,
            X509Chain chain,
            SslPolicyErrors sslPolicyErrors)
        {
            // #lizard forgives
            Uri requestUri = (sender as WebRequest)?.RequestUri ?? new Uri(sender as String ?? "");

            string CertificateText()
            {
                return $"Otrzymany certyfikat systemu zdalnego:\n{certificate.ToString(true)}";
            }

            // Each failed check throws HttpException instead of returning false. The checks run in
            // this order: configuration present, certificate present, host ending with the
            // configured name, name mismatch or chain errors only when allowed, and finally the
            // hash, which must equal the configured one ignoring case.
            var certificateConfig = this.SystemZdalny.CertificateConfig();

            if (certificateConfig == null)
                throw new HttpException($"Brak informacji o certyfikacie dla systemu zdalnego {requestUri.Host} typu \"{this.SystemZdalny.RodzajSystemu}\"!");

            else if (sslPolicyErrors == SslPolicyErrors.RemoteCertificateNotAvailable || certificate == null)
                throw new HttpException($"Certyfikat systemu zdalnego {requestUri.Host} jest niedostępny, a jest wymagany!");

            else if (!requestUri.Host.EndsWith(certificateConfig.RemoteHostName, StringComparison.InvariantCultureIgnoreCase))
                throw new HttpException($"Nazwa hosta systemu zdalnego {requestUri.Host} jest inna, niż oczekiwana {certificateConfig.RemoteHostName}!");

            else if (sslPolicyErrors == SslPolicyErrors.RemoteCertificateNameMismatch && !certificateConfig.AllowNameMismatch)
                throw new HttpException($"Certyfikat systemu zdalnego {requestUri.Host} posiada niezgodną nazwę!\n\n{CertificateText()}");

            else if (sslPolicyErrors == SslPolicyErrors.RemoteCertificateChainErrors && !certificateConfig.AllowChainErrors)
                throw new HttpException($"Certyfikat systemu zdalnego {requestUri.Host} posiada błąd w łańcuchu zależności!\n\n{CertificateText()}");

            else if (!certificateConfig.CertificateHash.Equals(certificate.GetCertHashString(), StringComparison.InvariantCultureIgnoreCase))
                throw new HttpException($"Skrót certyfikatu systemu zdalnego {requestUri.Host} jest nieprawidłowy!\n\n{CertificateText()}");
            else
            {
                HostCertified.Add(requestUri);
                return true;
            }
        }

        protected void ResponseValidationInternal(IRestResponse restResponse)
        {
            // The set's comparer reduces the response address to scheme and server. An http
            // response never triggers the callback, so when the flag is set it fails here.
            if (this.SecureChannelRequired && !HostCertified.Contains(restResponse.ResponseUri))
                throw new HttpException($"Połączenie ze zdalnym systemem {restResponse?.ResponseUri?.Host} nie jest bezpieczne!");
        }

        public void ResponseValidation(IRestResponse restResponse)
        {
            if (restResponse.ErrorException == null)
            {
                ResponseValidationInternal(restResponse);
            }
        }
    }
#pragma warning restore 1591
}
