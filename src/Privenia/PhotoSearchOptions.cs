/*
 * Holds the choices of one photo search: the text, the page and page size, the licenses allowed,
 * the smallest photo size and the sort order.
 */
using System;
using System.Collections.Generic;

namespace Privenia
{
    // the values are Flickr's license ids
    public enum LicenseType
    {
        AttributionCC = 4,
        AttributionShareAlikeCC = 5,
        AttributionNoDerivativesCC = 6,
        NoKnownCopyrightRestrictions = 7,
        UnitedStatesGovernmentWork = 8
    }

    // the smallest size, in pixels of the longer side, of a photo to show
    public enum MinPhotoSize
    {
        /// <summary>
        /// Any has the value 0, so a new PhotoSearchOptions asks for any size until MinPhotoSize is
        /// set.
        /// </summary>
        Any,
        Size400,
        Size800,
        Size1000,
        Size1500
    }

    public enum PhotoSearchSortOrder
    {
        Relevance,
        DatePostedDescending,
        InterestingnessDescending
    }

    public class PhotoSearchOptions
    {
        public String Text { get; set; }
        public int PerPage { get; set; }
        public int Page { get; set; }
        /// <summary>
        /// It starts empty, and the private setter means callers add licenses to this list rather
        /// than replace it.
        /// </summary>
        public List<LicenseType> Licenses { get; private set; }
        public MinPhotoSize MinPhotoSize { get; set; }
        public PhotoSearchSortOrder SortOrder { get; set; }

        public PhotoSearchOptions()
        {
            Licenses = new List<LicenseType>();
        }
    }
}
