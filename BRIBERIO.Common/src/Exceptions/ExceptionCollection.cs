/*
 * Four exception types that add no members; they differ only by type and keep the base Exception
 * defaults.
 */
namespace BRIBERIO.Common.Exceptions
{
    using System;

    public class SitemapIsNotFoundException : Exception
    {
    }

    public class AuthenticationRequiredProviderException : Exception
    {
    }

    public class InvalidUrlException : Exception
    {
    }

    public class EmptySitemapException : Exception
    {
    }
}
