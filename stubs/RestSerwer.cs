// Stand-in zdalnych systemów REST: białej listy podatników VAT Ministerstwa Finansów (/api/search/...)
// i serwisu sprawdzającego dostawcy (/api/Check/...). Odpowiada z małego rejestru w pliku rejestr.json:
// "podatnicy" mają pola modeli src/RemoteAPI/MFRestAPI/Model/Entity.cs i EntityPerson.cs,
// "klienci" to rachunki kontrahentów dostawcy przypisane do nagłówka AccessToken.
using System.Globalization;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace WPVAT.Stubs;

static class RestSerwer
{
    public static WebApplication Utworz(int port, string plikRejestru)
    {
        var rejestr = JsonNode.Parse(File.ReadAllText(plikRejestru))!;
        var podatnicy = rejestr["podatnicy"]!.AsArray().Select(p => p!).ToList();

        bool NaLiscie(string nip, string rachunek) => podatnicy.Any(p =>
            (string?)p["nip"] == nip && p["accountNumbers"]!.AsArray().Any(a => (string?)a == rachunek));

        var budowniczy = WebApplication.CreateSlimBuilder();
        budowniczy.WebHost.UseUrls($"http://127.0.0.1:{port}");
        budowniczy.Logging.ClearProviders();
        var app = budowniczy.Build();

        // Każda odpowiedź wymaga parametru date (yyyy-MM-dd); błąd danych wejściowych to 400 {"code","message"}.
        app.Use(async (kontekst, dalej) =>
        {
            if (!DateTime.TryParseExact(kontekst.Request.Query["date"], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _))
                await Blad("WL-112", "Pole 'date' nie może być puste i musi mieć format yyyy-MM-dd.").ExecuteAsync(kontekst);
            else
                await dalej(kontekst);
        });

        app.MapGet("/api/search/nip/{nip}", (string nip) =>
            NipPoprawny(nip)
                ? Wynik(new JsonObject { ["subject"] = podatnicy.FirstOrDefault(p => (string?)p["nip"] == nip)?.DeepClone() })
                : BladNip());

        app.MapGet("/api/search/nips/{nipy}", (string nipy) =>
        {
            var lista = nipy.Split(',');
            if (lista.Length > 30) return Blad("WL-115", "Maksymalna liczba przekazanych numerów NIP to 30.");
            // Niepoprawny NIP z listy dostaje błąd we własnym wpisie; pozostałe wpisy mają podmioty.
            return Wynik(new JsonObject
            {
                ["entries"] = new JsonArray(lista.Select(n => (JsonNode)(NipPoprawny(n)
                    ? new JsonObject
                    {
                        ["identifier"] = n,
                        ["subjects"] = new JsonArray(podatnicy.Where(p => (string?)p["nip"] == n).Select(p => p.DeepClone()).ToArray())
                    }
                    : new JsonObject { ["identifier"] = n, ["error"] = BladNipTresc() })).ToArray())
            });
        });

        app.MapGet("/api/search/bank-account/{rachunek}", (string rachunek) =>
            Regex.IsMatch(rachunek, @"^\d{26}$")
                ? Wynik(new JsonObject
                {
                    ["subjects"] = new JsonArray(podatnicy.Where(p => p["accountNumbers"]!.AsArray().Any(a => (string?)a == rachunek))
                                                          .Select(p => p.DeepClone()).ToArray())
                })
                : Blad("WL-109", "Pole 'bankAccount' ma nieprawidłową długość. Wymagane 26 znaków."));

        app.MapGet("/api/Check/nip/{nip}/bank-account/{rachunek}", (string nip, string rachunek) => Wynik(new JsonObject
        {
            ["nip"] = nip,
            ["bankAccount"] = rachunek,
            ["customerStatus"] = NaLiscie(nip, rachunek) ? "Aktywny" : "Nieaktywny"
        }));

        app.MapPost("/api/Check/checkmulti/20191121", (HttpRequest zadanie) =>
        {
            var klienci = rejestr["klienci"]?[zadanie.Headers["AccessToken"].ToString()]?.AsArray() ?? [];
            return Json(new JsonObject
            {
                ["customers"] = new JsonArray(klienci.Select(k => (JsonNode)new JsonObject
                {
                    ["customer"] = new JsonObject
                    {
                        ["nip"] = (string?)k!["nip"],
                        ["bankAccount"] = (string?)k["bankAccount"],
                        ["customerState"] = NaLiscie((string)k["nip"]!, (string)k["bankAccount"]!) ? "Aktywny" : "Nieaktywny"
                    }
                }).ToArray())
            });
        });

        return app;
    }

    /// <summary>NIP: 10 cyfr, ostatnia zgodna z sumą kontrolną (wagi 6 5 7 2 3 4 5 6 7, modulo 11).</summary>
    static bool NipPoprawny(string nip)
    {
        if (!Regex.IsMatch(nip, @"^\d{10}$")) return false;
        int[] wagi = [6, 5, 7, 2, 3, 4, 5, 6, 7];
        return wagi.Select((w, i) => w * (nip[i] - '0')).Sum() % 11 == nip[9] - '0';
    }

    static IResult Wynik(JsonObject wynik)
    {
        wynik["requestId"] = Guid.NewGuid().ToString("N")[..10];
        return Json(new JsonObject { ["result"] = wynik });
    }

    static JsonObject BladNipTresc() => BladTresc("WL-113", "Pole 'NIP' ma nieprawidłową wartość (wymagane 10 cyfr z poprawną cyfrą kontrolną).");

    static IResult BladNip() => Json(BladNipTresc(), 400);

    static JsonObject BladTresc(string kod, string komunikat) => new JsonObject { ["code"] = kod, ["message"] = komunikat };

    static IResult Blad(string kod, string komunikat) => Json(BladTresc(kod, komunikat), 400);

    static IResult Json(JsonObject tresc, int? status = null) => Results.Text(tresc.ToJsonString(), "application/json", statusCode: status);
}
