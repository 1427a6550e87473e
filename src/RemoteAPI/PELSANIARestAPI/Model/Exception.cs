/*
 * Error object that the PELSANIA REST API returns inside its response wrappers, with a message and
 * a code. ToRestException turns it into the RestException that RestCaller lets pass through
 * unchanged, with the text built by ToString.
 */
using PELSANIA.RALSAVEL.RD.WPVAT.API.Exceptions;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.Interfaces;
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.PELSANIARestAPI.Model
{
    /// <summary>
    /// Blędy zwracane przez MF.<br/>
    /// https://www.gov.pl/documents/35239/285890/SOAP_INTERFEJS_PODMIOTOW_V2_20190620.pdf/ad72a742-2e4b-a716-4f5c-f0bc37f9929e?t=1561557336751
    /// </summary>
    [DebuggerDisplay(@"{ToString(),nq}")]
    [DataContract]
    public class Exception 
        : IRemoteException
    {

        [DataMember(Name = @"message", EmitDefaultValue = false)]
        public string Message { get; set; }

        [DataMember(Name = @"code", EmitDefaultValue = false)]
        public string Code { get; set; }

        /// <summary>
        /// The exception carries only the formatted text, not the separate Message and Code.
        /// </summary>
        public RestException ToRestException() => new RestException(ToString());
        /// <summary>
        /// Message "M" with Code "C" gives "M(Kod komunikatu MF C)", with no space before the
        /// parenthesis. A null part is rendered as empty.
        /// </summary>
        public override string ToString() => Message + @"(Kod komunikatu MF " + Code + @")";

    }
}
