using System;
using System.Data;
using System.Diagnostics;
using System.Reflection;
using PELSANIA.RALSAVEL.RD.WPVAT.API.ExportAPI;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Extensions;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.DB.DataRecords
{
    public class WykonanieGrupoweBlok
    {
#if DEBUG
        [DebuggerHidden()]
#endif
        public WykonanieGrupoweBlok(WykonanieGrupoweBlok wykonanieGrupoweBlok)
        {
            if (wykonanieGrupoweBlok == null)
                throw new ArgumentNullException(nameof(wykonanieGrupoweBlok));
            KryteriumNaDzien = wykonanieGrupoweBlok.KryteriumNaDzien;
            MetodaWywolywana = wykonanieGrupoweBlok.MetodaWywolywana;
            IloscPozycji = wykonanieGrupoweBlok.IloscPozycji;
        }

#if DEBUG
        [DebuggerHidden()]
#endif
        public WykonanieGrupoweBlok(DateTime kryteriumNaDzien, MethodInfo metodaWywolywana, int iloscPozycji)
        {
            if (metodaWywolywana == null)
                throw new ArgumentNullException(nameof(metodaWywolywana));
            KryteriumNaDzien = kryteriumNaDzien;
            MetodaWywolywana = metodaWywolywana ?? throw new ArgumentNullException(nameof(metodaWywolywana));
            IloscPozycji = iloscPozycji;
        }

#if DEBUG
        [DebuggerHidden()]
#endif
        public static WykonanieGrupoweBlok FromDataReader(IDataReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException(nameof(reader));
            var metodaWywolywana = reader.Get<string>("MetodaWywolywana");
            var metoda = ExportedMethods.ZnajdzMetode(metodaWywolywana);
            if (metoda == null)
                throw new Exception("Nieznana metoda " + metodaWywolywana + " do wykonania grupowego!");
            return new WykonanieGrupoweBlok(reader.Get<DateTime>("KryteriumNaDzien"), metoda, reader.Get<int>("Pozycji"));
        }

        public DateTime KryteriumNaDzien { get; }

        public MethodInfo MetodaWywolywana { get; }

        public int IloscPozycji { get; }

        public override string ToString() => $"KryteriumNaDzien={KryteriumNaDzien.ToShortDateString()},MetodaWywolywana={MetodaWywolywana},Pozycji={IloscPozycji}";
    }
}
