/*
 * Attaches to a field the address, TLS protocol and secure-channel flag of one remote service per
 * provider; a field can carry several of these, one for each DostawcaSystemu.
 */
using PELSANIA.RALSAVEL.RD.WPVAT.API.Enumerators;
using System;
using System.Net;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.Attributes
{
#pragma warning disable 1591
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    class ServiceConfigAttribute : Attribute
    {
        public readonly DostawcaSystemu DostawcaSystemu;
        public readonly Uri Uri;
        public readonly SecurityProtocolType SecurityProtocolType;
        public readonly bool SecureChannelRequired;

        public ServiceConfigAttribute(DostawcaSystemu dostawcaSystemu, String uri,
            SecurityProtocolType securityProtocolType = SecurityProtocolType.Tls12,
            Boolean secureChannelRequired = true)
        {
            this.DostawcaSystemu = dostawcaSystemu;
            // The address is parsed here, so a malformed string throws when the attribute is
            // instantiated.
            this.Uri = new Uri(uri);
            this.SecurityProtocolType = securityProtocolType;
            this.SecureChannelRequired = secureChannelRequired;
        }
    }
#pragma warning restore 1591
}
