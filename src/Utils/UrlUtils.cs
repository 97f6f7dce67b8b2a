/*
 * Resolves a relative URI against an absolute base using System.Uri rules, returning either a Uri
 * or its string form.
 */
using System;

namespace BoardKings.Utils
{
    public static class UrlUtils
    {
        public static Uri CombineUri(string baseUri, string relativeUri)
        {
            return new Uri(new Uri(baseUri), relativeUri);
        }

        public static string CombineUriToString(string baseUri, string relativeUri)
        {
            return new Uri(new Uri(baseUri), relativeUri).ToString();
        }
    }
}
