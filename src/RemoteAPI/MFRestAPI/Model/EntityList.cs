using PELSANIA.RALSAVEL.RD.WPVAT.API.Extensions;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.Interfaces;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.MFRestAPI.Model
{
    /// <summary>
    /// Lista jednostek struktury podatkowej o podanym numerze rachunku bankowego.
    /// </summary>
    [DebuggerDisplay("{ToString(),nq}")]
    [DataContract]
    public class EntityList : IEntity
    {
        /// <summary>
        /// Podmioty
        /// </summary>
        [DataMember(Name = "subjects", EmitDefaultValue = false)]
        public List<Entity> Subjects { get; set; }

        /// <summary>
        /// Identyfikator zapytania.
        /// </summary>
        [DataMember(Name = "requestId", EmitDefaultValue = false)]
        public string RequestId { get; set; }

        /// <inheritdoc/>
        public sealed override string ToString() => $"Podmioty:{Subjects.MembersValues()},Identyfikator:{RequestId}";
    }
}
