/*
 * Relative server endpoint paths, plus a helper that appends them to a base address.
 */
using System;

namespace Ralvolio.Client {
    internal static class RelativeEndPointUrls {
        public static Uri LoginRequirements = new Uri("/rest/auth/state/1", UriKind.Relative);
        public static Uri UserLogin = new Uri("/rest/auth/login", UriKind.Relative);
        public static Uri CompanyLogin = new Uri("/rest/auth/device", UriKind.Relative);
        public static Uri Logout = new Uri("/rest/auth/logout", UriKind.Relative);
        public static Uri AuthenticationInfo = new Uri("/rest/auth/info/1", UriKind.Relative);
        public static Uri UseOnceToken = new Uri("/rest/auth/token", UriKind.Relative);

        public static Uri DatabaseIdentifier = new Uri("/rest/about/dbinfo", UriKind.Relative);
        public static Uri ServerMetaInfo = new Uri("/rest/about/meta", UriKind.Relative);
    }
    
    internal static class UriExtension {
        internal static Uri Combine(this Uri baseUri, Uri uriToAdd) {
            // Trims slashes at the join so exactly one remains and the base path is kept: base
            // .../app/ with /rest/auth/login gives .../app/rest/auth/login, whereas new Uri(base,
            // relative) would drop /app because the relative path starts with a slash.
            return new Uri(baseUri.OriginalString.TrimEnd('/') + "/" + uriToAdd.OriginalString.TrimStart('/'));
        }
    }
}
