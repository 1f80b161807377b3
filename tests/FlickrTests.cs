/*
 * Tests the Flickr URL builder and both XML parsers with fixed strings, so no network is used. The
 * search test pins the whole URL, including escaping, license numbers and sort name. The parser
 * tests cover a normal answer, a failed one and truncated XML. They also cover size lists with and
 * without Thumbnail and Original.
 */
using System;
using System.Collections.Generic;
using Privenia;
using Xunit;

namespace Fotofi.Tests
{
    public class FlickrTests
    {
        [Fact]
        public void SearchUrlCarriesTheOptions()
        {
            // ApiKey is static, so this value stays set for anything else that runs later in the
            // same process.
            Flickr.ApiKey = "KEY";
            PhotoSearchOptions options = new PhotoSearchOptions();
            options.Text = "red cat&dog";
            options.PerPage = 100;
            options.Page = 2;
            options.Licenses.Add(LicenseType.NoKnownCopyrightRestrictions);
            options.Licenses.Add(LicenseType.AttributionCC);
            options.SortOrder = PhotoSearchSortOrder.InterestingnessDescending;

            // The space and ampersand in the text become %20 and %26, the licenses keep their
            // order as 7,4, and the sort maps to interestingness-desc.
            Assert.Equal("https://api.flickr.com/services/rest/?method=flickr.photos.search&api_key=KEY&text=red%20cat%26dog"
                + "&license=7,4&sort=interestingness-desc&per_page=100&page=2", Flickr.PhotosSearchUrl(options));
        }

        [Fact]
        public void SearchAnswerGivesItsPhotos()
        {
            // Extra attributes such as secret and farm are ignored; only id, owner and title are
            // read.
            List<PhotoInfo> photos = Flickr.ParsePhotoSearchResponse(
                "<?xml version=\"1.0\" encoding=\"utf-8\" ?><rsp stat=\"ok\"><photos page=\"1\" pages=\"5\" perpage=\"2\" total=\"10\">"
                + "<photo id=\"101\" owner=\"12@N01\" secret=\"a\" server=\"1\" farm=\"1\" title=\"Red cat\" ispublic=\"1\" />"
                + "<photo id=\"102\" owner=\"34@N02\" secret=\"b\" server=\"1\" farm=\"1\" title=\"\" ispublic=\"1\" />"
                + "</photos></rsp>");

            Assert.Equal(2, photos.Count);
            Assert.Equal("101", photos[0].Id);
            Assert.Equal("12@N01", photos[0].Owner);
            Assert.Equal("Red cat", photos[0].Title);
            Assert.Equal("102", photos[1].Id);
        }

        [Fact]
        public void FailedOrBrokenSearchAnswerGivesNoPhotos()
        {
            // A stat of fail gives an empty list even though the XML is well formed.
            Assert.Empty(Flickr.ParsePhotoSearchResponse("<rsp stat=\"fail\"><err code=\"100\" msg=\"Invalid API Key\" /></rsp>"));
            // The truncated XML throws inside the parser and is caught, giving an empty list.
            Assert.Empty(Flickr.ParsePhotoSearchResponse("<rsp stat=\"ok\"><photos><photo id="));
        }

        [Fact]
        public void SizesGiveThumbnailLargestAndOriginal()
        {
            PhotoSizes sizes = Flickr.ParsePhotoGetSizesResponse(
                "<rsp stat=\"ok\"><sizes canblog=\"0\" canprint=\"0\" candownload=\"1\">"
                + "<size label=\"Thumbnail\" width=\"100\" height=\"75\" source=\"http://127.0.0.1/1_t.jpg\" />"
                + "<size label=\"Large\" width=\"1024\" height=\"768\" source=\"http://127.0.0.1/1_b.jpg\" />"
                + "<size label=\"Medium\" width=\"500\" height=\"375\" source=\"http://127.0.0.1/1.jpg\" />"
                + "<size label=\"Original\" width=\"800\" height=\"600\" source=\"http://127.0.0.1/1_o.png\" />"
                + "</sizes></rsp>");

            Assert.True(sizes.CanDownload);
            Assert.Equal("http://127.0.0.1/1_t.jpg", sizes.Thumbnail.Source);
            // Large wins on pixels, 1024 x 768 = 786432 against 800 x 600 = 480000 for Original,
            // though Original comes later in the list.
            Assert.Equal("Large", sizes.GetLargest().Label);
            Assert.Equal(768, sizes.GetLargest().Height);
            // Original is chosen by its label even though Large has more pixels.
            Assert.Equal("Original", sizes.GetOriginalOrLargest().Label);
        }

        [Fact]
        public void SizesWithoutOriginalOrThumbnailOrThatFailed()
        {
            PhotoSizes sizes = Flickr.ParsePhotoGetSizesResponse(
                "<rsp stat=\"ok\"><sizes candownload=\"0\">"
                + "<size label=\"Medium\" width=\"500\" height=\"375\" source=\"http://127.0.0.1/1.jpg\" />"
                + "<size label=\"Small\" width=\"240\" height=\"180\" source=\"http://127.0.0.1/1_m.jpg\" />"
                + "</sizes></rsp>");
            Assert.False(sizes.CanDownload);
            // With no Thumbnail label the property returns an empty PhotoSize, so Source is null
            // while the size itself is not.
            Assert.Null(sizes.Thumbnail.Source);
            // Without Original the largest is used: Medium at 500 x 375 = 187500 beats Small at
            // 240 x 180 = 43200.
            Assert.Equal("Medium", sizes.GetOriginalOrLargest().Label);

            PhotoSizes failed = Flickr.ParsePhotoGetSizesResponse("<rsp stat=\"fail\"><err code=\"1\" msg=\"Photo not found\" /></rsp>");
            Assert.False(failed.CanDownload);
            // A failed answer leaves Sizes empty, so GetOriginalOrLargest returns null rather than
            // an empty size.
            Assert.Null(failed.GetOriginalOrLargest());
        }
    }
}
