/*
 * Data contract for the result of a VAT status check, read and written by member name with empty
 * values left out; ToString joins both fields for the debugger display.
 */
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.Interfaces;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.MFRestAPI.Model
{
    /// <summary>
    /// Odpowiedź na zapytanie o status VAT.
    /// </summary>
    [DebuggerDisplay("{ToString(),nq}")]
    [DataContract]
    public class EntityCheck : IEntity
    {
        /// <summary>
        /// Kept as raw text from the accountAssigned field; nothing here parses or checks it.
        /// </summary>
        [DataMember(Name = "accountAssigned", EmitDefaultValue = false)]
        public string AccountAssigned { get; set; }

        /// <summary>
        /// Identyfikator zapytania.
        /// </summary>
        [DataMember(Name = "requestId", EmitDefaultValue = false)]
        public string RequestId { get; set; }

        /// <inheritdoc/>
        public sealed override string ToString() => $"Konto:{AccountAssigned},Identyfikator:{RequestId}";
    }
}
