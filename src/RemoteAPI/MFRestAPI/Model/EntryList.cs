/*
 * Holds a batch answer whose entries arrive as raw JSON strings. Each time the Entries setter
 * runs, it sorts them into parsed successes and parsed errors. The two typed lists are derived
 * state: they are refilled from scratch on every assignment. Changing the list returned by Entries
 * in place afterwards does not update them.
 */
using PELSANIA.RALSAVEL.RD.WPVAT.API.Extensions;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.Interfaces;
using RestSharp.Serialization.Json;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.MFRestAPI.Model
{
    /// <summary>
    /// Odpowiedź na zapytanie o status VAT.
    /// </summary>
    [DebuggerDisplay("{ToString(),nq}")]
    [DataContract]
    public class EntryList : IEntity
    {
        /// <summary>
        /// Readonly, so EntriesOnly and ErrorsOnly always hand out the same two list instances; the
        /// setter clears and refills them rather than replacing them.
        /// </summary>
        readonly List<Entry> entriesOnly = new List<Entry>();
        readonly List<EntryError> errorsOnly = new List<EntryError>();
        /// <summary>
        /// Raw JSON text of every entry, both successful and failed; the typed lists are built from
        /// it.
        /// </summary>
        List<string> entries = new List<string>();

        /// <summary>
        /// Tylko poprawne odpowiedzi.
        /// </summary>
        public List<Entry> EntriesOnly => entriesOnly;
        /// <summary>
        /// Tylko odpowiedzi z błędem.
        /// </summary>
        public List<EntryError> ErrorsOnly => errorsOnly;

        /// <summary>
        /// Poprawne odpowiedzi i odpowiedzi błędne.
        /// </summary>
        [DataMember(Name = "entries", EmitDefaultValue = false)]
        public List<string> Entries
        {
            get
            {
                return entries;
            }
            set
            {
                entries = value;
                // Clearing first makes a second assignment replace earlier results instead of
                // adding to them; a null value leaves both lists empty.
                entriesOnly.Clear();
                errorsOnly.Clear();
                var deserializer = new JsonDeserializer();
                entries?.ForEach(entry =>
                {
                    // Each string is wrapped as the Content of a temporary RestResponse because
                    // RestSharp's JsonDeserializer reads its input from a response.
                    if (IsError(entry))
                        errorsOnly.Add(deserializer.Deserialize<EntryError>(new RestSharp.RestResponse() { Content = entry }));
                    else
                        entriesOnly.Add(deserializer.Deserialize<Entry>(new RestSharp.RestResponse() { Content = entry }));
                });
            }
        }

        /// <summary>
        /// A plain substring test: any entry whose text contains "error": anywhere, even inside a
        /// nested value, is parsed as an EntryError.
        /// </summary>
        static bool IsError(string entry) => entry.Contains("\"error\":");

        /// <summary>
        /// Czas zapytania.
        /// </summary>
        [DataMember(Name = "requestDateTime", EmitDefaultValue = false)]
        public string RequestDateTime { get; set; }
        /// <summary>
        /// Identyfikator zapytania.
        /// </summary>
        [DataMember(Name = "requestId", EmitDefaultValue = false)]
        public string RequestId { get; set; }

        /// <inheritdoc/>
        public sealed override string ToString() => $"Odpowiedzi i błędy:{Entries.MembersValues()},Tylko odpowiedzi:{EntriesOnly.MembersValues()},Tylko błędy:{ErrorsOnly.MembersValues()},Czas odpowiedzi:{RequestDateTime},Identyfikator:{RequestId}";
    }
}
