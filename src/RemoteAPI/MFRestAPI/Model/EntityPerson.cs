using System.Diagnostics;
using System.Runtime.Serialization;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.MFRestAPI.Model
{
    /// <summary>
    /// Dane identyfikacyjne i adresowe podmiotu.
    /// </summary>
    [DebuggerDisplay("{ToString(),nq}")]
    [DataContract]
    public class EntityPerson
    {
        /// <summary>
        /// Nazwa podmiotu.
        /// </summary>
        [DataMember(Name = "companyName", EmitDefaultValue = false)]
        public string CompanyName { get; set; }
        /// <summary>
        /// Imię.
        /// </summary>
        [DataMember(Name = "firstName", EmitDefaultValue = false)]
        public string FirstName { get; set; }
        /// <summary>
        /// Nazwisko
        /// </summary>
        [DataMember(Name = "lastName", EmitDefaultValue = false)]
        public string LastName { get; set; }
        /// <summary>
        /// PESEL
        /// </summary>
        [DataMember(Name = "pesel", EmitDefaultValue = false)]
        public string Pesel { get; set; }
        /// <summary>
        /// NIP
        /// </summary>
        [DataMember(Name = "nip", EmitDefaultValue = false)]
        public string Nip { get; set; }

        /// <inheritdoc/>
        public override string ToString() => $"Nazwa podmiotu:{CompanyName}, Imie:{FirstName},Nazwisko:{LastName},PESEL:{Pesel},NIP:{Nip}";
    }
}
