using System;
using System.Collections.Generic;

namespace Privenia
{
    // a photo found by a search; stored in the database
    public class PhotoInfo
    {
        public String Id { get; set; }
        public String Owner { get; set; }
        public String Title { get; set; }
        public PhotoSizes Sizes { get; set; }

        // thumbnails are cached on disk under this name
        public String GetThumbnailFileName()
        {
            return Id + "_t.jpg";
        }
    }

    public class PhotoSize
    {
        // Flickr's name of the size: Thumbnail, Medium, Large, Original, ...
        public String Label { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public String Source { get; set; }
    }

    // the sizes in which a photo can be downloaded
    public class PhotoSizes
    {
        public bool CanDownload { get; set; }
        public List<PhotoSize> Sizes { get; set; }

        public PhotoSizes()
        {
            Sizes = new List<PhotoSize>();
        }

        // an empty PhotoSize (no Source) when the photo has no thumbnail
        public PhotoSize Thumbnail
        {
            get { return FindByLabel("Thumbnail") ?? new PhotoSize(); }
        }

        // the size with the most pixels; an empty PhotoSize (0 x 0) when there is none
        public PhotoSize GetLargest()
        {
            PhotoSize largest = new PhotoSize();
            foreach (PhotoSize size in Sizes)
            {
                if ((long)size.Width * size.Height > (long)largest.Width * largest.Height)
                    largest = size;
            }
            return largest;
        }

        // null when there is no size
        public PhotoSize GetOriginalOrLargest()
        {
            if (Sizes.Count == 0)
                return null;
            return FindByLabel("Original") ?? GetLargest();
        }

        PhotoSize FindByLabel(String label)
        {
            return Sizes.Find(s => s.Label == label);
        }
    }
}
