/*
 * Maps the result part of a NIP search reply by DataContract names: the subject found, as an
 * Entity, and the request identifier. Either field may be absent from the reply.
 */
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
    public class EntityItem : IEntity
    {
        /// <summary>
        /// Podmiot.
        /// </summary>
        [DataMember(Name = "subject", EmitDefaultValue = false)]
        public Entity Subject { get; set; }
        /// <summary>
        /// Identyfikator rządania.
        /// </summary>
        [DataMember(Name = "requestId", EmitDefaultValue = false)]
        public string RequestId { get; set; }
        /// <inheritdoc />
        public sealed override string ToString()
        {
            // The method is sealed, so subclasses cannot change the text that DebuggerDisplay
            // shows for this type.
            return $"Podmiot{Subject},Identyfikator:{RequestId}";
        }
    }
}
