/*
 * Maps the error object of an MF reply, which holds a message and a code, and turns it into a
 * RestException carrying the same text.
 */
using PELSANIA.RALSAVEL.RD.WPVAT.API.Exceptions;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.Interfaces;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.MFRestAPI.Model
{
    /// <summary>
    /// Opis obiektu.
    /// </summary>
    [DebuggerDisplay("{ToString(),nq}")]
    [DataContract]
    public class Exception : IRemoteException
    {
        /// <summary>
        /// Treść wyjątku.
        /// </summary>
        [DataMember(Name = "message", EmitDefaultValue = false)]
        public string Message { get; set; }
        /// <summary>
        /// Kod komunikatu MF.
        /// </summary>
        [DataMember(Name = "code", EmitDefaultValue = false)]
        public string Code { get; set; }
        /// <inheritdoc />
        public RestException ToRestException()
        {
            // The RestException message is this object's ToString text, so both the message and
            // the code are kept.
            return new RestException(ToString());
        }
        /// <inheritdoc />
        public override string ToString()
        {
            // Null parts concatenate as empty strings. For example, Message "Brak danych" with
            // Code "A1" gives Brak danych(Kod komunikatu MF A1).
            return $"{Message + "(Kod komunikatu MF " + Code + ")"}";
        }
    }
}
