// Przykładowy host natywny: czyta ze standardowego wejścia wiersze "Funkcja arg1 arg2 ...", wywołuje funkcję
// o tej nazwie z ExportAPI/Unmanaged z argumentami przekształconymi na typy jej parametrów (NaDzien to dzień
// jako liczba daty OLE) i wypisuje wynik, a po kodzie ujemnym także OstatniKomunikatBledu().
// Wszystkie wiersze działają w jednym procesie, więc UstawDostawceSystemu/UstawRodzajSystemu obowiązują dla kolejnych.
using System;
using System.Globalization;
using System.Linq;
using PELSANIA.RALSAVEL.RD.WPVAT.API.ExportAPI;

namespace PELSANIA.RALSAVEL.RD.WPVAT.Example
{
    internal static class Program
    {
        private static void Main()
        {
            string wiersz;
            while ((wiersz = Console.ReadLine()) != null)
            {
                var czesci = wiersz.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (czesci.Length == 0)
                    continue;
                var funkcja = typeof(Unmanaged).GetMethod(czesci[0]);
                if (funkcja == null)
                {
                    Console.WriteLine($"Nieznana funkcja {czesci[0]}");
                    continue;
                }
                var argumenty = funkcja.GetParameters()
                    .Select((p, i) => i + 1 < czesci.Length ? Convert.ChangeType(czesci[i + 1], p.ParameterType, CultureInfo.InvariantCulture) : null)
                    .ToArray();
                var wynik = funkcja.Invoke(null, argumenty);
                Console.WriteLine($"{czesci[0]}: {wynik}");
                if (wynik is int kod && kod < 0)
                    Console.WriteLine($"  {Unmanaged.OstatniKomunikatBledu()}");
            }
        }
    }
}
