/*
 * Wrapper for the single NIP-and-account check response: an optional exception under "exception"
 * and a Result under "result".
 */
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.Interfaces;
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.PELSANIARestAPI.Model
{
    [DebuggerDisplay(@"{ToString(),nq}")]
    [DataContract]
    public class RootObject
        : IResponse<Result>
    {

        [DataMember(Name = @"exception", EmitDefaultValue = false)]
        public IRemoteException Exception { get; set; }

        [DataMember(Name = @"result", EmitDefaultValue = false)]
        public Result Result { get; set; }

        /// <summary>
        /// Prints the exception and the result on separate lines; a null side is rendered as an
        /// empty line.
        /// </summary>
        public override string ToString()
            => $"{Exception}\n{Result}";

    }
}
