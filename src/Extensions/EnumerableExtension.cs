/*
 * Cuts a sequence into consecutive parts of partSize items: five items with size 2 give [a,b],
 * [c,d], [e]. Each part is deferred and enumerates the source chain again.
 */
using System.Collections.Generic;
using System.Linq;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.Extensions
{
    /// <summary>
    /// Obsługa IEnumerable.
    /// </summary>
    public static class EnumerableExtension
    {

        public static IEnumerable<IEnumerable<TItem>> Split<TItem>(this IEnumerable<TItem> source, int partSize)
        {
            while (source.Any())
            {
                yield return source.Take(partSize);
                // Skip does not advance when partSize is zero or less, so partSize must be at
                // least 1 for the loop to end.
                source = source.Skip(partSize);
            }
        }

    }
}
