/*
 * Represents one bank account of a taxpayer: a typed IBAN, an optional status and a virtual flag.
 * All three are written as XML attributes. The IBAN and the status go through string proxies
 * because their typed members are marked XmlIgnore. An account can be built empty, copied from
 * another, built from an IBAN with an optional status and flag, or filled with random test data.
 */
using PELSANIA.RALSAVEL.RD.Entity;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Enumerators;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Extensions;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Interfaces;
using System;
using System.Xml.Serialization;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.Entities
{
    /// <summary>
    /// Encja rachunku bankowego wg. definicji na API KAS VAT.
    /// </summary>
    public class RachunekBankowy : IRandomizable
    {
        /// <summary>
        /// Numer.
        /// </summary>
        [XmlIgnore]
        public IBAN IBAN { get; set; } = new IBAN();
        /// <summary>
        /// Status.
        /// </summary>
        [XmlIgnore]
        public RachunekBankowyStatus? Status { get; set; }
        /// <summary>
        /// Wirtualny.
        /// </summary>
        [XmlAttribute]
        public bool Wirtualny { get; set; }
        /// <summary>
        /// The IBAN is written as its BasePlain text. Deserialization writes into the existing IBAN
        /// object created by the property initializer.
        /// </summary>
        [XmlAttribute("IBAN")]
        public string IBANText
        {
            get
            {
                return IBAN.BasePlain;
            }
            set
            {
                IBAN.BasePlain = value;
            }
        }
        [XmlAttribute("Status")]
        public string StatusText
        {
            get
            {
                // A null status gives a null string, so no Status attribute is written; otherwise
                // the enum member's name is used.
                return Status?.GetType().GetEnumName(Status);
            }
            set
            {
                // XmlEnumTo parses the attribute text into RachunekBankowyStatus.
                Status = value.XmlEnumTo<RachunekBankowyStatus>();
            }
        }
        /// <summary>
        /// Konstruktor domyślny.
        /// </summary>
        public RachunekBankowy()
        {
        }
        /// <summary>
        /// Konstruktor kopiujący.
        /// </summary>
        /// <param name="rachunekBankowy"></param>
        public RachunekBankowy(RachunekBankowy rachunekBankowy)
        {
            // A null source is rejected. The copy gets a new IBAN object built from the source's
            // IBAN.
            if(rachunekBankowy == null)
            {
                throw new ArgumentNullException(nameof(rachunekBankowy));
            }
            IBAN = new IBAN(rachunekBankowy.IBAN);
            Status = rachunekBankowy.Status;
            Wirtualny = rachunekBankowy.Wirtualny;
        }
        /// <summary>
        /// Konstruktor przyjmujący Numer, status i atrybut wirtualności.
        /// </summary>
        /// <param name="iBAN"></param>
        /// <param name="status"></param>
        /// <param name="wirtualny"></param>
        public RachunekBankowy(IBAN iBAN, RachunekBankowyStatus? status = null, bool wirtualny = false)
        {
            // A new IBAN is built from the argument instead of keeping the caller's object.
            IBAN = new IBAN(iBAN);
            Status = status;
            Wirtualny = wirtualny;
        }
        /// <summary>
        /// Replaces all three values with random ones.
        /// </summary>
        public void FillRandom()
        {
            IBAN = IBAN.GetRandom();
            Status = Rnd.Enum<RachunekBankowyStatus>();
            Wirtualny = Rnd.Bool();
        }
        public override string ToString()
        {
            return $"Numer={IBAN},Status={Status},Wirtualny={Wirtualny}";
        }
    }
}
