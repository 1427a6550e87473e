/*
 * Set of URIs compared only by scheme, host and port, ignoring case; Security uses it to remember
 * which remote hosts passed certificate checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELSANIA.RALSAVEL.RD.WPVAT.API.RemoteAPI
{
#pragma warning disable 1591
    class HostUriComparer : IEqualityComparer<Uri>
    {
        bool IEqualityComparer<Uri>.Equals(Uri x, Uri y)
        {
            return Uri.Compare(x, y, UriComponents.SchemeAndServer, UriFormat.Unescaped, StringComparison.InvariantCultureIgnoreCase) == 0;
        }

        int IEqualityComparer<Uri>.GetHashCode(Uri obj)
        {
            // Uppercasing matches the case-insensitive Equals, so equal URIs land in the same
            // bucket.
            return obj.GetComponents(UriComponents.SchemeAndServer, UriFormat.Unescaped).ToUpperInvariant().GetHashCode();
        }
    }

    class HostUriList : HashSet<Uri>
    {
        public HostUriList() : base(new HostUriComparer()) { }

        public HostUriList(IEnumerable<Uri> collection) : base(Convert(collection), new HostUriComparer()) { }

        /// <summary>
        /// These hiding members strip each URI to scheme and server before storing it. Calls made
        /// through a HashSet&lt;Uri&gt; reference reach the base methods and store URIs unchanged,
        /// though equality still uses the comparer.
        /// </summary>
        new public Boolean Add(Uri uri)
        {
            return base.Add(Convert(uri));
        }

        new public void IntersectWith(IEnumerable<Uri> other)
        {
            base.IntersectWith(Convert(other));
        }

        new public void SymmetricExceptWith(IEnumerable<Uri> other)
        {
            base.SymmetricExceptWith(Convert(other));
        }

        new public void UnionWith(IEnumerable<Uri> other)
        {
            base.UnionWith(Convert(other));
        }

        public static Uri Convert(Uri uri)
        {
            // This drops path, query and fragment. A relative Uri throws here, since GetComponents
            // needs an absolute one.
            return new Uri(uri.GetComponents(UriComponents.SchemeAndServer, UriFormat.Unescaped));
        }

        public static IEnumerable<Uri> Convert(IEnumerable<Uri> collection)
        {
            return collection.Select(x => Convert(x));
        }
    }
#pragma warning restore 1591
}
