/*
 * Renders any IList as text for ToString and debugger displays, recursing into nested lists so
 * each level shows its item count before its items.
 */
using System.Collections;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.Extensions
{
    static class ListExtension
    {
        static string ExpandMembers(IList list)
        {
            string s = $"[{list.Count}](";
            int i = 0;
            foreach (var l in list)
            {
                // Example: a list holding strings "a" and "b" yields [2](String:(a),String:(b)); a
                // null item prints as ":()".
                s += (i++ == 0 ? "" : ",") + l?.GetType().Name + ":";
                if (l is IList ll)
                    s += ExpandMembers(ll);
                else
                    s += $"({l})";
            }
            return s + ")";
        }
        public static string MembersValues(this IList list) => ExpandMembers(list);
    }
}
