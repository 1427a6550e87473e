/*
 * Maps a whole reply to the NIP search. It may carry an error, a result or both, and each one is
 * left out of serialized output while it is null.
 */
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.Interfaces;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.MFRestAPI.Model
{
    /// <summary>
    /// Opis obiektu.
    /// </summary>
    [DataContract]
    [DebuggerDisplay("{ToString(),nq}")]
    public class EntityResponse : IResponse<EntityItem>
    {
        /// <inheritdoc />
        [DataMember(Name = "exception", EmitDefaultValue = false)]
        public IRemoteException Exception { get; set; }
        /// <summary>
        /// Wynik zapytania.
        /// </summary>
        [DataMember(Name = "result", EmitDefaultValue = false)]
        public EntityItem Result { get; set; }
        /// <inheritdoc />
        public override string ToString()
        {
            // Puts the exception text and the result on separate lines. A missing part prints as
            // an empty line.
            return $"{Exception}\n{Result}";
        }
    }
}
