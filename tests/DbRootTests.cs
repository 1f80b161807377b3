/*
 * Tests DbRoot against a real Storage kept in a temporary directory that each test instance
 * creates and deletes. OpenDatabase repeats the start-up sequence, so a second call reopens the
 * saved file instead of making a new root. One test checks the newest-first download list and its
 * refusal of a repeat. The other puts a photo into both indexes and the download list, then closes
 * and reopens, and checks that all three places return one shared object.
 */
using System;
using System.IO;
using Fotofi;
using NachoDB;
using Privenia;
using Xunit;

namespace Fotofi.Tests
{
    public class DbRootTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own directory and data
        /// file.
        /// </summary>
        readonly String dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public DbRootTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        // opens the database as MainWindow.Window_Loaded does
        Storage OpenDatabase(out DbRoot root)
        {
            Storage database = StorageFactory.CreateStorage();
            // Needed because PhotoInfo, PhotoSizes and PhotoSize are not Persistent; without it
            // Commit throws when it reaches them.
            database.SerializeTransientObjects = true;
            database.Open(Path.Combine(dir, "data.dbs"));
            root = (DbRoot)database.Root;
            // Null when Open found no data file.
            if (root == null)
            {
                root = new DbRoot();
                database.Root = root;
            }
            root.GenerateUniquId();
            // Each index is created only when missing, so a reopen keeps the stored indexes and
            // their entries.
            if (root.PhotoInfoById == null)
                root.PhotoInfoById = database.CreateIndex<String, DbPhotoInfo>(true);
            if (root.PhotosByThumbnailFileName == null)
                root.PhotosByThumbnailFileName = database.CreateIndex<String, DbPhotoInfo>(true);
            database.Commit();
            return database;
        }

        static DbPhotoInfo NewPhoto(String id)
        {
            PhotoSize size = new PhotoSize { Label = "Original", Width = 800, Height = 600, Source = "http://127.0.0.1/" + id + "_o.jpg" };
            PhotoInfo photo = new PhotoInfo { Id = id, Owner = "owner", Title = "photo " + id, Sizes = new PhotoSizes { CanDownload = true } };
            photo.Sizes.Sizes.Add(size);
            return new DbPhotoInfo { PhotoInfo = photo };
        }

        [Fact]
        public void DownloadsAreNewestFirstAndARepeatIsRefused()
        {
            DbRoot root;
            Storage database = OpenDatabase(out root);
            DbPhotoInfo first = NewPhoto("1");
            DbPhotoInfo second = NewPhoto("2");

            Assert.True(root.RememberDownloadedPhoto(first));
            Assert.True(root.RememberDownloadedPhoto(second));
            // first is already in the list, so the call returns false and the count stays 2.
            Assert.False(root.RememberDownloadedPhoto(first));

            Assert.Equal(2, root.GetDownloadedCount());
            Assert.Same(second, root.GetDownloadedPhoto(0));
            Assert.Same(first, root.GetDownloadedPhoto(1));
            database.Close();
        }

        [Fact]
        public void EverythingComesBackAfterCloseAndOpenWithOneObjectPerPhoto()
        {
            DbRoot root;
            Storage database = OpenDatabase(out root);
            String uniqueId = root.UniqueId;
            // a search puts the photo into both indexes, a download into the list
            DbPhotoInfo photo = NewPhoto("42");
            root.PhotoInfoById["42"] = photo;
            root.PhotosByThumbnailFileName[photo.PhotoInfo.GetThumbnailFileName()] = photo;
            root.RememberSearch("red cat");
            root.SearchCount++;
            photo.DownloadedPath = Path.Combine(dir, "42-photo.jpg");
            root.RememberDownloadedPhoto(photo);
            // Close commits, so everything set above is written to the file before the reopen.
            database.Close();

            database = OpenDatabase(out root);
            Assert.Equal(uniqueId, root.UniqueId);
            Assert.Equal(new[] { "red cat" }, root.Searches);
            Assert.Equal(1, root.SearchCount);
            DbPhotoInfo loaded = root.PhotoInfoById["42"];
            // Same rather than Equal: preserved references must bring back one object for the id
            // index, the thumbnail index and the list.
            Assert.Same(loaded, root.PhotosByThumbnailFileName[photo.PhotoInfo.GetThumbnailFileName()]);
            Assert.Same(loaded, root.GetDownloadedPhoto(0));
            Assert.Equal(0, Array.IndexOf(root.DownloadedPhotos, loaded));
            Assert.Equal(photo.DownloadedPath, loaded.DownloadedPath);
            Assert.Equal("photo 42", loaded.PhotoInfo.Title);
            Assert.Equal("http://127.0.0.1/42_o.jpg", loaded.PhotoInfo.Sizes.GetOriginalOrLargest().Source);
            // A key that is absent gives null from the indexer rather than an exception.
            Assert.Null(root.PhotoInfoById["43"]);
            database.Close();
        }
    }
}
