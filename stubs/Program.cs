// Stand-in: uruchamia w jednym procesie zastępczy serwer SQL Server (TdsSerwer.cs, przekazuje do PostgreSQL)
// oraz zastępcze systemy zdalne MF i dostawcy (RestSerwer.cs, odpowiadają z pliku rejestr.json).
// Użycie: WPVAT.Stubs --tds PORT --http PORT --pg "Host=...;Port=..." --rejestr PLIK
using WPVAT.Stubs;

string Opcja(string nazwa, string domyslna)
{
    var i = Array.IndexOf(args, nazwa);
    return i >= 0 && i + 1 < args.Length ? args[i + 1] : domyslna;
}

var tds = new TdsSerwer(int.Parse(Opcja("--tds", "14330")), Opcja("--pg", "Host=127.0.0.1;Port=5432"));
var rest = RestSerwer.Utworz(int.Parse(Opcja("--http", "18080")), Opcja("--rejestr", Path.Combine(AppContext.BaseDirectory, "rejestr.json")));
await Task.WhenAny(tds.Uruchom(), rest.RunAsync());
