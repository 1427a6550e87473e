/*
 * Declares a field attribute that records, per system provider, a remote host name, a certificate
 * hash and two flags for tolerating a host-name mismatch or chain errors. AllowMultiple lets one
 * field carry several such records, and all values are fixed at construction.
 */
using PELSANIA.RALSAVEL.RD.WPVAT.API.Enumerators;
using System;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.Attributes
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    internal class CertificateConfigAttribute : Attribute
    {
        public readonly DostawcaSystemu DostawcaSystemu;
        public readonly string RemoteHostName;
        public readonly string CertificateHash;
        public readonly bool AllowNameMismatch;
        public readonly bool AllowChainErrors;
        public CertificateConfigAttribute(DostawcaSystemu dostawcaSystemu, string remoteHostName, string certificateHash, bool allowNameMismatch = false, bool allowChainErrors = false)
        {
            DostawcaSystemu = dostawcaSystemu;
            RemoteHostName = remoteHostName;
            CertificateHash = certificateHash;
            AllowNameMismatch = allowNameMismatch;
            AllowChainErrors = allowChainErrors;
        }
    }
}
