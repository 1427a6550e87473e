using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Extensions;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.DB.DataRecords
{
    [DebuggerDisplay("{ToString(),nq}")]
    public class WykonanieGrupoweListaBlokow : List<WykonanieGrupoweBlok>
    {
#if DEBUG
        [DebuggerHidden()]
#endif
        public WykonanieGrupoweListaBlokow(IEnumerable<WykonanieGrupoweBlok> lista) => lista.ToList().ForEach(b => Add(new WykonanieGrupoweBlok(b)));

#if DEBUG
        [DebuggerHidden()]
#endif
        public WykonanieGrupoweListaBlokow(IDataReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            reader.Select(r => WykonanieGrupoweBlok.FromDataReader(r)).ToList().ForEach(b => Add(new WykonanieGrupoweBlok(b)));
        }

        public override string ToString() => this.MembersValues();
    }
}
