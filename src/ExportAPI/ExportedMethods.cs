/*
 * Holds reflection handles for the public static methods of Unmanaged, each looked up by its own
 * name. It also keeps a short list of the two methods that group execution can run, and
 * ZnajdzMetode maps a method name onto that list.
 */
using System.Linq;
using System.Reflection;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.ExportAPI
{
 public static class ExportedMethods
 {
  public static readonly MethodInfo UstawDostawcaSystemu = typeof(Unmanaged).GetMethod(nameof(Unmanaged.UstawDostawceSystemu));
  public static readonly MethodInfo UstawRodzajSystemu = typeof(Unmanaged).GetMethod(nameof(Unmanaged.UstawRodzajSystemu));
  public static readonly MethodInfo StatusCzynnegoPodatnikaVAT = typeof(Unmanaged).GetMethod(nameof(Unmanaged.StatusCzynnegoPodatnikaVAT));
  public static readonly MethodInfo StatusKontaBankowego = typeof(Unmanaged).GetMethod(nameof(Unmanaged.StatusKontaBankowego));
  public static readonly MethodInfo CzynnyPodatnikZapis = typeof(Unmanaged).GetMethod(nameof(Unmanaged.CzynnyPodatnikZapis));
  public static readonly MethodInfo RachunekBankowyZapis = typeof(Unmanaged).GetMethod(nameof(Unmanaged.RachunekBankowyZapis));
  public static readonly MethodInfo DanePodmiotu = typeof(Unmanaged).GetMethod(nameof(Unmanaged.DanePodmiotu));
  public static readonly MethodInfo OstatniKomunikatBledu = typeof(Unmanaged).GetMethod(nameof(Unmanaged.OstatniKomunikatBledu));
  public static readonly MethodInfo OstatniOpisStosuBledu = typeof(Unmanaged).GetMethod(nameof(Unmanaged.OstatniOpisStosuBledu));

  /// <summary>
  /// ZnajdzMetode searches only these two entries, and WykonanieGrupowe compares a block's
  /// MetodaWywolywana against the same two handles.
  /// </summary>
  public static readonly MethodInfo[] WykonywaneGrupowo = new[]
  {
   StatusCzynnegoPodatnikaVAT,
   StatusKontaBankowego
  };

  /// <summary>
  /// Matches ignoring case, so "statuskontabankowego" returns the StatusKontaBankowego handle,
  /// while "DanePodmiotu" returns null because it is not in WykonywaneGrupowo.
  /// </summary>
  public static MethodInfo ZnajdzMetode(string nazwaMetody)
  {
   return WykonywaneGrupowo.Where(m => m.Name.Equals(nazwaMetody, System.StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
  }
 }
}
