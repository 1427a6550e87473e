/*
 * Exposes flat, int- and string-based entry points that get a party's VAT status, a bank account's
 * status or the party's full data, either from a database buffer or from the remote API, and write
 * results back into that buffer. Each data entry point creates its own DBAdHoc from the server,
 * database, user and password it receives, and resets OstatniWyjatek at the start. On failure it
 * stores the exception there: the int-returning ones turn it into a code through
 * ExceptionToReturnCode, while DanePodmiotu returns an empty string. The shared SystemZdalny
 * property, set through UstawDostawceSystemu and UstawRodzajSystemu, picks the remote provider and
 * environment for every later call.
 */
using PELSANIA.RALSAVEL.RD.Base;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Entities;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Enumerators;
using PELSANIA.RALSAVEL.RD.WPVAT.API.ExportAPI.Enumerators;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Exceptions;
using PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI;
using PELSANIA.RALSAVEL.RD.WPVAT.API.DB.DataRecords;
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using PELSANIA.RALSAVEL.RD.Entity;
using PELSANIA.RALSAVEL.RD.WPVAT.API.Interfaces;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.ExportAPI
{
  public static class Unmanaged
 {
  // Ostatni wyjątek jaki wystąpił podczas wywołania funkcji eksportowanej
  public static Exception OstatniWyjatek = null;

  /// <summary>
  /// Maps an exception to a KodyBledow value: SQL, HTTP (either exception kind), REST, or BladInny
  /// for anything else. An AggregateException, as thrown by a failed task .Result, is unwrapped one
  /// level per recursive call; a null InnerException matches no type test and yields BladInny.
  /// </summary>
  public static int ExceptionToReturnCode(Exception exception)
  {
   if (exception is SqlException) return (int) KodyBledow.BladSQL;
   if (exception is System.Web.HttpException || exception is HttpStatusException) return (int) KodyBledow.BladHTTP;
   if (exception is RestException) return (int) KodyBledow.BladREST;
   if (exception is AggregateException) return ExceptionToReturnCode(exception.InnerException);
   return (int) KodyBledow.BladInny;  //nieokreślony błąd
  }

  #region Ustawienia systemu zdalnego

  /// <summary>
  /// Shared by all later calls, which pass it to DBAdHoc. The Ustaw methods replace it with a new
  /// instance rather than changing it. It starts as MinisterstwoFinansow on Produkcyjny.
  /// </summary>
  public static SystemZdalny SystemZdalny { get; internal set; } = new SystemZdalny(API.Enumerators.DostawcaSystemu.MinisterstwoFinansow, API.Enumerators.RodzajSystemu.Produkcyjny);

  /// <summary>
  /// Runs once before the class is first used. The handler is registered for the whole application
  /// domain, so it also answers resolve requests for assemblies that have nothing to do with this
  /// library.
  /// </summary>
  static Unmanaged()
  {
   //Załadowanie innych bibliotek plików PELSANIA.RALSAVEL.RD.* do domeny aplikacji, pliki te znajdują się w tym samym folderze, co DLL udostępniona
   var PathOfMine = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
   AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
                                              {
                                               try
                                               {
                                                // Satellite resource lookups get null, so the
                                                // runtime applies its default fallback for them.
                                                if (args.Name.Contains(".resources"))
                                                 return null;
                                                //znajdowanie biblioteki w domenie
                                                var found = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.FullName.Equals(args.Name, StringComparison.InvariantCultureIgnoreCase));
                                                // A loaded assembly matches only on the full display
                                                // name, ignoring case. Otherwise the simple name
                                                // before the first comma becomes the file name, e.g.
                                                // a request for "Abc.Def, Version=...,
                                                // Culture=neutral" loads Abc.Def.dll from
                                                // PathOfMine. Any failure, such as a missing file,
                                                // is swallowed and null is returned.
                                                if (found != null) return found;
                                                //ładowanie biblioteki z pliku umieszonego w folderze biblioteki DLL udostępnianej
                                                return Assembly.LoadFrom(Path.Combine(PathOfMine, args.Name.Split(',').First() + ".dll"));
                                               }
                                               catch (Exception)
                                               {
                                                //W przypadku błędu, zwracamy null.
                                                return null;
                                               }
                                              };
  }

  /// <summary>
  /// Codes 0 and 1 pick one of the two DostawcaSystemu providers and keep the current
  /// RodzajSystemu. Any other value leaves SystemZdalny unchanged. The return is always the
  /// provider now in effect, so passing 7 just reports the current setting.
  /// </summary>
  public static int UstawDostawceSystemu(int DostawcaSystemu)
  {
   switch (DostawcaSystemu)
   {
    case 0:
     SystemZdalny = new SystemZdalny(API.Enumerators.DostawcaSystemu.MinisterstwoFinansow, SystemZdalny.RodzajSystemu);
     break;
    case 1:
     SystemZdalny = new SystemZdalny(API.Enumerators.DostawcaSystemu.SyvafenBusinessSolutions, SystemZdalny.RodzajSystemu);
     break;
   }
   return (int) SystemZdalny.DostawcaSystemu;
  }

  /// <summary>
  /// Accepts -1, 0 and 1 for Nieistniejacy, Testowy and Produkcyjny, keeping the current provider.
  /// Other values change nothing. The environment in effect is always returned, so an unknown value
  /// works as a query.
  /// </summary>
  public static int UstawRodzajSystemu(int RodzajSystemu)
  {
   switch (RodzajSystemu)
   {
    case -1:
     SystemZdalny = new SystemZdalny(SystemZdalny.DostawcaSystemu, API.Enumerators.RodzajSystemu.Nieistniejacy);
     break;
    case 0:
     SystemZdalny = new SystemZdalny(SystemZdalny.DostawcaSystemu, API.Enumerators.RodzajSystemu.Testowy);
     break;
    case 1:
     SystemZdalny = new SystemZdalny(SystemZdalny.DostawcaSystemu, API.Enumerators.RodzajSystemu.Produkcyjny);
     break;
   }
   return (int) SystemZdalny.RodzajSystemu;
  }
  #endregion Ustawienia systemu zdalnego

  #region Pobieranie danych dla pojedyńczego NIPu

  /// <summary>
  /// NaDzien is an OLE Automation day number read with DateTime.FromOADate, so 2 means 1900-01-01.
  /// With UzyjBufora non-zero, the buffered status for the NIP and day is tried first, and only a
  /// miss calls the API, blocking on .Result. A non-null answer is then written back to the buffer.
  /// With UzyjBufora zero, DBAdHoc is still created but neither read nor written. The result is the
  /// status cast to int, or BladInny when none is available.
  /// </summary>
  public static int StatusCzynnegoPodatnikaVAT(string NazwaSerwera, string NazwaBazaDanych, string NazwaUzytkownika, string HasloUzytkownika, string NIP, int NaDzien, int UzyjBufora)
  {
   try
   {
    OstatniWyjatek = null;
    DateTime dzien = DateTime.FromOADate(NaDzien).Date;
    var nip = new Entity.NIP(NIP);
    using (var db = new API.DB.DBAdHoc(SystemZdalny, NazwaSerwera, NazwaBazaDanych, NazwaUzytkownika, HasloUzytkownika))
    {
     APIResponse<CzynnyPodatnikStatus?> response = null;
     // This handler can use db, so with buffering the failure is logged through
     // NieudaneZapytanieZapis, carrying the RequestID only if a response had already arrived.
     // Errors raised before db exists, and failures of that logging itself, go to the outer
     // handler.
     try
     {
      using (var api = db.SystemZdalny.APICaller())
      {
       //bufor
       CzynnyPodatnikStatus? status = null;
       if (UzyjBufora != 0) status = db.CzynnyPodatnikStatus(nip, dzien);
       if (status == null)
       {
        response = api.CzynnyPodatnikStatus(nip, dzien).Result;
        // The write happens only when the response is not IsNull, since it reads
        // response.Data.Value.
        if (!response.IsNull)
         if (UzyjBufora != 0) db.CzynnyPodatnikZapis(nip, dzien, response.Data.Value, response.RequestID, false);
        return response.Data == null ? (int) KodyBledow.BladInny : (int) response.Data;
       }
       return status == null ? (int) KodyBledow.BladInny : (int) status;
      }
     }
     catch (Exception exception)
     {
      OstatniWyjatek = exception;
      if (UzyjBufora != 0) db.NieudaneZapytanieZapis(exception, response?.RequestID, dzien, NIP, null);
      return ExceptionToReturnCode(exception);
     }
    }
   }
   catch (Exception exception)
   {
    OstatniWyjatek = exception;
    return ExceptionToReturnCode(exception);
   }
  }

  /// <summary>
  /// Same flow as StatusCzynnegoPodatnikaVAT, with the IBAN added to the buffer key. The buffer
  /// stores the Wirtualny flag alongside the status. The result is the account status from the
  /// response or the buffer, or BladInny when neither gives one.
  /// </summary>
  public static int StatusKontaBankowego(string NazwaSerwera, string NazwaBazaDanych, string NazwaUzytkownika, string HasloUzytkownika, string NIP, string Numer, int NaDzien, int UzyjBufora)
  {
   try
   {
    OstatniWyjatek = null;
    DateTime dzien = DateTime.FromOADate(NaDzien).Date;
    var nip = new Entity.NIP(NIP);
    var nrb = new Entity.IBAN(Numer);
    using (var db = new API.DB.DBAdHoc(SystemZdalny, NazwaSerwera, NazwaBazaDanych, NazwaUzytkownika, HasloUzytkownika))
    {
     APIResponse<RachunekBankowyStan> response = null;
     try
     {
      using (var api = db.SystemZdalny.APICaller())
      {
       //bufor
       RachunekBankowyStatus? status = null;
       if (UzyjBufora != 0) status = db.RachunekBankowyStatus(nip, nrb, dzien);
       if (status == null)
       {
        response = api.RachunekBankowyStatus(nip, nrb, dzien).Result;
        if (!response.IsNull)
         if (UzyjBufora != 0) db.RachunekBankowyZapis(nip, nrb, dzien, response.Data.Wirtualny, response.Data.Status.Value, response.RequestID, false);
        return response.Data?.Status == null ? (int) KodyBledow.BladInny : (int) response.Data.Status;
       }
       return status == null ? (int) KodyBledow.BladInny : (int) status;
      }
     }
     catch (Exception exception)
     {
      OstatniWyjatek = exception;
      if (UzyjBufora != 0) db.NieudaneZapytanieZapis(exception, response?.RequestID, dzien, NIP, Numer);
      return ExceptionToReturnCode(exception);
     }
    }
   }
   catch (Exception exception)
   {
    OstatniWyjatek = exception;
    return ExceptionToReturnCode(exception);
   }
  }

  #endregion Pobieranie danych dla pojedyńczego NIPu

  #region Wykonanie grupowe

  /// <summary>
  /// Works through the queued tasks of Grupa block by block; each block names the method to run and
  /// the KryteriumNaDzien day. Tasks are fetched 30 at a time. Those with invalid criteria or an
  /// existing buffered status are skipped, and the rest go to the API in one batch whose results
  /// are saved to the buffer. Returns BledyHTTPiREST if any HTTP or REST error was counted;
  /// otherwise NicNiePrzetworzono when no task was fetched, else Przetworzono.
  /// </summary>
  public static int WykonanieGrupowe(string NazwaSerwera, string NazwaBazaDanych, string NazwaUzytkownika, string HasloUzytkownika, string Grupa)
  {
   try
   {
    OstatniWyjatek = null;
    int iloscDoWykonaniaGrupowego = 0, bledyHTTP = 0, bledyREST = 0;
    using (var db = new API.DB.DBAdHoc(SystemZdalny, NazwaSerwera, NazwaBazaDanych, NazwaUzytkownika, HasloUzytkownika))
    {
     using (var api = db.SystemZdalny.APICaller())
     {
      foreach (var blok in db.WykonanieGrupoweBloki(Grupa))
      {
       // strona is never advanced. Each pass deletes its fetched tasks through
       // WykonanieGrupoweUsun before fetching again, and the loop stops only when an empty list
       // comes back.
       int strona = 1;
       while (true) //stronicowanie na potrzeby dużych grup POW-ów
       {
        APIResponse<Podmioty> response = null;
        var listaZadan = db.WykonanieGrupoweZadania(Grupa, blok, 30, strona);
        if (listaZadan.Count == 0) break; //nie ma żadnych zadań / wszystkie zadania zrealizowane
        try
        {
         // A block whose method is neither of these two handles does no work here, yet its tasks
         // are still deleted and counted below.
         if (blok.MetodaWywolywana == ExportedMethods.StatusCzynnegoPodatnikaVAT)
         {
          var podmioty = new Podmioty();
          listaZadan.ForEach(zadanie =>
                             {
                              CzynnyPodatnikStatus? status = null;
                              // Kryterium1 is turned into text with the invariant culture, so
                              // numeric values are not formatted with local separators.
                              var nip = new Entity.NIP(System.Convert.ToString(zadanie.Kryterium1, System.Globalization.CultureInfo.InvariantCulture));
                              if (nip.Valid)
                              {
                               status = db.CzynnyPodatnikStatus(nip, blok.KryteriumNaDzien);
                               if (status == null) podmioty.Add(new Podmiot(nip));
                              }
                             });
          // The API is called only when at least one task missed the buffer, so a page served
          // wholly from the buffer costs no remote request.
          if (podmioty.Count > 0)
          {
           response = api.CzynnyPodatnikStatus(podmioty, blok.KryteriumNaDzien).Result;
           db.CzynnyPodatnikZapis(response.Data, blok.KryteriumNaDzien, response.RequestID, false);
           // Per-entry errors inside a returned response are each logged and counted as REST
           // errors. This makes the final result BledyHTTPiREST without stopping the run.
           response.Exceptions?.ForEach(e =>
                                        {
                                         bledyREST++;
                                         db.NieudaneZapytanieZapis(e.ToRestException(), response?.RequestID, blok.KryteriumNaDzien, blok.MetodaWywolywana.Name, listaZadan.ToString());
                                        });
          }
         }
         else if (blok.MetodaWywolywana == ExportedMethods.StatusKontaBankowego)
         {
          var podmioty = new Podmioty();
          listaZadan.ForEach(zadanie =>
                             {
                              RachunekBankowyStatus? status = null;
                              var nip = new Entity.NIP(System.Convert.ToString(zadanie.Kryterium1, System.Globalization.CultureInfo.InvariantCulture));
                              var nrb = new Entity.IBAN(System.Convert.ToString(zadanie.Kryterium2, System.Globalization.CultureInfo.InvariantCulture));
                              // Both NIP and IBAN must be valid. A task with either one invalid is
                              // dropped silently but still deleted with its page.
                              if (nip.Valid && nrb.Valid)
                              {
                               status = db.RachunekBankowyStatus(nip, nrb, blok.KryteriumNaDzien);
                               if (status == null) podmioty.AddOrUpdate(nip, nrb);
                              }
                             });
          if (podmioty.Count > 0)
          {
           response = api.RachunekBankowyStatus(podmioty, blok.KryteriumNaDzien).Result;
           db.RachunekBankowyZapis(response.Data, blok.KryteriumNaDzien, response.RequestID, false);
           response.Exceptions?.ForEach(e =>
                                        {
                                         bledyREST++;
                                         db.NieudaneZapytanieZapis(e.ToRestException(), response?.RequestID, blok.KryteriumNaDzien, blok.MetodaWywolywana.Name, listaZadan.ToString());
                                        });
          }
         }
        }
        catch (Exception exception)
        {
         // HTTP and REST failures are logged and counted, and the loop goes on to delete this page
         // and fetch the next. Any other exception is logged and rethrown, so this page's tasks
         // stay undeleted and the whole run ends through the outer handler.
         OstatniWyjatek = exception;
         db.NieudaneZapytanieZapis(exception, response?.RequestID, blok.KryteriumNaDzien, blok.MetodaWywolywana.Name, listaZadan.ToString());
         if (exception is System.Web.HttpException || exception is HttpStatusException) bledyHTTP++;
         else if (exception is RestException) bledyREST++;
         else throw;  //pozostałe wyjątki nie są przewidywane na tym poziomie
        }
        db.WykonanieGrupoweUsun(listaZadan);
        // Counts tasks fetched, not tasks sent, so a run whose tasks were all skipped still
        // returns Przetworzono when no error was counted.
        iloscDoWykonaniaGrupowego += listaZadan.Count;
       }
      }
     }
    }
    if (bledyHTTP > 0 || bledyREST > 0) return (int) WykonanieGrupoweStatus.BledyHTTPiREST;
    return (int) ((iloscDoWykonaniaGrupowego == 0) ? WykonanieGrupoweStatus.NicNiePrzetworzono : WykonanieGrupoweStatus.Przetworzono);
   }
   catch (Exception exception)
   {
    OstatniWyjatek = exception;
    return ExceptionToReturnCode(exception);
   }
  }

  #endregion Wykonanie grupowe

  #region Usunięcie nieczynnych kontrahentów z kolejki do pobrania

  /// <summary>
  /// Delegates entirely to the database object and returns Przetworzono when that call completes
  /// without throwing.
  /// </summary>
  public static int WykonanieGrupoweUsunNieczynne(string NazwaSerwera, string NazwaBazaDanych, string NazwaUzytkownika, string HasloUzytkownika)
  {
   try
   {
    OstatniWyjatek = null;
    using (var db = new API.DB.DBAdHoc(SystemZdalny, NazwaSerwera, NazwaBazaDanych, NazwaUzytkownika, HasloUzytkownika))
    {
     db.WykonanieGrupoweUsunNieczynne();
     return (int) StatusPrzetwarzania.Przetworzono;
    }
   }
   catch (Exception exception)
   {
    OstatniWyjatek = exception;
    return ExceptionToReturnCode(exception);
   }
  }

  #endregion Usunięcie nieczynnych kontrahentów z kolejki do pobrania

  #region Zapisanie w buforze statusu czynnego podatnika

  /// <summary>
  /// Stores a status supplied by the caller, passing true as the last argument where the API paths
  /// pass false. Status is cast to CzynnyPodatnikStatus without a range check, so any int reaches
  /// the database layer.
  /// </summary>
  public static int CzynnyPodatnikZapis(string NazwaSerwera, string NazwaBazaDanych, string NazwaUzytkownika, string HasloUzytkownika, string NIP, int NaDzien, int Status, string RequestID)
  {
   try
   {
    OstatniWyjatek = null;
    using (var db = new API.DB.DBAdHoc(SystemZdalny, NazwaSerwera, NazwaBazaDanych, NazwaUzytkownika, HasloUzytkownika))
    {
     db.CzynnyPodatnikZapis(new Entity.NIP(NIP), DateTime.FromOADate(NaDzien).Date, (CzynnyPodatnikStatus) Status, RequestID, true);
     return (int) StatusPrzetwarzania.Przetworzono;
    }
   }
   catch (Exception exception)
   {
    OstatniWyjatek = exception;
    return ExceptionToReturnCode(exception);
   }
  }

  #endregion Zapisanie w buforze statusu czynnego podatnika

  #region Zapisanie w buforze statusu rachunku bankowego

  /// <summary>
  /// Like CzynnyPodatnikZapis but for bank accounts. Any non-zero Wirtualny is taken as true, and
  /// the NRB text is parsed as an IBAN before saving.
  /// </summary>
  public static int RachunekBankowyZapis(string NazwaSerwera, string NazwaBazaDanych, string NazwaUzytkownika, string HasloUzytkownika, string NIP, string NRB, int NaDzien, int Wirtualny, int Status, string RequestID)
  {
   try
   {
    OstatniWyjatek = null;
    using (var db = new API.DB.DBAdHoc(SystemZdalny, NazwaSerwera, NazwaBazaDanych, NazwaUzytkownika, HasloUzytkownika))
    {
     db.RachunekBankowyZapis(new Entity.NIP(NIP), new IBAN(NRB), DateTime.FromOADate(NaDzien).Date, Wirtualny != 0, (RachunekBankowyStatus) Status, RequestID, true);
     return (int) StatusPrzetwarzania.Przetworzono;
    }
   }
   catch (Exception exception)
   {
    OstatniWyjatek = exception;
    return ExceptionToReturnCode(exception);
   }
  }

  #endregion Zapisanie w buforze statusu rachunku bankowego

  #region Pobranie informacji o podmiocie z bazy danych

  /// <summary>
  /// Returns the party's data as XML: from the buffer when UzyjBufora is non-zero and an entry
  /// exists for the NIP and day, otherwise from the remote API. With buffering, a fresh answer is
  /// saved both as XML and, through CzynnyPodatnikZapis, as its VAT status. Errors leave their
  /// details only in OstatniWyjatek and yield an empty string.
  /// </summary>
  public static string DanePodmiotu(string NazwaSerwera, string NazwaBazaDanych, string NazwaUzytkownika, string HasloUzytkownika, string NIP, int NaDzien, int UzyjBufora)
  {
   // Unlike the other entry points, the date and NIP are built outside any try. An exception from
   // them therefore reaches the caller instead of becoming an empty result.
   OstatniWyjatek = null;
   DateTime dzien = DateTime.FromOADate(NaDzien).Date;
   Entity.NIP nip = new Entity.NIP(NIP);
   try
   {
    using (var db = new API.DB.DBAdHoc(SystemZdalny, NazwaSerwera, NazwaBazaDanych, NazwaUzytkownika, HasloUzytkownika))
    {
     APIResponse<Podmiot> response = null;
     try
     {
      using (var api = SystemZdalny.APICaller())
      {
       //bufor
       string xmlOdpowiedzi = null;
       if (UzyjBufora != 0) xmlOdpowiedzi = db.DanePodmiotuOdczyt(nip, dzien);
       if (xmlOdpowiedzi == null)
       {
        response = api.DanePodatnika(nip, dzien).Result;
        if (!response.IsNull)
        {
         xmlOdpowiedzi = response.ToXmlString();
         if (UzyjBufora != 0)
         {
          db.DanePodmiotuZapis(nip, dzien, xmlOdpowiedzi, response.RequestID);
          db.CzynnyPodatnikZapis(nip, dzien, response.Data.StatusVAT.Value, response.RequestID, false);
         }
        }
       }
       return xmlOdpowiedzi;
      }
     }
     catch (Exception exception)
     {
      OstatniWyjatek = exception;
      if (UzyjBufora != 0) db.NieudaneZapytanieZapis(exception, response?.RequestID, dzien, NIP, null);
     }
    }
   }
   catch (Exception exception)
   {
    OstatniWyjatek = exception;
   }
   return ""; //w wyniku w przypadku błędu, powinien zawierać pusty łańcuch, w celu załatwienia problemu integracje NET-owej(obcięcie do 255 znaków, w przypadku pustego stringa brak obcięcia)
  }

  #endregion

  #region Pobranie ostatniego komunikatu błędu, z informacji o błędzie i stosu wywołań, przydatne do wyszukiwania przyczyny błędu wykonania procedury, gdy zwrócony został kod powrotu < 0

  /// <summary>
  /// Unwraps one AggregateException level, as left by a failed .Result, before formatting. Returns
  /// an empty string when the last call recorded no exception.
  /// </summary>
  public static string OstatniKomunikatBledu()
  {
   return (OstatniWyjatek != null) ? (OstatniWyjatek is AggregateException ? OstatniWyjatek.InnerException : OstatniWyjatek).MessageExpanded() : "";
  }

  /// <summary>
  /// Unlike OstatniKomunikatBledu, this is not unwrapped, so after a failed .Result it gives the
  /// trace of the AggregateException itself.
  /// </summary>
  public static string OstatniOpisStosuBledu()
  {
   return (OstatniWyjatek != null) ? OstatniWyjatek.StackTrace : "";
  }
  #endregion
 }
}
