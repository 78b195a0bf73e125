/*
 * Supplies an XmlResolver that answers every external entity or DTD request with a new empty
 * MemoryStream, so the reader sees empty content instead of loading the referenced resource.
 * Credentials assigned to it are discarded, and relative URIs are still resolved by the base
 * class.
 */
using System;
using System.IO;
using System.Net;
using System.Xml;

namespace GalroRix.Platform.Java.ExternalTools
{
    class DummyResolver : XmlResolver
    {
        public override ICredentials Credentials
        {
            set { /* Do nothing. */ }
        }

        public override object? GetEntity(Uri absoluteUri, string? role, Type? ofObjectToReturn)
        {
            return new MemoryStream();
        }

        public override Uri ResolveUri(Uri? baseUri, string relativeUri)
        {
            return base.ResolveUri(baseUri, relativeUri);
        }
    }
}
