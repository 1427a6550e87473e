/*
 * Maps one entry of the VAT database reply: its identifier and the list of subjects matched to it.
 * ToString lists the subjects through MembersValues.
 */
using PELSANIA.RALSAVEL.RD.WPVAT.API.Extensions;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.MFRestAPI.Model
{
    /// <summary>
    /// Wpis w bazie danych VAT.
    /// </summary>
    [DebuggerDisplay("{ToString(),nq}")]
    [DataContract]
    public class Entry
    {
        /// <summary>
        /// Identyfikator wpisu.
        /// </summary>
        [DataMember(Name = "identifier", EmitDefaultValue = false)]
        public string Identifier { get; set; }
        /// <summary>
        /// lista podmiotów.
        /// </summary>
        [DataMember(Name = "subjects", EmitDefaultValue = false)]
        public List<Entity> Subjects { get; set; }
        /// <inheritdoc />
        public override string ToString()
        {
            // The subjects are printed through MembersValues rather than List's own ToString,
            // which would give only the type name.
            return $"Identyfikator:{Identifier}" +
                $",Podmioty:{Subjects.MembersValues()}";
        }
    }
}
