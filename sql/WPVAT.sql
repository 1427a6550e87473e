-- Obiekty WPVAT_* bazy danych hosta, w wersji dla PostgreSQL (schemat dbo), wywoływane przez
-- bibliotekę (src/DB/DBAdHoc.cs) przez zastępczy serwer SQL Server z katalogu stubs/.
-- Kody statusów są kodami wyliczeń z src/Enumerators/Enumerators.cs.
-- Parametry procedur mają domyślną wartość NULL: klient wysyła parametr o wartości null jako "default".

CREATE SCHEMA IF NOT EXISTS dbo;

-- Bufor statusów czynnego podatnika VAT.
CREATE TABLE IF NOT EXISTS dbo.WPVAT_CzynnyPodatnik (
    RodzajSystemu int NOT NULL,
    NIP text NOT NULL,
    NaDzien date NOT NULL,
    DostawcaSystemu int NOT NULL,
    Wywolujacy text,
    ZapisUzytkownika int NOT NULL DEFAULT 0,
    Status int NOT NULL,
    RequestID text,
    Zapisano timestamp NOT NULL DEFAULT localtimestamp,
    PRIMARY KEY (RodzajSystemu, NIP, NaDzien)
);

-- Bufor statusów rachunków bankowych.
CREATE TABLE IF NOT EXISTS dbo.WPVAT_RachunekBankowy (
    RodzajSystemu int NOT NULL,
    NIP text NOT NULL,
    Numer text NOT NULL,
    NaDzien date NOT NULL,
    DostawcaSystemu int NOT NULL,
    Wywolujacy text,
    ZapisUzytkownika int NOT NULL DEFAULT 0,
    Status int NOT NULL,
    Wirtualny boolean NOT NULL DEFAULT false,
    RequestID text,
    Zapisano timestamp NOT NULL DEFAULT localtimestamp,
    PRIMARY KEY (RodzajSystemu, NIP, Numer, NaDzien)
);

-- Bufor danych podmiotu (tekst XML odpowiedzi).
CREATE TABLE IF NOT EXISTS dbo.WPVAT_DanePodmiotu (
    RodzajSystemu int NOT NULL,
    NIP text NOT NULL,
    NaDzien date NOT NULL,
    DostawcaSystemu int NOT NULL,
    Wywolujacy text,
    Dane text NOT NULL,
    RequestID text,
    Zapisano timestamp NOT NULL DEFAULT localtimestamp,
    PRIMARY KEY (RodzajSystemu, NIP, NaDzien)
);

-- Dziennik nieudanych zapytań.
CREATE TABLE IF NOT EXISTS dbo.WPVAT_NieudaneZapytanie (
    ID serial PRIMARY KEY,
    Zapisano timestamp NOT NULL DEFAULT localtimestamp,
    MetodaWywolana text,
    DostawcaSystemu int,
    RodzajSystemu int,
    Wywolujacy text,
    Komunikat text,
    Wyjatek text,
    RequestID text,
    KryteriumNaDzien timestamp,
    Kryterium1 text,
    Kryterium2 text,
    Kryterium3 text
);

-- Kolejka zadań wykonania grupowego.
CREATE TABLE IF NOT EXISTS dbo.WPVAT_WykonanieGrupowe (
    ID serial PRIMARY KEY,
    DostawcaSystemu int NOT NULL,
    RodzajSystemu int NOT NULL,
    Grupa text NOT NULL,
    MetodaWywolywana text NOT NULL,
    KryteriumNaDzien timestamp NOT NULL,
    Kryterium1 text,
    Kryterium2 text,
    Kryterium3 text
);

CREATE OR REPLACE FUNCTION dbo.WPVAT_CzynnyPodatnikStatus(RodzajSystemu int, NIP text, NaDzien timestamp)
RETURNS int LANGUAGE sql STABLE AS $$
    SELECT Status FROM dbo.WPVAT_CzynnyPodatnik WHERE RodzajSystemu = $1 AND NIP = $2 AND NaDzien = $3::date
$$;

CREATE OR REPLACE PROCEDURE dbo.WPVAT_CzynnyPodatnikZapis(DostawcaSystemu int DEFAULT NULL, RodzajSystemu int DEFAULT NULL,
    Wywolujacy text DEFAULT NULL, ZapisUzytkownika int DEFAULT NULL, NIP text DEFAULT NULL, NaDzien timestamp DEFAULT NULL,
    Status int DEFAULT NULL, RequestID text DEFAULT NULL)
LANGUAGE sql AS $$
    INSERT INTO dbo.WPVAT_CzynnyPodatnik (RodzajSystemu, NIP, NaDzien, DostawcaSystemu, Wywolujacy, ZapisUzytkownika, Status, RequestID)
    VALUES ($2, $5, $6::date, $1, $3, coalesce($4, 0), $7, $8)
    ON CONFLICT (RodzajSystemu, NIP, NaDzien) DO UPDATE SET DostawcaSystemu = EXCLUDED.DostawcaSystemu, Wywolujacy = EXCLUDED.Wywolujacy,
        ZapisUzytkownika = EXCLUDED.ZapisUzytkownika, Status = EXCLUDED.Status, RequestID = EXCLUDED.RequestID, Zapisano = localtimestamp
$$;

CREATE OR REPLACE FUNCTION dbo.WPVAT_RachunekBankowyStatus(RodzajSystemu int, NIP text, Numer text, NaDzien timestamp)
RETURNS int LANGUAGE sql STABLE AS $$
    SELECT Status FROM dbo.WPVAT_RachunekBankowy WHERE RodzajSystemu = $1 AND NIP = $2 AND Numer = $3 AND NaDzien = $4::date
$$;

CREATE OR REPLACE PROCEDURE dbo.WPVAT_RachunekBankowyZapis(DostawcaSystemu int DEFAULT NULL, RodzajSystemu int DEFAULT NULL,
    Wywolujacy text DEFAULT NULL, ZapisUzytkownika int DEFAULT NULL, NaDzien timestamp DEFAULT NULL, RequestID text DEFAULT NULL,
    NIP text DEFAULT NULL, Numer text DEFAULT NULL, Status int DEFAULT NULL, Wirtualny boolean DEFAULT NULL)
LANGUAGE sql AS $$
    INSERT INTO dbo.WPVAT_RachunekBankowy (RodzajSystemu, NIP, Numer, NaDzien, DostawcaSystemu, Wywolujacy, ZapisUzytkownika, Status, Wirtualny, RequestID)
    VALUES ($2, $7, $8, $5::date, $1, $3, coalesce($4, 0), $9, coalesce($10, false), $6)
    ON CONFLICT (RodzajSystemu, NIP, Numer, NaDzien) DO UPDATE SET DostawcaSystemu = EXCLUDED.DostawcaSystemu, Wywolujacy = EXCLUDED.Wywolujacy,
        ZapisUzytkownika = EXCLUDED.ZapisUzytkownika, Status = EXCLUDED.Status, Wirtualny = EXCLUDED.Wirtualny, RequestID = EXCLUDED.RequestID,
        Zapisano = localtimestamp
$$;

CREATE OR REPLACE FUNCTION dbo.WPVAT_DanePodmiotuOdczyt(RodzajSystemu int, NIP text, NaDzien timestamp)
RETURNS text LANGUAGE sql STABLE AS $$
    SELECT Dane FROM dbo.WPVAT_DanePodmiotu WHERE RodzajSystemu = $1 AND NIP = $2 AND NaDzien = $3::date
$$;

CREATE OR REPLACE PROCEDURE dbo.WPVAT_DanePodmiotuZapis(DostawcaSystemu int DEFAULT NULL, RodzajSystemu int DEFAULT NULL,
    Wywolujacy text DEFAULT NULL, NIP text DEFAULT NULL, NaDzien timestamp DEFAULT NULL, Dane text DEFAULT NULL, RequestID text DEFAULT NULL)
LANGUAGE sql AS $$
    INSERT INTO dbo.WPVAT_DanePodmiotu (RodzajSystemu, NIP, NaDzien, DostawcaSystemu, Wywolujacy, Dane, RequestID)
    VALUES ($2, $4, $5::date, $1, $3, $6, $7)
    ON CONFLICT (RodzajSystemu, NIP, NaDzien) DO UPDATE SET DostawcaSystemu = EXCLUDED.DostawcaSystemu, Wywolujacy = EXCLUDED.Wywolujacy,
        Dane = EXCLUDED.Dane, RequestID = EXCLUDED.RequestID, Zapisano = localtimestamp
$$;

CREATE OR REPLACE PROCEDURE dbo.WPVAT_NieudaneZapytanieZapis(MetodaWywolana text DEFAULT NULL, DostawcaSystemu int DEFAULT NULL,
    RodzajSystemu int DEFAULT NULL, Wywolujacy text DEFAULT NULL, Komunikat text DEFAULT NULL, Wyjatek text DEFAULT NULL,
    RequestID text DEFAULT NULL, KryteriumNaDzien timestamp DEFAULT NULL, Kryterium1 text DEFAULT NULL, Kryterium2 text DEFAULT NULL,
    Kryterium3 text DEFAULT NULL)
LANGUAGE sql AS $$
    INSERT INTO dbo.WPVAT_NieudaneZapytanie (MetodaWywolana, DostawcaSystemu, RodzajSystemu, Wywolujacy, Komunikat, Wyjatek, RequestID,
        KryteriumNaDzien, Kryterium1, Kryterium2, Kryterium3)
    VALUES ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11)
$$;

CREATE OR REPLACE PROCEDURE dbo.WPVAT_WykonanieGrupoweZapis(DostawcaSystemu int DEFAULT NULL, RodzajSystemu int DEFAULT NULL,
    Grupa text DEFAULT NULL, MetodaWywolywana text DEFAULT NULL, KryteriumNaDzien timestamp DEFAULT NULL, Kryterium1 text DEFAULT NULL,
    Kryterium2 text DEFAULT NULL, Kryterium3 text DEFAULT NULL)
LANGUAGE sql AS $$
    INSERT INTO dbo.WPVAT_WykonanieGrupowe (DostawcaSystemu, RodzajSystemu, Grupa, MetodaWywolywana, KryteriumNaDzien, Kryterium1, Kryterium2, Kryterium3)
    VALUES ($1, $2, $3, $4, $5, $6, $7, $8)
$$;

-- Jeden wiersz na każdą metodę i dzień wśród zadań grupy, z liczbą zadań.
CREATE OR REPLACE FUNCTION dbo.WPVAT_WykonanieGrupoweBloki(DostawcaSystemu int, RodzajSystemu int, Grupa text)
RETURNS TABLE ("MetodaWywolywana" text, "KryteriumNaDzien" timestamp, "Pozycji" int) LANGUAGE sql STABLE AS $$
    SELECT MetodaWywolywana, KryteriumNaDzien::date::timestamp, count(*)::int
    FROM dbo.WPVAT_WykonanieGrupowe
    WHERE DostawcaSystemu = $1 AND RodzajSystemu = $2 AND Grupa = $3
    GROUP BY MetodaWywolywana, KryteriumNaDzien::date
    ORDER BY 2, 1
$$;

-- Porcja NumerPorcji (od 1) po RozmiarPorcji zadań grupy dla metody i dnia.
CREATE OR REPLACE FUNCTION dbo.WPVAT_WykonanieGrupoweZadania(DostawcaSystemu int, RodzajSystemu int, Grupa text, MetodaWywolywana text,
    KryteriumNaDzien timestamp, RozmiarPorcji int, NumerPorcji int)
RETURNS TABLE ("ID" int, "Kryterium1" text, "Kryterium2" text, "Kryterium3" text) LANGUAGE sql STABLE AS $$
    SELECT ID, Kryterium1, Kryterium2, Kryterium3
    FROM dbo.WPVAT_WykonanieGrupowe
    WHERE DostawcaSystemu = $1 AND RodzajSystemu = $2 AND Grupa = $3 AND lower(MetodaWywolywana) = lower($4) AND KryteriumNaDzien::date = $5::date
    ORDER BY ID
    LIMIT $6 OFFSET ($7 - 1) * $6
$$;

CREATE OR REPLACE PROCEDURE dbo.WPVAT_WykonanieGrupoweUsun(DostawcaSystemu int DEFAULT NULL, RodzajSystemu int DEFAULT NULL, ID int DEFAULT NULL)
LANGUAGE sql AS $$
    DELETE FROM dbo.WPVAT_WykonanieGrupowe WHERE DostawcaSystemu = $1 AND RodzajSystemu = $2 AND ID = $3
$$;

-- Usuwa z kolejki zadania podatników, których buforowany status VAT na dzień zadania jest inny niż Czynny (1).
CREATE OR REPLACE PROCEDURE dbo.WPVAT_WykonanieGrupoweUsunNieczynne(DostawcaSystemu int DEFAULT NULL, RodzajSystemu int DEFAULT NULL)
LANGUAGE sql AS $$
    DELETE FROM dbo.WPVAT_WykonanieGrupowe w
    WHERE w.DostawcaSystemu = $1 AND w.RodzajSystemu = $2
      AND EXISTS (SELECT 1 FROM dbo.WPVAT_CzynnyPodatnik c
                  WHERE c.RodzajSystemu = w.RodzajSystemu AND c.NIP = regexp_replace(w.Kryterium1, '[^0-9]', '', 'g')
                    AND c.NaDzien = w.KryteriumNaDzien::date AND c.Status <> 1)
$$;
