using System;
using System.Collections.Generic;
using NachoDB;
using Privenia;

namespace Fotofi
{
    // the root of the database: searches, the photos seen and the photos downloaded
    public class DbRoot : Persistent
    {
        // sent with the upgrade check
        public String UniqueId { get; set; }
        public Index<String, DbPhotoInfo> PhotoInfoById { get; set; }
        public Index<String, DbPhotoInfo> PhotosByThumbnailFileName { get; set; }
        public int SearchCount { get; set; }
        public List<String> Searches { get; set; }
        // the registration code last entered
        public String RegCode { get; set; }
        // newest first
        public DbPhotoInfo[] DownloadedPhotos { get; set; }

        public DbRoot()
        {
            Searches = new List<String>();
            DownloadedPhotos = new DbPhotoInfo[0];
        }

        // done once: later starts keep the id
        public void GenerateUniquId()
        {
            if (UniqueId != null)
                return;
            UniqueId = Guid.NewGuid().ToString();
            Modify();
        }

        public void RememberSearch(String text)
        {
            Searches.Add(text);
            Modify();
        }

        public int GetDownloadedCount()
        {
            return DownloadedPhotos.Length;
        }

        public DbPhotoInfo GetDownloadedPhoto(int i)
        {
            return DownloadedPhotos[i];
        }

        // puts the photo first; false, and nothing changes, when it is there already
        public bool RememberDownloadedPhoto(DbPhotoInfo photo)
        {
            if (Array.IndexOf(DownloadedPhotos, photo) >= 0)
                return false;
            DbPhotoInfo[] photos = new DbPhotoInfo[DownloadedPhotos.Length + 1];
            photos[0] = photo;
            DownloadedPhotos.CopyTo(photos, 1);
            DownloadedPhotos = photos;
            Modify();
            return true;
        }
    }

    public class DbPhotoInfo : Persistent
    {
        public PhotoInfo PhotoInfo { get; set; }
        // null until the photo is downloaded
        public String DownloadedPath { get; set; }
    }
}
