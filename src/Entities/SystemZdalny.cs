/*
 * Pairs a provider with a system kind and resolves what is needed to call that system. APICaller
 * picks the REST caller class by provider. ServiceConfig and CertificateConfig read the attributes
 * attached to the RodzajSystemu value and keep the one whose provider matches. EndPoint and
 * Security call these lookups on each request.
 */
using System.Linq;
using PELSANIA.RALSAVEL.RD.Base;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Attributes;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Enumerators;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Interfaces;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.Entities
{
#pragma warning disable 1591
    public class SystemZdalny
    {
        public DostawcaSystemu DostawcaSystemu { get; }

        public RodzajSystemu RodzajSystemu { get; }

        public SystemZdalny(DostawcaSystemu dostawcaSystemu, RodzajSystemu rodzajSystemu)
        {
            this.DostawcaSystemu = dostawcaSystemu;
            this.RodzajSystemu = rodzajSystemu;
        }

        public IAPICaller APICaller()
        {
            // A provider without a case gets null, so callers must check the result.
            switch (this.DostawcaSystemu)
            {
                case DostawcaSystemu.MinisterstwoFinansow:
                    return new RemoteAPI.MFRestAPI.RestCaller(this);

                case DostawcaSystemu.SyvafenBusinessSolutions:
                    return new RemoteAPI.PELSANIARestAPI.RestCaller(this);

                default:
                    return default;
            }
        }

        internal Attributes.ServiceConfigAttribute ServiceConfig()
        {
            // This is null when no attribute on this kind names this provider, and the environment
            // override below is then ignored.
            var serviceConfig = this.RodzajSystemu.GetAttributes<Attributes.ServiceConfigAttribute>(false)
                .FirstOrDefault(a => a.DostawcaSystemu == this.DostawcaSystemu);
            // Zmienna środowiskowa WPVAT_{DostawcaSystemu}_{RodzajSystemu} zastępuje adres systemu; bezpieczny kanał
            // (z weryfikacją certyfikatu) pozostaje wymagany dla adresu https.
            var adres = System.Environment.GetEnvironmentVariable($"WPVAT_{this.DostawcaSystemu}_{this.RodzajSystemu}");
            if (serviceConfig == null || string.IsNullOrEmpty(adres))
                return serviceConfig;
            // The configured protocol is kept. For an http override, the secure-channel flag turns
            // false even if the attribute required it.
            return new Attributes.ServiceConfigAttribute(this.DostawcaSystemu, adres, serviceConfig.SecurityProtocolType,
                serviceConfig.SecureChannelRequired && new System.Uri(adres).Scheme == System.Uri.UriSchemeHttps);
        }

        internal CertificateConfigAttribute CertificateConfig()
        {
            return this.RodzajSystemu.GetAttributes<CertificateConfigAttribute>(false)
                .FirstOrDefault(a => a.DostawcaSystemu == this.DostawcaSystemu);
        }
    }
#pragma warning restore 1591
}
