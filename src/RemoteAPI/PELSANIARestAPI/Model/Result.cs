/*
 * Single-check result returned by EndPointCheckNIPNRB. It holds the request identifier plus the
 * nip, bankAccount and customerStatus strings. RestCaller maps customerStatus onto
 * RachunekBankowyStatus.
 */
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.Interfaces;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.PELSANIARestAPI.Model
{
    [DebuggerDisplay(@"{ToString(),nq}")]
    [DataContract]
    public class Result
        : IEntity
    {

        [DataMember(Name = @"requestId", EmitDefaultValue = false)]
        public string RequestId { get; set; }

        [DataMember(Name = @"nip", EmitDefaultValue = false)]
        public string Nip { get; set; }

        [DataMember(Name = @"bankAccount", EmitDefaultValue = false)]
        public string BankAccount { get; set; }

        /// <summary>
        /// Uses the key customerStatus, while the multi-check Customer2 uses customerState.
        /// </summary>
        [DataMember(Name = @"customerStatus", EmitDefaultValue = false)]
        public string CustomerStatus { get; set; }
        /// <summary>
        /// Sealed so that every Result prints in the same order: NIP, account, status, then
        /// identifier.
        /// </summary>
        public sealed override string ToString()
            => @"NIP:" + Nip + @",BankAccount:" + BankAccount + @",CustomerStatus:" + CustomerStatus + @",Identyfikator:" + RequestId;

    }
}
