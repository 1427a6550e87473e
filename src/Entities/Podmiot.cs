/*
 * Holds one taxpayer record from the VAT API and converts it between three forms: the remote MF
 * Entity, a Customer record, and XML. The Entity constructor or Assign(Entity) reads the remote
 * Entity, and Assign(Customer) reads a Customer. NIP, REGON, PESEL and the VAT status are typed
 * members marked XmlIgnore, so XML reads and writes them through string proxy properties. The
 * Specified properties tell XmlSerializer to leave out empty lists, unset values and empty legal
 * entries. Assign refills the get-only lists and legal entries in place, but replaces the
 * identifiers with new objects, and FillRandom builds test data through the same members.
 */
using PELSANIA.RALSAVEL.RD.Entity;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Enumerators;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Extensions;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Interfaces;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.PELSANIARestAPI.Model;
using System;
using System.Xml.Serialization;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.Entities
{
    using Entity = PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI.MFRestAPI.Model.Entity;

    /// <summary>
    /// Encja podmiotu wg. definicji na API KAS VAT.
    /// </summary>
    public class Podmiot : IRandomizable
    {
        /// <summary>
        /// Nazwa.
        /// </summary>
        public string Nazwa { get; set; }
        /// <summary>
        /// NIP.
        /// </summary>
        [XmlIgnore]
        public NIP NIP { get; set; } = new NIP();
        /// <summary>
        /// Status VAT.
        /// </summary>
        [XmlIgnore]
        public CzynnyPodatnikStatus? StatusVAT { get; set; }
        /// <summary>
        /// REGON.
        /// </summary>
        [XmlIgnore]
        public REGON REGON { get; set; } = new REGON();
        /// <summary>
        /// PESEL.
        /// </summary>
        [XmlIgnore]
        public PESEL PESEL { get; set; } = new PESEL();
        /// <summary>
        /// KRS.
        /// </summary>
        public string KRS { get; set; }
        /// <summary>
        /// Adres siedziby.
        /// </summary>
        public string AdresSiedziby { get; set; }
        /// <summary>
        /// Adres korespondencji.
        /// </summary>
        public string AdresDzialalnosci { get; set; }
        /// <summary>
        /// Reprezentanci.
        /// </summary>
        public OsobyPodmioty Reprezentanci { get; } = new OsobyPodmioty();
        /// <summary>
        /// Prokurenci.
        /// </summary>
        public OsobyPodmioty Prokurenci { get; } = new OsobyPodmioty();
        /// <summary>
        /// Wspólnicy.
        /// </summary>
        public OsobyPodmioty Wspolnicy { get; } = new OsobyPodmioty();
        /// <summary>
        /// Data rejestracji VAT.
        /// </summary>
        public DateTime? DataRejestracjiVAT { get; set; }
        /// <summary>
        /// Odmowa rejestracji VAT.
        /// </summary>
        public EncjaPrawna OdmowaRejestracjiVAT { get; } = new EncjaPrawna();
        /// <summary>
        /// Przywrócenie podatnika VAT.
        /// </summary>
        public EncjaPrawna PrzywroceniePodatnikaVAT { get; } = new EncjaPrawna();
        /// <summary>
        /// Wykreślenie odmowy rejestracji VAT.
        /// </summary>
        public EncjaPrawna WykresleniaOdmowyRejestracjiVAT { get; } = new EncjaPrawna();
        /// <summary>
        /// Konta bankowe rejestracyjne.
        /// </summary>
        public RachunkiBankowe RachunkiBankowe { get; } = new RachunkiBankowe();
        /// <summary>
        /// Podmiot posiada maski kont wirtualnych.
        /// </summary>
        public bool? MaWirtualneRachunki { get; set; }

        /// <summary>
        /// XML form of StatusVAT. A null status gives a null string, and XmlSerializer then writes
        /// no StatusVAT element.
        /// </summary>
        [XmlElement("StatusVAT")]
        public string StatusVATText
        {
            get
            {
                // GetType on the boxed nullable gives the enum type, so GetEnumName returns the
                // member's name rather than its number.
                return StatusVAT?.GetType().GetEnumName(StatusVAT);
            }
            set
            {
                // XmlEnumTo parses the text into CzynnyPodatnikStatus, and the result is stored in
                // StatusVAT, the member the rest of the code reads.
                StatusVAT = value.XmlEnumTo<CzynnyPodatnikStatus>();
            }
        }
        [XmlElement("NIP")]
        public string NIPText
        {
            get
            {
                // The NIP is written as its BasePlain text passed through NullIfEmpty. A null
                // result means no NIP element is written.
                return NIP.BasePlain.NullIfEmpty();
            }
            set
            {
                // Deserialization writes into the existing NIP object instead of creating one, so
                // the object must already exist, which the property initializer ensures.
                NIP.BasePlain = value;
            }
        }
        /// <summary>
        /// Same proxy pattern as NIPText, for REGON.
        /// </summary>
        [XmlElement("REGON")]
        public string REGONText
        {
            get
            {
                return REGON.BasePlain.NullIfEmpty();
            }
            set
            {
                REGON.BasePlain = value;
            }
        }
        /// <summary>
        /// Same proxy pattern as NIPText, for PESEL.
        /// </summary>
        [XmlElement("PESEL")]
        public string PESELText
        {
            get
            {
                return PESEL.BasePlain.NullIfEmpty();
            }
            set
            {
                PESEL.BasePlain = value;
            }
        }
        /// <summary>
        /// Follows XmlSerializer's XSpecified convention: while this is false the Reprezentanci
        /// element is not written, so an empty list produces no element at all.
        /// </summary>
        [XmlIgnore]
        public bool ReprezentanciSpecified
        {
            get
            {
                return Reprezentanci.Count > 0;
            }
        }
        /// <summary>
        /// Same rule for Prokurenci.
        /// </summary>
        [XmlIgnore]
        public bool ProkurenciSpecified
        {
            get
            {
                return Prokurenci.Count > 0;
            }
        }
        /// <summary>
        /// Same rule for Wspolnicy.
        /// </summary>
        [XmlIgnore]
        public bool WspolnicySpecified
        {
            get
            {
                return Wspolnicy.Count > 0;
            }
        }
        /// <summary>
        /// An unset registration date leaves the element out instead of writing a default date.
        /// </summary>
        [XmlIgnore]
        public bool DataRejestracjiVATSpecified
        {
            get
            {
                return DataRejestracjiVAT != null;
            }
        }
        /// <summary>
        /// The legal entry is written only when EncjaPrawna reports that it is not empty.
        /// </summary>
        [XmlIgnore]
        public bool OdmowaRejestracjiVATSpecified
        {
            get
            {
                return !OdmowaRejestracjiVAT.IsEmpty;
            }
        }
        [XmlIgnore]
        public bool PrzywroceniePodatnikaVATSpecified
        {
            get
            {
                return !PrzywroceniePodatnikaVAT.IsEmpty;
            }
        }
        [XmlIgnore]
        public bool WykresleniaOdmowyRejestracjiVATSpecified
        {
            get
            {
                return !WykresleniaOdmowyRejestracjiVAT.IsEmpty;
            }
        }
        /// <summary>
        /// No RachunkiBankowe element is written for an empty account list.
        /// </summary>
        [XmlIgnore]
        public bool RachunkiBankoweSpecified
        {
            get
            {
                return this.RachunkiBankowe.Count > 0;
            }
        }
        [XmlIgnore]
        public bool MaWirtualneRachunkiSpecified
        {
            get
            {
                return MaWirtualneRachunki != null;
            }
        }
        /// <summary>
        /// Konstruktor domyślny.
        /// </summary>
        public Podmiot()
        {
        }
        /// <summary>
        /// Konstruktor kopiujący.
        /// </summary>
        public Podmiot(Podmiot podmiot)
        {
            // A null source is rejected before any field is read.
            if(podmiot == null)
            {
                throw new ArgumentNullException(nameof(podmiot));
            }
            Nazwa = podmiot.Nazwa;
            // NIP, REGON, PESEL, the person lists, the legal entries and the accounts are rebuilt
            // through their own constructors, so the copy holds new objects and shares none of the
            // source's. The get-only members can be assigned here only because this is a
            // constructor.
            NIP = new NIP(podmiot.NIP);
            StatusVAT = podmiot.StatusVAT;
            REGON = new REGON(podmiot.REGON);
            PESEL = new PESEL(podmiot.PESEL);
            KRS = podmiot.KRS;
            AdresSiedziby = podmiot.AdresSiedziby;
            AdresDzialalnosci = podmiot.AdresDzialalnosci;
            Reprezentanci = new OsobyPodmioty(podmiot.Reprezentanci);
            Prokurenci = new OsobyPodmioty(podmiot.Prokurenci);
            Wspolnicy = new OsobyPodmioty(podmiot.Wspolnicy);
            DataRejestracjiVAT = podmiot.DataRejestracjiVAT;
            OdmowaRejestracjiVAT = new EncjaPrawna(podmiot.OdmowaRejestracjiVAT);
            PrzywroceniePodatnikaVAT = new EncjaPrawna(podmiot.PrzywroceniePodatnikaVAT);
            WykresleniaOdmowyRejestracjiVAT = new EncjaPrawna(podmiot.WykresleniaOdmowyRejestracjiVAT);
            RachunkiBankowe = new RachunkiBankowe(podmiot.RachunkiBankowe);
            MaWirtualneRachunki = podmiot.MaWirtualneRachunki;
        }
        /// <summary>
        /// Konstruktor inicjujący NIP, status i rachunki bankowe.
        /// </summary>
        public Podmiot(NIP nIP, CzynnyPodatnikStatus? status = null, params RachunekBankowy[] rachunkiBankowe)
        {
            // The given NIP is wrapped in a new NIP object instead of being stored as is.
            NIP = new NIP(nIP);
            StatusVAT = status;
            // The params array is appended to the account list, which starts empty. A call that
            // passes no accounts leaves the list empty.
            RachunkiBankowe.AddRange(rachunkiBankowe);
        }
        /// <summary>
        /// Konstruktor inicjujący encję API MF.
        /// </summary>
        /// <param name="entity"></param>
        public Podmiot(Entity entity) : this()
        {
            // Assign needs the list and legal-entry objects created by the property initializers,
            // and these already exist when it runs.
            Assign(entity);
        }
        /// <summary>
        /// Przypisuje na podstawie encji API MF.
        /// </summary>
        /// <param name="entity">Encja</param>
        public void Assign(Entity entity)
        {
            // The null check comes before any field changes, so a rejected call leaves the object
            // as it was.
            if(entity == null)
            {
                throw new ArgumentNullException(nameof(entity));
            }
            Nazwa = entity.Name;
            // Identifiers are replaced by new objects built from the remote strings. The get-only
            // lists below are refilled in place through their own Assign methods.
            NIP = new NIP(entity.Nip);
            // RestEnumTo maps the remote statusVat text to CzynnyPodatnikStatus.
            StatusVAT = entity.StatusVat.RestEnumTo<CzynnyPodatnikStatus>();
            REGON = new REGON(entity.Regon);
            PESEL = new PESEL(entity.Pesel);
            KRS = entity.Krs;
            AdresSiedziby = entity.ResidenceAddress;
            AdresDzialalnosci = entity.WorkingAddress;
            Reprezentanci.Assign(entity.Representatives);
            Prokurenci.Assign(entity.AuthorizedClerks);
            Wspolnicy.Assign(entity.Partners);
            DataRejestracjiVAT = entity.RegistrationLegalDate;
            // Each legal entry takes its date and its legal basis from two separate remote fields.
            OdmowaRejestracjiVAT.Assign(entity.RegistrationDenialDate, entity.RegistrationDenialBasis);
            PrzywroceniePodatnikaVAT.Assign(entity.RestorationDate, entity.RestorationBasis);
            WykresleniaOdmowyRejestracjiVAT.Assign(entity.RemovalDate, entity.RemovalBasis);
            // The remote account numbers arrive as plain strings in a List<string>.
            RachunkiBankowe.Assign(entity.AccountNumbers);
            MaWirtualneRachunki = entity.HasVirtualAccounts;
        }
        /// <summary>
        /// Przypisuje na podstawie informacji o kliencie. 
        /// </summary>
        /// <param name="customer">Informacja o kliencie.</param>
        public void Assign(Customer customer)
        {
            if(customer == null)
            {
                throw new ArgumentNullException(nameof(customer));
            }
            // Only the name, the NIP and the bank accounts are set. The name is blanked, and every
            // other field keeps its previous value.
            Nazwa = "";
            NIP = new NIP(customer._Customer.Nip);
            // The account list is reassigned from a one-element list. That single account is the
            // customer's bank account as an IBAN, with the customer state mapped to
            // RachunekBankowyStatus by RestEnumTo and the virtual flag set to false.
            RachunkiBankowe.Assign(new RachunkiBankowe(new RachunekBankowy(new IBAN(customer._Customer.BankAccount), customer._Customer.CustomerState.RestEnumTo<RachunekBankowyStatus>(), false)));
        }
        /// <summary>
        /// Porównuje NIP obu.
        /// </summary>
        /// <param name="e">Encja API MF.</param>
        /// <param name="p">Podmiot</param>
        /// <returns>True/false</returns>
        public static bool CompareNIP(Entity e, Podmiot p)
        {
            // The remote string is wrapped in a NIP, and both sides are compared by BasePlain. A
            // null p puts null on the left, so the result is true only if the right side's
            // BasePlain is also null. A null e passes null to the NIP constructor.
            return p?.NIP.BasePlain == new NIP(e?.Nip).BasePlain;
        }
        /// <summary>
        /// Porównuje REGON obu.
        /// </summary>
        /// <param name="e">Encja API MF.</param>
        /// <param name="p">Podmiot</param>
        /// <returns>True/false</returns>
        public static bool CompareREGON(Entity e, Podmiot p)
        {
            // Same comparison as CompareNIP, for REGON.
            return p?.REGON.BasePlain == new REGON(e?.Regon).BasePlain;
        }
        /// <summary>
        /// Porównuje PESEL obu.
        /// </summary>
        /// <param name="e">Encja API MF.</param>
        /// <param name="p">Podmiot</param>
        /// <returns>True/false</returns>
        public static bool ComparePESEL(Entity e, Podmiot p)
        {
            // Same comparison as CompareNIP, for PESEL.
            return p?.PESEL.BasePlain == new PESEL(e?.Pesel).BasePlain;
        }
        /// <summary>
        /// Porównuje NIP obu.
        /// </summary>
        /// <param name="c">Informacja o kliencie</param>
        /// <param name="p">Podmiot</param>
        /// <returns>True/false</returns>
        public static bool CompareNIP(Customer c, Podmiot p)
        {
            // Same NIP comparison, with the right side taken from the Customer's inner _Customer
            // record.
            return p?.NIP.BasePlain == new NIP(c?._Customer.Nip).BasePlain;
        }
        /// <summary>
        /// Overwrites every field with random test data. Each list is cleared before its FillRandom
        /// call, so earlier items cannot remain next to the random ones.
        /// </summary>
        public void FillRandom()
        {
            Nazwa = Rnd.TextAlphaDigit(250);
            NIP = NIP.GetRandom();
            StatusVAT = Rnd.Enum<CzynnyPodatnikStatus>();
            REGON = REGON.GetRandom();
            PESEL = PESEL.GetRandom();
            KRS = Rnd.TextDigit(10, 10);
            AdresSiedziby = Rnd.TextAlphaDigit(200);
            AdresDzialalnosci = Rnd.TextAlphaDigit(200);
            Reprezentanci.Clear();
            Reprezentanci.FillRandom();
            Prokurenci.Clear();
            Prokurenci.FillRandom();
            Wspolnicy.Clear();
            Wspolnicy.FillRandom();
            // The registration date is drawn between a fixed start date and the current time.
            DataRejestracjiVAT = Rnd.Date(default(Rnd.DatePart), new DateTime(2019, 9, 1), DateTime.Now);
            OdmowaRejestracjiVAT.FillRandom();
            PrzywroceniePodatnikaVAT.FillRandom();
            WykresleniaOdmowyRejestracjiVAT.FillRandom();
            RachunkiBankowe.Clear();
            RachunkiBankowe.FillRandom();
            MaWirtualneRachunki = Rnd.Bool();
        }
        public override string ToString()
        {
            // Joins every field into one comma-separated label:value line, and nested objects
            // appear through their own ToString.
            return $"Nazwa:{Nazwa}," +
                $"NIP:{NIP}," +
                $"Status VAT:{StatusVAT}," +
                $"REGON:{REGON}," +
                $"PESEL:{PESEL}," +
                $"KRS:{KRS}," +
                $"Adres siedziby:{AdresSiedziby}," +
                $"Adres korespondencj:{AdresDzialalnosci}," +
                $"Reprezentancji:{Reprezentanci}," +
                $"Prokurenci:{Prokurenci}," +
                $"Wspólnicy:{Wspolnicy}," +
                $"Data rej.podatnika VAT:{DataRejestracjiVAT}," +
                $"Odmowa rej.pod.VAT:{OdmowaRejestracjiVAT}," +
                $"Przywrócenie pod.VAT:{PrzywroceniePodatnikaVAT}," +
                $"Wykreślenie odmowy pod.VAT:{WykresleniaOdmowyRejestracjiVAT}," +
                $"Konta bankowe:{RachunkiBankowe}," +
                $"Podmiot posiada maski kont wirtualnych:{MaWirtualneRachunki}";
        }
    }
}
