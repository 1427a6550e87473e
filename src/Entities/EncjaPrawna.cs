using System;
using System.Xml;
using System.Xml.Serialization;
using PELSANIA.RALSAVEL.RD.Entity;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Interfaces;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.Entities
{
    public class EncjaPrawna : IRandomizable
    {
        [XmlElement(ElementName = "Data")]
        public string DataText
        {
            get => Data.HasValue ? XmlConvert.ToString(Data.Value, XmlDateTimeSerializationMode.Unspecified) : null;
            set => Data = !string.IsNullOrEmpty(value) ? XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.Unspecified) : (DateTime?)null;
        }

        [XmlIgnore]
        public DateTime? Data { get; set; }

        public string Podstawa { get; set; }

        public bool IsEmpty => !Data.HasValue && string.IsNullOrEmpty(Podstawa);

        public EncjaPrawna()
        {
        }

        public EncjaPrawna(EncjaPrawna encjaPrawna) => Assign(encjaPrawna);

        public EncjaPrawna(DateTime? data, string podstawa) => Assign(data, podstawa);

#if DEBUG
        [System.Diagnostics.DebuggerHidden()]
#endif
        public void Assign(EncjaPrawna encjaPrawna)
        {
            if (encjaPrawna == null)
                throw new ArgumentNullException("encjaPrawna");
            Data = encjaPrawna.Data;
            Podstawa = encjaPrawna.Podstawa;
        }

        public void Assign(DateTime? data, string podstawa)
        {
            Data = data;
            Podstawa = podstawa;
        }

        public void FillRandom()
        {
            Data = Rnd.Date(start: new DateTime(2019, 09, 1), end: DateTime.Now);
            Podstawa = Rnd.TextAlphaDigit(200);
        }

        public override string ToString() => $"Data:{Data},Podstawa:{Podstawa}";
    }
}
