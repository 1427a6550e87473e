/*
 * Response envelope for the multi-NIP search, pairing an EntryList result with an optional remote
 * exception; ToString prints only the result.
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
    public class EntryListResponse : IResponse<EntryList>
    {
        /// <summary>
        /// Left out of ToString, so the debugger display of this response does not show any
        /// exception it carries.
        /// </summary>
        [DataMember(Name = "exception", EmitDefaultValue = false)]
        public IRemoteException Exception { get; set; }

        /// <summary>
        /// Rezultat
        /// </summary>
        [DataMember(Name = "result", EmitDefaultValue = false)]
        public EntryList Result { get; set; }

        /// <inheritdoc/>
        public override string ToString() => $"Rezultat:{Result}";
    }
}
