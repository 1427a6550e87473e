using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Extensions;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.DB.DataRecords
{
    [DebuggerDisplay("{ToString(),nq}")]
    public class WykonanieGrupoweListaZadan : List<WykonanieGrupoweZadanie>
    {
        public WykonanieGrupoweListaZadan(IEnumerable<WykonanieGrupoweZadanie> lista) => lista.ToList().ForEach(z => Add(new WykonanieGrupoweZadanie(z)));

#if DEBUG
        [DebuggerHidden()]
#endif
        public WykonanieGrupoweListaZadan(IDataReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException(nameof(reader));
            reader.Select(r => WykonanieGrupoweZadanie.FromDataReader(r)).ToList().ForEach(z => Add(new WykonanieGrupoweZadanie(z)));
        }

        public override string ToString() => this.MembersValues();
    }
}
