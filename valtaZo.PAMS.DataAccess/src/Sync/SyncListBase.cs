/*
 * Base class for downloading one kind of entity. A subclass supplies the request path, the XML
 * element name and CreateDTO. DownloadList fetches the response through SyncClient, and
 * CreateObjectsFromResponse turns each matching element into an object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace valtaZo.PAMS.DataAccess.Sync
{
    abstract class SyncListBase<T>
    {
        private readonly string _path;
        private readonly XName _elementName;

        public SyncListBase(string path, XName elementName)
        {
            _path = path;
            _elementName = elementName;
        }

        public IEnumerable<T> DownloadList(SessionToken token, ListFilter listFilter, DateTime? modifiedSince)
        {
            XElement xmlResponse = SyncClient.GetResponse(token, _path, listFilter, modifiedSince);
            return CreateObjectsFromResponse(xmlResponse);
        }

        internal IEnumerable<T> CreateObjectsFromResponse(XElement xmlResponse)
        {
            // An empty xml response (/>) will have the default value of no elements and null atributes
            if (xmlResponse == null)
            {
                // Callers must handle null here, which differs from the empty sequence returned
                // when no elements match.
                return null;
            }
            // Direct children with the element name are taken together with every same-named
            // element nested inside them, so tree lists come back flattened. The query is lazy, so
            // decoding and any parse exception happen during enumeration, and they repeat on each
            // enumeration. Null results from CreateDTO are dropped.
            return xmlResponse
                .Elements(_elementName)
                .DescendantsAndSelf(_elementName)
                .Select(x => CreateDTO(x))
                .Where(dto => dto != null)
                ;
        }

        protected abstract T CreateDTO(XElement xelm);
    }
}
