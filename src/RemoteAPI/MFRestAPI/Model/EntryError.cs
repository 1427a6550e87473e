using System.Diagnostics;
using System.Runtime.Serialization;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.MFRestAPI.Model
{
    /// <summary>
    /// Wpis w bazie danych VAT z błędem.
    /// </summary>
    [DebuggerDisplay("{ToString(),nq}")]
    [DataContract]
    public class EntryError
    {
        /// <summary>
        /// Iedentyfikator danych, którego dotyczy błąd.
        /// </summary>
        [DataMember(Name = "identifier", EmitDefaultValue = false)]
        public string Identifier { get; set; }
        /// <summary>
        /// Błąd.
        /// </summary>
        [DataMember(Name = "error", EmitDefaultValue = false)]
        public Exception Error { get; set; }
        /// <inheritdoc />
        public override string ToString()
        {
            return $"Identyfikator:{Identifier}" +
                $",Błąd:{Error}";
        }
    }
}
