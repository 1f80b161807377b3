/*
 * Builds the query URLs for two Flickr REST methods, photo search and size lookup, from the static
 * ApiKey and the caller's values, and turns their XML answers into a PhotoInfo list or a
 * PhotoSizes object. Both parsers first pass the text through ParseOkResponse. As a result,
 * malformed XML or a stat other than ok gives an empty result instead of an exception. ApiKey must
 * be set before any URL is built, and it is inserted without escaping.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Privenia
{
    // builds the URLs of Flickr's REST calls and parses their XML answers
    public static class Flickr
    {
        /// <summary>
        /// Shared by both URL builders; a null key gives an empty api_key parameter, because
        /// String.Format writes a null argument as nothing.
        /// </summary>
        public static String ApiKey;

        const String RestUrl = "https://api.flickr.com/services/rest/";

        public static String PhotosSearchUrl(PhotoSearchOptions options)
        {
            // Licenses become their numeric enum values joined by commas, so
            // NoKnownCopyrightRestrictions then AttributionCC give "7,4"; the invariant culture
            // keeps the digits plain.
            String licenses = String.Join(",", options.Licenses.Select(l => ((int)l).ToString(CultureInfo.InvariantCulture)));
            // Only the search text is escaped, so "red cat&dog" becomes red%20cat%26dog and its
            // ampersand can't start a new parameter.
            return String.Format(CultureInfo.InvariantCulture, "{0}?method=flickr.photos.search&api_key={1}&text={2}&license={3}&sort={4}&per_page={5}&page={6}",
                RestUrl, ApiKey, Uri.EscapeDataString(options.Text), licenses, SortName(options.SortOrder), options.PerPage, options.Page);
        }

        static String SortName(PhotoSearchSortOrder sortOrder)
        {
            // Any order other than the two named falls back to relevance.
            switch (sortOrder)
            {
                case PhotoSearchSortOrder.DatePostedDescending:
                    return "date-posted-desc";
                case PhotoSearchSortOrder.InterestingnessDescending:
                    return "interestingness-desc";
                default:
                    return "relevance";
            }
        }

        // an empty list for a failed answer or one that doesn't parse
        public static List<PhotoInfo> ParsePhotoSearchResponse(String xml)
        {
            List<PhotoInfo> photos = new List<PhotoInfo>();
            XElement rsp = ParseOkResponse(xml);
            if (rsp == null)
                return photos;
            // Descendants finds photo elements at any depth inside rsp, so the photos element
            // needn't be named; a missing attribute comes out as null through the string cast.
            foreach (XElement el in rsp.Descendants("photo"))
            {
                PhotoInfo photo = new PhotoInfo();
                photo.Id = (String)el.Attribute("id");
                photo.Owner = (String)el.Attribute("owner");
                photo.Title = (String)el.Attribute("title");
                photos.Add(photo);
            }
            return photos;
        }

        public static String PhotoGetSizesUrl(String photoId)
        {
            // The photo id is escaped here, the key is not.
            return String.Format("{0}?method=flickr.photos.getSizes&api_key={1}&photo_id={2}", RestUrl, ApiKey, Uri.EscapeDataString(photoId));
        }

        // sizes that can't be downloaded for a failed answer or one that doesn't parse
        public static PhotoSizes ParsePhotoGetSizesResponse(String xml)
        {
            PhotoSizes sizes = new PhotoSizes();
            XElement rsp = ParseOkResponse(xml);
            // A parsed answer without a sizes element is treated like a failed one: CanDownload
            // stays false and Sizes stays empty.
            XElement sizesEl = rsp == null ? null : rsp.Element("sizes");
            if (sizesEl == null)
                return sizes;
            // Only the exact text "1" allows download; a missing attribute gives false.
            sizes.CanDownload = (String)sizesEl.Attribute("candownload") == "1";
            foreach (XElement el in sizesEl.Elements("size"))
            {
                PhotoSize size = new PhotoSize();
                size.Label = (String)el.Attribute("label");
                // A width or height that is missing or not a number becomes 0, so GetLargest
                // passes over such a size.
                size.Width = ParseInt((String)el.Attribute("width"));
                size.Height = ParseInt((String)el.Attribute("height"));
                size.Source = (String)el.Attribute("source");
                sizes.Sizes.Add(size);
            }
            return sizes;
        }

        static int ParseInt(String s)
        {
            int n;
            // The result of TryParse is not needed: on failure it leaves n at 0, e.g. for null or
            // "abc".
            Int32.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out n);
            return n;
        }

        // the <rsp> element of an answer with stat="ok", else null
        static XElement ParseOkResponse(String xml)
        {
            try
            {
                // Throws on malformed or truncated XML; the catch below turns that into null.
                XElement rsp = XElement.Parse(xml);
                if ((String)rsp.Attribute("stat") != "ok")
                    return null;
                return rsp;
            }
            catch (Exception)
            {
                // Any parse error, a null string included, ends as null, so callers see it as a
                // failed answer.
                return null;
            }
        }
    }
}
