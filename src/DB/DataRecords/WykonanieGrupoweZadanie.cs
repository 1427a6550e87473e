using System;
using System.Data;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Extensions;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.DB.DataRecords
{
    public class WykonanieGrupoweZadanie
    {
        public WykonanieGrupoweZadanie(WykonanieGrupoweZadanie wykonanieGrupoweZadanie)
        {
            if (wykonanieGrupoweZadanie == null)
                throw new ArgumentNullException(nameof(wykonanieGrupoweZadanie));
            ID = wykonanieGrupoweZadanie.ID;
            Kryterium1 = wykonanieGrupoweZadanie.Kryterium1;
            Kryterium2 = wykonanieGrupoweZadanie.Kryterium2;
            Kryterium3 = wykonanieGrupoweZadanie.Kryterium3;
        }

        public WykonanieGrupoweZadanie(int id, object kryterium1, object kryterium2, object kryterium3)
        {
            ID = id;
            Kryterium1 = kryterium1;
            Kryterium2 = kryterium2;
            Kryterium3 = kryterium3;
        }

#if DEBUG
        [System.Diagnostics.DebuggerHidden()]
#endif
        public static WykonanieGrupoweZadanie FromDataReader(IDataReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException(nameof(reader));
            return new WykonanieGrupoweZadanie(reader.Get<int>("ID"), reader["Kryterium1"], reader["Kryterium2"], reader["Kryterium3"]);
        }

        public int ID { get; }

        public object Kryterium1 { get; }

        public object Kryterium2 { get; }

        public object Kryterium3 { get; }

        public override string ToString() => $"(ID={ID}, Kryterium1={Kryterium1}, Kryterium2={Kryterium2}, Kryterium3={Kryterium3})";
    }
}
