// Stand-in SQL Server: mały punkt końcowy TDS 7.4 (tak, jak mówi nim zarządzany System.Data.SqlClient z Mono)
// na porcie pętli zwrotnej, osiągany nazwą serwera "localhost,PORT". Każde połączenie klienta otwiera własne
// połączenie z PostgreSQL (użytkownik, hasło i baza z LOGIN7) i przekazuje do niego wsadowe polecenia SQL,
// sp_executesql i wywołania procedur po nazwie; wartości parametrów są wiązane jako parametry PostgreSQL.
// Bez szyfrowania (PRELOGIN odpowiada "not supported"). "Select @@SPID" i "Kill <id>" odpowiadają
// identyfikatorowi procesu backendu PostgreSQL i jego zakończeniu.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

namespace WPVAT.Stubs;

sealed class TdsSerwer(int port, string polaczeniePg)
{
    public async Task Uruchom()
    {
        var nasluch = new TcpListener(IPAddress.Loopback, port);
        nasluch.Start();
        while (true)
        {
            var klient = await nasluch.AcceptTcpClientAsync();
            klient.NoDelay = true;
            _ = Task.Run(() => new TdsSesja(klient, polaczeniePg).Obsluz());
        }
    }
}

/// <summary>Parametr wywołania: nazwa bez '@', typ PostgreSQL, wartość oraz znacznik wartości domyślnej.</summary>
sealed record Parametr(string Nazwa, NpgsqlDbType Typ, object? Wartosc, bool Domyslny);

sealed class TdsSesja(TcpClient klient, string polaczeniePg)
{
    const byte DONE = 0xFD, DONEPROC = 0xFE, DONEINPROC = 0xFF;
    const ushort DONE_MORE = 0x01, DONE_ERROR = 0x02, DONE_COUNT = 0x10, DONE_ATTN = 0x20;
    // CurCmd tokenu DONE: liczbę zmienionych wierszy SqlClient bierze tylko z DONE polecenia innego niż SELECT.
    const ushort POLECENIE_SELECT = 0xC1, POLECENIE_ZMIANY = 0xC5;
    static readonly byte[] Kolacja = [0x09, 0x04, 0xD0, 0x00, 0x34];

    readonly NetworkStream strumien = klient.GetStream();
    NpgsqlConnection? pg;
    int rozmiarPakietu = 4096;
    byte numerPakietu;

    public void Obsluz()
    {
        try
        {
            while (Czytaj() is (byte typ, byte[] dane))
            {
                switch (typ)
                {
                    case 0x12: Wyslij(Prelogin()); break;
                    case 0x10: if (!Logowanie(dane)) return; break;
                    case 0x01: Wsad(dane); break;
                    case 0x03: Rpc(dane); break;
                    case 0x06: Wyslij(new Tokeny().Done(DONE, DONE_ATTN, 0)); break;
                    default: Wyslij(new Tokeny().Blad(50000, 16, $"Nieobsługiwany typ pakietu 0x{typ:X2}").Done(DONE, DONE_ERROR, 0)); break;
                }
            }
        }
        catch (IOException) { }
        finally
        {
            pg?.Dispose();
            klient.Dispose();
        }
    }

    (byte, byte[])? Czytaj()
    {
        var dane = new MemoryStream();
        var naglowek = new byte[8];
        byte typ;
        do
        {
            if (!CzytajDokladnie(naglowek)) return null;
            typ = naglowek[0];
            var tresc = new byte[(naglowek[2] << 8 | naglowek[3]) - 8];
            if (!CzytajDokladnie(tresc)) return null;
            dane.Write(tresc);
        } while ((naglowek[1] & 0x01) == 0);
        return (typ, dane.ToArray());
    }

    bool CzytajDokladnie(byte[] bufor)
    {
        for (int p = 0, n; p < bufor.Length; p += n)
            if ((n = strumien.Read(bufor, p, bufor.Length - p)) == 0) return false;
        return true;
    }

    void Wyslij(Tokeny tokeny)
    {
        var dane = tokeny.ToArray();
        var porcja = rozmiarPakietu - 8;
        for (int p = 0; p == 0 || p < dane.Length; p += porcja)
        {
            var n = Math.Min(porcja, dane.Length - p);
            var ostatni = p + n >= dane.Length;
            strumien.Write([0x04, (byte)(ostatni ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, numerPakietu++, 0]);
            strumien.Write(dane, p, n);
        }
    }

    static Tokeny Prelogin()
    {
        // VERSION, ENCRYPTION = NOT_SUP, INSTOPT, THREADID, MARS
        (byte, byte[])[] opcje = [(0, [15, 0, 0x07, 0xD0, 0, 0]), (1, [2]), (2, [0]), (3, []), (4, [0])];
        var t = new Tokeny();
        var przesuniecie = opcje.Length * 5 + 1;
        foreach (var (kod, wartosc) in opcje)
        {
            t.Bajt(kod).UShortBE(przesuniecie).UShortBE(wartosc.Length);
            przesuniecie += wartosc.Length;
        }
        t.Bajt(0xFF);
        foreach (var (_, wartosc) in opcje) t.Write(wartosc);
        return t;
    }

    bool Logowanie(byte[] d)
    {
        string Pole(int pozycja, bool haslo = false)
        {
            int przes = BitConverter.ToUInt16(d, pozycja), dl = BitConverter.ToUInt16(d, pozycja + 2) * 2;
            var bajty = d.AsSpan(przes, dl).ToArray();
            if (haslo) // zaciemnienie hasła wymagane przez protokół LOGIN7
                for (int i = 0; i < bajty.Length; i++) { var b = bajty[i] ^ 0xA5; bajty[i] = (byte)((b >> 4) | (b << 4)); }
            return Encoding.Unicode.GetString(bajty);
        }
        rozmiarPakietu = Math.Clamp((int)BitConverter.ToUInt32(d, 8), 512, 32767);
        var uzytkownik = Pole(40);
        var baza = Pole(68);
        try
        {
            pg = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(polaczeniePg)
            {
                Username = uzytkownik, Password = Pole(44, true), Database = baza, SearchPath = "dbo,public", Pooling = false
            }.ConnectionString);
            pg.Open();
        }
        catch (Exception e)
        {
            Wyslij(new Tokeny().Blad(18456, 14, $"Login failed for user '{uzytkownik}'. {e.Message}").Done(DONE, DONE_ERROR, 0));
            return false;
        }
        Wyslij(new Tokeny()
            .EnvChange(1, baza)
            .EnvChangeKolacja()
            .EnvChange(2, "us_english")
            .LoginAck()
            .EnvChange(4, rozmiarPakietu.ToString())
            .Done(DONE, 0, 0));
        return true;
    }

    static int PominNaglowki(byte[] d) => (int)BitConverter.ToUInt32(d, 0);

    void Wsad(byte[] d)
    {
        var p = PominNaglowki(d);
        var t = new Tokeny();
        Wykonaj(t, Encoding.Unicode.GetString(d, p, d.Length - p), [], DONE);
        Wyslij(t.Done(DONE, 0, 0));
    }

    void Rpc(byte[] d)
    {
        var c = new Czytnik(d, PominNaglowki(d));
        var dlugosc = c.UShort();
        var procedura = dlugosc == 0xFFFF ? null : c.Tekst(dlugosc);
        var idProcedury = dlugosc == 0xFFFF ? c.UShort() : 0;
        c.UShort(); // flagi
        var parametry = new List<Parametr>();
        var t = new Tokeny();
        try
        {
            while (!c.Koniec && c.Podglad < 0x80)
                parametry.Add(c.Parametr());
            if (idProcedury == 10) // sp_executesql: polecenie, deklaracje, wartości
                Wykonaj(t, (string)parametry[0].Wartosc!, parametry.Skip(2).ToList(), DONEINPROC);
            else if (procedura != null && Regex.IsMatch(procedura, @"^[\w.\[\]]+$"))
            {
                var uzyte = parametry.Where(x => !x.Domyslny).ToList();
                var nazwa = procedura.Replace("[", "").Replace("]", "");
                using var rodzaj = new NpgsqlCommand("SELECT prokind FROM pg_proc WHERE oid = to_regproc(@n)", pg);
                rodzaj.Parameters.AddWithValue("n", nazwa);
                // Funkcja zwracająca wiersze stoi za procedurą SQL Server, która je wybiera; procedura PostgreSQL przez CALL.
                var sql = (rodzaj.ExecuteScalar() is 'f' ? $"SELECT * FROM {nazwa}(" : $"CALL {nazwa}(")
                          + string.Join(", ", uzyte.Select((x, i) => $"{Identyfikator(x.Nazwa)} => @p{i}")) + ")";
                Wykonaj(t, sql, uzyte.Select((x, i) => x with { Nazwa = "p" + i }).ToList(), DONEINPROC);
            }
            else
                throw new NotSupportedException($"Nieobsługiwana procedura {procedura ?? idProcedury.ToString()}");
        }
        catch (Exception e) when (e is not IOException)
        {
            t.Blad(50000, 16, e.Message);
            Wyslij(t.ReturnStatus(-6).Done(DONEPROC, DONE_ERROR, 0));
            return;
        }
        Wyslij(t.ReturnStatus(0).Done(DONEPROC, 0, 0));
    }

    static string Identyfikator(string nazwa) =>
        Regex.IsMatch(nazwa, @"^\w+$") ? nazwa : throw new ArgumentException($"Nieprawidłowa nazwa parametru {nazwa}");

    static string Przetlumacz(string sql)
    {
        var kill = Regex.Match(sql, @"^\s*kill\s+(\d+)\s*;?\s*$", RegexOptions.IgnoreCase);
        if (kill.Success) return $"SELECT pg_terminate_backend({kill.Groups[1].Value})";
        return Regex.Replace(sql, "@@SPID", "pg_backend_pid()", RegexOptions.IgnoreCase);
    }

    void Wykonaj(Tokeny t, string sql, List<Parametr> parametry, byte tokenDone)
    {
        try
        {
            using var polecenie = new NpgsqlCommand(Przetlumacz(sql), pg);
            foreach (var p in parametry)
                polecenie.Parameters.Add(new NpgsqlParameter(p.Nazwa, p.Typ) { Value = p.Wartosc ?? DBNull.Value });
            using var czytnik = polecenie.ExecuteReader();
            do
            {
                if (czytnik.FieldCount == 0) continue;
                t.Kolumny(czytnik);
                long wierszy = 0;
                while (czytnik.Read()) { t.Wiersz(czytnik); wierszy++; }
                t.Done(tokenDone, DONE_MORE | DONE_COUNT, wierszy);
            } while (czytnik.NextResult());
            if (czytnik.RecordsAffected >= 0)
                t.Done(tokenDone, DONE_MORE | DONE_COUNT, czytnik.RecordsAffected, POLECENIE_ZMIANY);
        }
        catch (Exception e) when (e is NpgsqlException or InvalidOperationException)
        {
            t.Blad(50000, 16, e.Message);
            t.Done(tokenDone, DONE_MORE | DONE_ERROR, 0);
        }
    }

    /// <summary>Czytnik strumienia żądania RPC (little-endian).</summary>
    sealed class Czytnik(byte[] d, int p)
    {
        public bool Koniec => p >= d.Length;
        public byte Podglad => d[p];
        public byte Bajt() => d[p++];
        public ushort UShort() { var w = BitConverter.ToUInt16(d, p); p += 2; return w; }
        byte[] Bajty(int n) { var w = d.AsSpan(p, n).ToArray(); p += n; return w; }
        public string Tekst(int znakow) => Encoding.Unicode.GetString(Bajty(znakow * 2));

        public Parametr Parametr()
        {
            var nazwa = Tekst(Bajt()).TrimStart('@');
            var domyslny = (Bajt() & 0x02) != 0;
            var typ = Bajt();
            switch (typ)
            {
                case 0x26: // INTN
                {
                    Bajt();
                    var n = Bajt();
                    var b = Bajty(n);
                    object? w = n switch { 0 => null, 1 => (int)b[0], 2 => (int)BitConverter.ToInt16(b), 4 => BitConverter.ToInt32(b), _ => BitConverter.ToInt64(b) };
                    return new(nazwa, n == 8 ? NpgsqlDbType.Bigint : NpgsqlDbType.Integer, w, domyslny);
                }
                case 0x68: // BITN
                {
                    Bajt();
                    var n = Bajt();
                    return new(nazwa, NpgsqlDbType.Boolean, n == 0 ? null : Bajt() != 0, domyslny);
                }
                case 0x6D: // FLTN
                {
                    Bajt();
                    var n = Bajt();
                    var b = Bajty(n);
                    object? w = n switch { 0 => null, 4 => (double)BitConverter.ToSingle(b), _ => BitConverter.ToDouble(b) };
                    return new(nazwa, NpgsqlDbType.Double, w, domyslny);
                }
                case 0x6F: // DATETIMN
                {
                    Bajt();
                    var n = Bajt();
                    var b = Bajty(n);
                    object? w = n switch
                    {
                        0 => null,
                        4 => new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b)).AddMinutes(BitConverter.ToUInt16(b, 2)),
                        _ => new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) / 0.3))
                    };
                    return new(nazwa, NpgsqlDbType.Timestamp, w, domyslny);
                }
                case 0xE7 or 0xEF or 0xA7 or 0xAF: // NVARCHAR, NCHAR, VARCHAR, CHAR
                {
                    var unicode = typ is 0xE7 or 0xEF;
                    var maks = UShort();
                    Bajty(5); // kolacja
                    var b = maks == 0xFFFF ? Plp() : UShort() is var n && n == 0xFFFF ? null : Bajty(n);
                    object? w = b == null ? null : (unicode ? Encoding.Unicode : Encoding.Latin1).GetString(b);
                    return new(nazwa, NpgsqlDbType.Text, w, domyslny);
                }
                default:
                    throw new NotSupportedException($"Nieobsługiwany typ parametru 0x{typ:X2} (@{nazwa})");
            }
        }

        byte[]? Plp()
        {
            var calosc = BitConverter.ToUInt64(d, p);
            p += 8;
            if (calosc == ulong.MaxValue) return null;
            var wynik = new MemoryStream();
            for (uint n; (n = BitConverter.ToUInt32(d, p)) != 0;)
            {
                p += 4;
                wynik.Write(Bajty((int)n));
            }
            p += 4;
            return wynik.ToArray();
        }
    }

    /// <summary>Strumień tokenów odpowiedzi TDS.</summary>
    sealed class Tokeny : MemoryStream
    {
        public Tokeny Bajt(byte b) { WriteByte(b); return this; }
        public Tokeny UShort(int w) { Write(BitConverter.GetBytes((ushort)w)); return this; }
        public Tokeny UShortBE(int w) { WriteByte((byte)(w >> 8)); WriteByte((byte)w); return this; }
        public Tokeny Int(int w) { Write(BitConverter.GetBytes(w)); return this; }
        public Tokeny BVarChar(string s) { Bajt((byte)s.Length); Write(Encoding.Unicode.GetBytes(s)); return this; }
        public Tokeny UsVarChar(string s) { UShort(s.Length); Write(Encoding.Unicode.GetBytes(s)); return this; }

        Tokeny ZDlugoscia(byte token, Action<Tokeny> tresc)
        {
            var t = new Tokeny();
            tresc(t);
            Bajt(token).UShort((int)t.Length);
            t.WriteTo(this);
            return this;
        }

        public Tokeny EnvChange(byte typ, string wartosc) => ZDlugoscia(0xE3, t => t.Bajt(typ).BVarChar(wartosc).BVarChar(""));
        public Tokeny EnvChangeKolacja() => ZDlugoscia(0xE3, t => { t.Bajt(7).Bajt(5); t.Write(Kolacja); t.Bajt(0); });
        public Tokeny LoginAck() => ZDlugoscia(0xAD, t => { t.Bajt(1); t.Write([0x74, 0, 0, 4]); t.BVarChar("WPVAT TDS stand-in"); t.Write([15, 0, 0x07, 0xD0]); });

        public Tokeny Blad(int numer, byte klasa, string komunikat) =>
            ZDlugoscia(0xAA, t => t.Int(numer).Bajt(1).Bajt(klasa).UsVarChar(komunikat.Length > 4000 ? komunikat[..4000] : komunikat).BVarChar("localhost").BVarChar("").Int(1));

        public Tokeny Done(byte token, ushort status, long wierszy, ushort polecenie = POLECENIE_SELECT)
        {
            Bajt(token).UShort(status).UShort(polecenie);
            Write(BitConverter.GetBytes(wierszy));
            return this;
        }

        public Tokeny ReturnStatus(int wartosc) => Bajt(0x79).Int(wartosc);

        /// <summary>Typ TDS, którym kolumna PostgreSQL jest wysyłana klientowi.</summary>
        enum Rodzaj { Int, BigInt, Bit, DateTime, Float, NVarCharMax }

        static Rodzaj RodzajKolumny(Type typ) =>
            typ == typeof(int) || typ == typeof(short) ? Rodzaj.Int :
            typ == typeof(long) ? Rodzaj.BigInt :
            typ == typeof(bool) ? Rodzaj.Bit :
            typ == typeof(DateTime) ? Rodzaj.DateTime :
            typ == typeof(double) || typ == typeof(float) || typ == typeof(decimal) ? Rodzaj.Float : Rodzaj.NVarCharMax;

        public void Kolumny(NpgsqlDataReader r)
        {
            Bajt(0x81).UShort(r.FieldCount);
            for (int i = 0; i < r.FieldCount; i++)
            {
                Int(0).UShort(0x0001); // typ użytkownika, flagi: nullable
                switch (RodzajKolumny(r.GetFieldType(i)))
                {
                    case Rodzaj.Int: Bajt(0x26).Bajt(4); break;
                    case Rodzaj.BigInt: Bajt(0x26).Bajt(8); break;
                    case Rodzaj.Bit: Bajt(0x68).Bajt(1); break;
                    case Rodzaj.DateTime: Bajt(0x6F).Bajt(8); break;
                    case Rodzaj.Float: Bajt(0x6D).Bajt(8); break;
                    default: Bajt(0xE7).UShort(0xFFFF); Write(Kolacja); break;
                }
                BVarChar(r.GetName(i));
            }
        }

        public void Wiersz(NpgsqlDataReader r)
        {
            Bajt(0xD1);
            for (int i = 0; i < r.FieldCount; i++)
            {
                var rodzaj = RodzajKolumny(r.GetFieldType(i));
                var w = r.GetValue(i);
                if (w is DBNull)
                {
                    if (rodzaj == Rodzaj.NVarCharMax) Write(BitConverter.GetBytes(ulong.MaxValue)); else Bajt(0);
                    continue;
                }
                switch (rodzaj)
                {
                    case Rodzaj.Int: Bajt(4).Int(Convert.ToInt32(w)); break;
                    case Rodzaj.BigInt: Bajt(8); Write(BitConverter.GetBytes((long)w)); break;
                    case Rodzaj.Bit: Bajt(1).Bajt((byte)((bool)w ? 1 : 0)); break;
                    case Rodzaj.DateTime:
                        var data = (DateTime)w;
                        Bajt(8).Int((data.Date - new DateTime(1900, 1, 1)).Days);
                        Write(BitConverter.GetBytes((uint)Math.Round(data.TimeOfDay.TotalMilliseconds * 0.3)));
                        break;
                    case Rodzaj.Float: Bajt(8); Write(BitConverter.GetBytes(Convert.ToDouble(w))); break;
                    default:
                        var b = Encoding.Unicode.GetBytes(Convert.ToString(w, System.Globalization.CultureInfo.InvariantCulture)!);
                        Write(BitConverter.GetBytes((ulong)b.Length));
                        if (b.Length > 0) { Int(b.Length); Write(b); }
                        Int(0);
                        break;
                }
            }
        }
    }
}
