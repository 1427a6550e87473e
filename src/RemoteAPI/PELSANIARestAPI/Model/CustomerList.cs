/*
 * Data model of the multi-check response. RootCustomers carries an optional exception and a
 * CustomerList read from the "customers" key. Each Customer wraps a Customer2 under the "customer"
 * key, which carries nip, bankAccount and customerState as plain strings. The expected shape is
 * therefore {"customers":[{"customer":{"nip":…,"bankAccount":…,"customerState":…}}]}.
 */
using PELSANIA.RALSAVEL.RD.WPVAT.API.Extensions;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.PELSANIARestAPI.Model
{
    /// <summary>
    /// A list of Customer entries that also carries a RequestId. It implements IEntity, so it can
    /// serve as the result type of EndPointCheckMulti.
    /// </summary>
    public class CustomerList
        : List<Customer>
        , IEntity
    {

        [System.Runtime.Serialization.DataMember(Name = @"requestId", EmitDefaultValue = false)]
        public string RequestId { get; set; }

        /// <summary>
        /// Lists the members, then the request identifier. The method is sealed, so derived lists
        /// keep this format.
        /// </summary>
        public sealed override string ToString() => @"Podmioty:" + this.MembersValues() + @",Identyfikator:" + RequestId;

    }

    [DebuggerDisplay(@"{ToString(),nq}")]
    [DataContract]
    public class RootCustomers
        : IResponse<CustomerList>
    {

        [DataMember(Name = @"exception", EmitDefaultValue = false)]
        public IRemoteException Exception { get; set; }

        /// <summary>
        /// The "customers" key is declared twice: DataMember serves data-contract serialization and
        /// DeserializeAs serves RestSharp's own deserializer.
        /// </summary>
        [DataMember(Name = @"customers", EmitDefaultValue = false)]
        [RestSharp.Deserializers.DeserializeAs(Name = @"customers")]
        public CustomerList Result { get; set; }

        /// <summary>
        /// Labels the output Customers and lists the values of Result's members.
        /// </summary>
        public override string ToString()
            => @"Customers:" + Result.MembersValues();

    }

    [DebuggerDisplay(@"{ToString(),nq}")]
    [DataContract]
    public class Customer
    {

        /// <summary>
        /// Each entry is an object whose only field is "customer", so the actual data sits one
        /// level down, in Customer2.
        /// </summary>
        [DataMember(Name = @"customer", EmitDefaultValue = false)]
        public Customer2 _Customer { get; set; }

        public override string ToString() => $@"_Customer:{_Customer}";

    }

    [DebuggerDisplay(@"{ToString(),nq}")]
    [DataContract]
    public class Customer2
    {

        [DataMember(Name = @"nip", EmitDefaultValue = false)]
        public string Nip { get; set; }

        [DataMember(Name = @"bankAccount", EmitDefaultValue = false)]
        public string BankAccount { get; set; }

        /// <summary>
        /// The key is customerState, while the single-check Result uses customerStatus.
        /// </summary>
        [DataMember(Name = @"customerState", EmitDefaultValue = false)]
        public string CustomerState { get; set; }

        /// <summary>
        /// The label says CustomerStatus even though the value comes from CustomerState.
        /// </summary>
        public override string ToString() => @"NIP:" + Nip
                                                + @",BankAccount:" + BankAccount
                                                + @",CustomerStatus:" + CustomerState;

    }
}
