using PELSANIA.RALSAVEL.RD.WPVAT.API.Extensions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.MFRestAPI.Model
{
    /// <summary>
    /// Opis obiektu.
    /// </summary>
    [DataContract]
    [DebuggerDisplay("{ToString(),nq}")]
    public class Entity
    {
        /// <summary>
        /// Nazwa.
        /// </summary>
        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }
        /// <summary>
        /// NIP.
        /// </summary>
        [DataMember(Name = "nip", EmitDefaultValue = false)]
        public string Nip { get; set; }
        /// <summary>
        /// Status VAT.
        /// </summary>
        [DataMember(Name = "statusVat", EmitDefaultValue = false)]
        public string StatusVat { get; set; }
        /// <summary>
        /// REGON.
        /// </summary>
        [DataMember(Name = "regon", EmitDefaultValue = false)]
        public string Regon { get; set; }
        /// <summary>
        /// PESEL.
        /// </summary>
        [DataMember(Name = "pesel", EmitDefaultValue = false)]
        public string Pesel { get; set; }
        /// <summary>
        /// KRS.
        /// </summary>
        [DataMember(Name = "krs", EmitDefaultValue = false)]
        public string Krs { get; set; }
        /// <summary>
        /// Adres siedziby.
        /// </summary>
        [DataMember(Name = "residenceAddress", EmitDefaultValue = false)]
        public string ResidenceAddress { get; set; }
        /// <summary>
        /// Adres korespondencyjny.
        /// </summary>
        [DataMember(Name = "workingAddress", EmitDefaultValue = false)]
        public string WorkingAddress { get; set; }
        /// <summary>
        /// Reprezentanci.
        /// </summary>
        [DataMember(Name = "representatives", EmitDefaultValue = false)]
        public List<EntityPerson> Representatives { get; set; }
        /// <summary>
        /// Prokurenci.
        /// </summary>
        [DataMember(Name = "authorizedClerks", EmitDefaultValue = false)]
        public List<EntityPerson> AuthorizedClerks { get; set; }
        /// <summary>
        /// Wspólnicy.
        /// </summary>
        [DataMember(Name = "partners", EmitDefaultValue = false)]
        public List<EntityPerson> Partners { get; set; }
        /// <summary>
        /// Data rejestracji VAT.
        /// </summary>
        [DataMember(Name = "registrationLegalDate", EmitDefaultValue = false)]
        public DateTime? RegistrationLegalDate { get; set; }
        /// <summary>
        /// Data odmowy rejestracji VAT.
        /// </summary>
        [DataMember(Name = "registrationDenialDate", EmitDefaultValue = false)]
        public DateTime? RegistrationDenialDate { get; set; }
        /// <summary>
        /// Podstawa prawna odmowy rejestracji VAT.
        /// </summary>
        [DataMember(Name = "registrationDenialBasis", EmitDefaultValue = false)]
        public string RegistrationDenialBasis { get; set; }
        /// <summary>
        /// Data przywrócenia podatnika VAT.
        /// </summary>
        [DataMember(Name = "restorationDate", EmitDefaultValue = false)]
        public DateTime? RestorationDate { get; set; }
        /// <summary>
        /// Podstawa prawna przywrócenia podatnika VAT.
        /// </summary>
        [DataMember(Name = "restorationBasis", EmitDefaultValue = false)]
        public string RestorationBasis { get; set; }
        /// <summary>
        /// Data wykreślenia odmowy rejestracji VAT.
        /// </summary>
        [DataMember(Name = "removalDate", EmitDefaultValue = false)]
        public DateTime? RemovalDate { get; set; }
        /// <summary>
        /// Podstawa prawna wykreślenia odmowy rejestracji VAT.
        /// </summary>
        [DataMember(Name = "removalBasis", EmitDefaultValue = false)]
        public string RemovalBasis { get; set; }
        /// <summary>
        /// Numery kont bankowych rejestracyjnych.
        /// </summary>
        [DataMember(Name = "accountNumbers", EmitDefaultValue = false)]
        public List<string> AccountNumbers { get; set; }
        /// <summary>
        /// Czy podmiot posiada maski kont wirtualnych.
        /// </summary>
        [DataMember(Name = "hasVirtualAccounts", EmitDefaultValue = false)]
        public bool? HasVirtualAccounts { get; set; }
        /// <inheritdoc />
        public override string ToString()
        {
            return $"Nazwa:{Name}," +
                $"NIP:{Nip}," +
                $"Status VAT:{StatusVat}," +
                $"REGON:{Regon}," +
                $"PESEL:{Pesel}," +
                $"KRS:{Krs}," +
                $"Adres siedziby:{ResidenceAddress}," +
                $"Adres korespondencj:{WorkingAddress}," +
                $"Reprezentancji:{Representatives.MembersValues()}," +
                $"Prokurenc:{AuthorizedClerks.MembersValues()}," +
                $"Wspólnicy:{Partners.MembersValues()}," +
                $"Data rej.podatnika VAT:{RegistrationLegalDate}," +
                $"Data odmowy rej.pod.VAT:{RegistrationDenialDate}," +
                $"Podstawa prawna odmowy rej.:{RegistrationDenialBasis}," +
                $"Data przywrócenia pod.VAT:{RestorationDate}," +
                $"Podstawa prawna przywrócenia pod.VAT:{RestorationBasis}," +
                $"Konta bankowe:{AccountNumbers.MembersValues()}," +
                $"Podmiot posiada maski kont wirtualnych:{HasVirtualAccounts}";
        }
    }
}
