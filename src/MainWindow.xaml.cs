/*
 * Runs the main window of a photo search tool: it reads search options from the controls, queries
 * Flickr on a background thread, filters the results by license and size, caches thumbnails on
 * disk and adds each one to the photo panel through the dispatcher. Photo details and download
 * history are kept in a persistent object database opened in Window_Loaded and closed in
 * Window_Closing, and DatabaseRoot is shared between the UI thread and the background search.
 * Right-clicking a thumbnail can download the full photo, which is watermarked in trial mode, or
 * open its Flickr page. A background check at startup fetches a newer installer and offers it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Privenia;
using NachoDB;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Fotofi
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Holds the cancel flag and options of the latest search. startSearch replaces it with a
        /// new instance, so a loop that is still running keeps reading its own flag.
        /// UISetSearchFinished(true) sets it to null, and buttonLoadMore_Click reuses its options
        /// to fetch the next page.
        /// </summary>
        SearchInfo currentSearchInfo;

        /// <summary>
        /// Maps each thumbnail Image control that ShowThumbnail creates to the photo it shows. The
        /// context menu and the download code read it. A new search clears it, but Load More keeps
        /// it because the earlier thumbnails stay on screen.
        /// </summary>
        Dictionary<System.Windows.Controls.Image, Privenia.PhotoInfo>  imageToPhotoInfo = new Dictionary<System.Windows.Controls.Image, Privenia.PhotoInfo>();
        // persistent database for remembering searches and download history
        public NachoDB.Storage Database;
        public DbRoot DatabaseRoot;

        // windows that can also be opened (besides this (MainWindow) window)
        WindowDownloadedPhotos windowDownloadedPhotos;
        WindowAbout windowAbout;
        WindowEnterRegistration windowEnterRegistration;

        public MainWindow()
        {
            InitializeComponent();
        }

        #region Startup/Shutdown

        /// <summary>
        /// Trial mode is checked again on each call by reading the license file. A missing or empty
        /// license state shows the trial panel, and a valid one collapses it so it takes no layout
        /// space.
        /// </summary>
        public void UpdateTrialStatus()
        {
            if (IsTrial())
            {
                stackPanelTrial.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                stackPanelTrial.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Startup order matters. The log directory is set before the first log line, and the
        /// database and its indexes must exist before UpdateShowDownloadsButton or any search reads
        /// DatabaseRoot.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Privenia.Log.LogDir = AppDataLogDir();
            Privenia.Log.WithTimeStamp = true;
            String loc = Assembly.GetExecutingAssembly().Location;
            Privenia.Log.Ll(String.Format("---- Starting Fotofi {0}, {1}", Privenia.Utils.AppVer(), loc));

            UpdateTrialStatus();
            Privenia.Flickr.ApiKey = "YOUR_FLICKR_API_KEY";
            // Opens the database file under the per-user application data folder. The root object
            // is created on first run, when the file is new and Root is still null.
            Database = NachoDB.StorageFactory.CreateStorage();
            Database.SerializeTransientObjects = true;
            Database.Open(DbFilePath());
            DatabaseRoot = (DbRoot)Database.Root;
            if (DatabaseRoot == null)
            {
                DatabaseRoot = new DbRoot();
                Database.Root = DatabaseRoot;
            }
            // GenerateUniquId is called on every start. Its UniqueId is later sent with the update
            // check.
            DatabaseRoot.GenerateUniquId();

            // Older database files may lack one or both indexes, so each missing index is created
            // here. Root is marked modified and committed only when something was added, which
            // avoids a needless write on a normal start.
            bool modified = false;
            if (DatabaseRoot.PhotoInfoById == null) {
                DatabaseRoot.PhotoInfoById = Database.CreateIndex<string, DbPhotoInfo>(true);
                modified = true;
            }

            if (DatabaseRoot.PhotosByThumbnailFileName == null) {
                DatabaseRoot.PhotosByThumbnailFileName = Database.CreateIndex<string, DbPhotoInfo>(true);
                modified = true;
            }

            if (modified)
            {
                DatabaseRoot.Modify();
                Database.Commit();
            }
            UpdateShowDownloadsButton();
            // The update check is started on a thread pool thread so network delays do not hold up
            // the window. It reports back through the dispatcher only when an installer is ready.
            new Action(AutoUpgradeCheckBackground).BeginInvoke(null, null);
        }

        /// <summary>
        /// Only ever makes the button visible and never hides it. It is called at startup and after
        /// each download that adds a new entry to the history.
        /// </summary>
        void UpdateShowDownloadsButton()
        {
            if (DatabaseRoot.GetDownloadedCount() == 0)
                return;
            buttonShowDownloads.Visibility = System.Windows.Visibility.Visible;
        }

        #endregion

        #region License

        /// <summary>
        /// Any content that is not null counts as valid, including an empty string. Only a null
        /// result from the read makes the app a trial.
        /// </summary>
        bool LicenseIsValid(String s)
        {
            if (s == null)
            {
                return false;
            }
            return true;
        }

        public bool IsTrial()
        {
            String licenseContent = Privenia.Utils.SafeReadUtf8FromFile(LicensePath());
            return !LicenseIsValid(licenseContent);
        }

        #endregion

        #region Flickr search related

        /// <summary>
        /// Runs on a background thread. It fetches one page of search results, then for each photo
        /// resolves its sizes, applies the size filter, makes sure the thumbnail file exists and
        /// posts ShowThumbnail to the UI thread. SearchFinished is posted at the end or when the
        /// first request fails. When searchInfo.Stopped is seen it returns without posting
        /// SearchFinished, because the cancel path has already reset the UI.
        /// </summary>
        void FlickrSearchBackground(Privenia.PhotoSearchOptions options, SearchInfo searchInfo)
        {
            String searchUrl = Privenia.Flickr.PhotosSearchUrl(options);
            var response = Privenia.Utils.SafeUrlGet(searchUrl);
            // SafeUrlGet returns a pair, and a null Item2 is treated as a failed request. The
            // method then posts SearchFinished so the UI leaves its busy state even though no
            // photos arrived.
            if (response.Item2 == null)
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(SearchFinished));
                return;
            }
            var photoList = Privenia.Flickr.ParsePhotoSearchResponse(response.Item1);
            Privenia.MinPhotoSize minPhotoSize = options.MinPhotoSize;
            foreach (Privenia.PhotoInfo photo in photoList)
            {
                // request was cancelled
                if (searchInfo.Stopped)
                    return;

                // Cached photo details avoid a second request per photo. Only photos never seen
                // before cost an extra get-sizes call, and the result is stored in the index keyed
                // by photo id for the next search.
                DbPhotoInfo dbPhotoInfo = DatabaseRoot.PhotoInfoById[photo.Id];
                Privenia.PhotoSizes sizes = null;
                // The Stopped flag is checked before and after the slow request so that cancelling
                // stops work quickly. A failed sizes request skips just this photo and moves on to
                // the next one.
                if (dbPhotoInfo == null)
                {
                    searchUrl = Privenia.Flickr.PhotoGetSizesUrl(photo.Id);
                    if (searchInfo.Stopped)
                        return;
                    response = Privenia.Utils.SafeUrlGet(searchUrl);
                    if (searchInfo.Stopped)
                        return;
                    if (response.Item2 == null)
                        continue;
                    sizes = Privenia.Flickr.ParsePhotoGetSizesResponse(response.Item1);
                    photo.Sizes = sizes;
                    dbPhotoInfo = new DbPhotoInfo();
                    dbPhotoInfo.PhotoInfo = photo;
                    DatabaseRoot.PhotoInfoById[photo.Id] = dbPhotoInfo;
                }
                else
                {
                    // For a cached photo, the sizes stored earlier are copied onto the fresh
                    // search result. ShowThumbnail and the download code read photo.Sizes from it.
                    sizes = dbPhotoInfo.PhotoInfo.Sizes;
                    photo.Sizes = sizes;
                }

                // Photos whose sizes say they cannot be downloaded are never shown.
                if (!sizes.CanDownload)
                    continue;
                
                // The longer side of the largest size is compared with the chosen minimum. For
                // example, a largest size of 1024 x 768 gives maxDim 1024: it passes Size400,
                // Size800 and Size1000, but is skipped under Size1500.
                if (minPhotoSize != MinPhotoSize.Any)
                {
                    Privenia.PhotoSize largest = sizes.GetLargest();
                    int maxDim = Math.Max(largest.Width, largest.Height);
                    if ((minPhotoSize == MinPhotoSize.Size400) && (maxDim < 400))
                    {
                        continue;
                    }
                    if ((minPhotoSize == MinPhotoSize.Size800) && (maxDim < 800))
                    {
                        continue;
                    }
                    if ((minPhotoSize == MinPhotoSize.Size1000) && (maxDim < 1000))
                    {
                        continue;
                    }
                    if ((minPhotoSize == MinPhotoSize.Size1500) && (maxDim < 1500))
                    {
                        continue;
                    }                    
                }

                // Photos without a thumbnail URL are skipped, because nothing could be displayed
                // for them.
                String url = sizes.Thumbnail.Source;
                if (String.IsNullOrWhiteSpace(url))
                    continue;

                if (searchInfo.Stopped)
                    return;
                // download thumbnail file in background
                String thumbFileName = photo.GetThumbnailFileName();
                // The first photo record stored under a thumbnail file name is kept. A later photo
                // with the same thumbnail name does not replace it.
                if (DatabaseRoot.PhotosByThumbnailFileName[thumbFileName] == null)
                {
                    DatabaseRoot.PhotosByThumbnailFileName[thumbFileName] = dbPhotoInfo;
                }

                // An existing thumbnail file is reused without a download. fileOk stays true in
                // that case, so the cached file is shown directly.
                bool fileOk = true;
                String thumbFilePath = Path.Combine(AppDataThumbnailsDir(), thumbFileName);
                if (!File.Exists(thumbFilePath))
                {
                    fileOk = DownloadThumbnail(url, thumbFilePath);
                    if (searchInfo.Stopped)
                        return;
                }
                // ContextIdle priority lets the UI handle input before each thumbnail is added, so
                // a long result list does not freeze the window.
                if (fileOk)
                    this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action<PhotoInfo, string>(ShowThumbnail), photo, thumbFilePath);
            }
            // Reached only when the loop ran to the end without being stopped. The search then
            // finishes normally, which shows the Load More button.
            this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(SearchFinished));
        }

        /// <summary>
        /// Builds a fresh options object from the controls, always asking for page 1 with 100
        /// results per page. The two public-domain-style licenses are always included, and each
        /// checked box adds one more license.
        /// </summary>
        PhotoSearchOptions searchOptionsFromUI()
        {
            PhotoSearchOptions options = new PhotoSearchOptions();
            options.Text = textBoxSearchTerm.Text.Trim();

            options.PerPage = 100;
            options.Page = 1;

            options.Licenses.Clear();
            options.Licenses.Add(LicenseType.NoKnownCopyrightRestrictions);
            options.Licenses.Add(LicenseType.UnitedStatesGovernmentWork);
            if (checkBoxCreativeCommons.IsChecked == true)
            {
                options.Licenses.Add(LicenseType.AttributionCC);
            }
            if (checkBoxCommercialUsage.IsChecked == true)
            {
                options.Licenses.Add(LicenseType.AttributionNoDerivativesCC);
            }
            if (checkBoxDerivativeWorks.IsChecked == true)
            {
                options.Licenses.Add(LicenseType.AttributionShareAlikeCC);
            }

            // Any is the default. If more than one button were checked, the later checks would
            // win, so the largest checked size applies.
            options.MinPhotoSize = MinPhotoSize.Any;
            if (rbMinSize400.IsChecked == true)
            {
                options.MinPhotoSize = MinPhotoSize.Size400;
            }
            if (rbMinSize800.IsChecked == true)
            {
                options.MinPhotoSize = MinPhotoSize.Size800;
            }
            if (rbMinSize1000.IsChecked == true)
            {
                options.MinPhotoSize = MinPhotoSize.Size1000;
            }
            if (rbMinSize1500.IsChecked == true)
            {
                options.MinPhotoSize = MinPhotoSize.Size1500;
            }

            // SortOrder is left at the options default when none of the three sort buttons is
            // checked.
            if (rbSortRelevance.IsChecked == true)
            {
                options.SortOrder = PhotoSearchSortOrder.Relevance;
            }
            if (rbSortDate.IsChecked == true)
            {
                options.SortOrder = PhotoSearchSortOrder.DatePostedDescending;
            }
            if (rbSortInterest.IsChecked == true)
            {
                options.SortOrder = PhotoSearchSortOrder.InterestingnessDescending;
            }

            return options;
        }

        /// <summary>
        /// A null argument means a new search: the panel is cleared, options are read from the UI
        /// and the search text is remembered. A non-null argument means Load More: the same options
        /// object moves to the next page, so page 1 becomes 2, then 3, while the earlier thumbnails
        /// stay on screen.
        /// </summary>
        private void startSearch(PhotoSearchOptions prevSearchOptions) {
            PhotoSearchOptions options = prevSearchOptions;
            if (prevSearchOptions == null)
            {
                panelPhotos.Children.Clear();
                options = searchOptionsFromUI();
                DatabaseRoot.RememberSearch(options.Text);
            }
            else
            {
                // this is "Load More" case, so increment page number
                options.Page++;
            }
            // The UI is switched to its busy state before the background work starts, which
            // disables the search box and button so a second search cannot overlap this one.
            UISetSearchState();
            DatabaseRoot.SearchCount++;
            DatabaseRoot.Modify();
            // A fresh SearchInfo for each run keeps cancellation per search. Stopping this one
            // cannot affect an older loop, and an older loop cannot clear this one.
            currentSearchInfo = new SearchInfo();
            currentSearchInfo.Stopped = false;
            currentSearchInfo.SearchOptions = options;
            // photos already shown stay in the panel when loading more, so keep their info
            if (prevSearchOptions == null)
                imageToPhotoInfo.Clear();
            // Delegate BeginInvoke runs the search on a thread pool thread and passes the options
            // and the matching SearchInfo explicitly.
            new Action<PhotoSearchOptions, SearchInfo>(FlickrSearchBackground).BeginInvoke(options, currentSearchInfo, null, null);
        }

        private void buttonSearch_Click(object sender, RoutedEventArgs e)
        {
            startSearch(null);
        }
        #endregion

        #region Download related
        /// <summary>
        /// Carries the per-search cancel flag shared between the UI thread and the background
        /// search, together with the options that Load More needs to ask for the next page.
        /// </summary>
        public class SearchInfo
        {
            // need lock because this is modified from main thread
            // when Search is pressed and from background thread when
            // Stop() is called at the end of search
            private bool stopped;
            /// <summary>
            /// Both accessors lock on the SearchInfo instance, so a write of Stopped on one thread
            /// is seen by a read on the other.
            /// </summary>
            public bool Stopped
            {
                [MethodImpl(MethodImplOptions.Synchronized)]
                get { return stopped; }

                [MethodImpl(MethodImplOptions.Synchronized)]
                set { stopped = value; }
            }

            public PhotoSearchOptions SearchOptions;
        }

        /// <summary>
        /// Downloads into the temporary folder first and then moves the file to its final name. A
        /// file at dstPath therefore only appears once the download is complete. Any exception,
        /// including one from File.Move when dstPath already exists, is logged and returns false.
        /// </summary>
        private bool DownloadThumbnail(String url, String dstPath)
        {
            try
            {
                string tmpFile = Privenia.Utils.SafeUrlGetToTempFile(url, AppDataTmpDir());
                File.Move(tmpFile, dstPath);
                Privenia.Log.Ll(String.Format("DownloadThumbnail(): downloaded '{0}' to {1}", url, dstPath));
                return true;
            }
            catch
            {
                Privenia.Log.Ll(String.Format("DownloadThumbnail(): failed to download '{0}' to {1}", url, dstPath));
                return false;
            }
        }

        /// <summary>
        /// Each call creates the folder if needed, so callers can write into the returned path at
        /// once. The same holds for the tmp, thumbnails, logs and downloaded subfolders below.
        /// </summary>
        public static string AppDataDir()
        {
            string dir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            dir = System.IO.Path.Combine(dir, "Fotofi");
            System.IO.Directory.CreateDirectory(dir);
            return dir;
        }

        public static string AppDataTmpDir()
        {
            string dir = System.IO.Path.Combine(AppDataDir(), "tmp");
            System.IO.Directory.CreateDirectory(dir);
            return dir;            
        }

        public static string AppDataThumbnailsDir()
        {
            string dir = System.IO.Path.Combine(AppDataDir(), "thumbnails");
            System.IO.Directory.CreateDirectory(dir);
            return dir;
        }

        public static string AppDataLogDir()
        {
            string dir = System.IO.Path.Combine(AppDataDir(), "logs");
            System.IO.Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Only the folder is created here. The database file itself is created by the storage
        /// library when it is opened.
        /// </summary>
        public static string DbFilePath()
        {
            return System.IO.Path.Combine(AppDataDir(), "data.dbs");            
        }

        public static string AppDataDownloadedDir()
        {
            string dir = System.IO.Path.Combine(AppDataDir(), "downloaded");
            System.IO.Directory.CreateDirectory(dir);
            return dir;                        
        }

        /// <summary>
        /// For example, version "2.1" gives "Fotofi-2.1-setup.exe", stored directly in the
        /// application data folder.
        /// </summary>
        string InstallerName(String version)
        {
            return String.Format("Fotofi-{0}-setup.exe", version);
        }

        string InstallerPath(String version)
        {
            return System.IO.Path.Combine(AppDataDir(), InstallerName(version));
        }

        static String LicensePath()
        {
            return System.IO.Path.Combine(AppDataDir(), "Fotofi.license");
        }

        /// <summary>
        /// Writes the license text that IsTrial reads back on its next call. It returns the
        /// helper's success flag.
        /// </summary>
        public static bool SafeWriteLicense(String licenseContent)
        {
            return Privenia.Utils.SafeWriteStringToFileAsUtf8(LicensePath(), licenseContent);
        }

        /// <summary>
        /// Runs in the background at startup. The reply is read as plain text lines: the first
        /// non-blank line is the newest version, and the next non-blank line is its download link.
        /// Anything after that is ignored.
        /// </summary>
        void AutoUpgradeCheckBackground()
        {
            // The request query carries the current app version, the total search count and the
            // database's unique id.
            String extraInfo = "?v=" + Privenia.Utils.AppVer() + "&ts=" + DatabaseRoot.SearchCount.ToString();
            extraInfo += "&id=" + DatabaseRoot.UniqueId;

            String url = "https://updates.example/app/fotofi/updatecheck" + extraInfo;
            var response = Privenia.Utils.SafeUrlGet(url);
            if (response.Item2 == null)
                return;

            // Splitting only on newline leaves any carriage return at the end of each line. A
            // reply with fewer than two non-blank lines leaves dlLink null, and the method then
            // stops.
            String[] lines = response.Item1.Split(new char[] { '\n' });
            String newVersion = null;
            String dlLink = null;
            foreach (String line in lines)
            {
                if (String.IsNullOrWhiteSpace(line))
                    continue;
                if (newVersion == null)
                {
                    newVersion = line;
                    continue;
                }
                dlLink = line;
                break;
            }
            if (dlLink == null)
                return;
            Privenia.Log.Ll(String.Format("Latest version is {0} at {1}", newVersion, dlLink));
            // The version string becomes part of the installer file name, so a version with
            // characters that are not allowed in file names is rejected before any path is built.
            if (newVersion.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
                return;
            string destPath = InstallerPath(newVersion);
            // When the app is already current, a leftover installer for that version is deleted so
            // old downloads do not pile up.
            if (!Privenia.Utils.ProgramVersionGreater(newVersion, Privenia.Utils.AppVer()))
            {
                // we are up-to-date
                Privenia.Utils.SafeFileDelete(destPath);
                return;
            }

            // An installer downloaded on an earlier start is reused. The atomic download writes to
            // destPath only when it succeeds, so a partial file is not taken as complete on the
            // next start.
            if (!File.Exists(destPath))
            {
                bool dlRes = Privenia.Utils.SafeUrlGetToFileAtomic(dlLink, destPath);
                if (!dlRes)
                    return;
            }
            // we know there is new version to download
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action<string, String>(ShowUpgradeAvailable), newVersion, destPath);
        }
        #endregion

        #region Search UI methods

        /// <summary>
        /// Puts the window in its busy state. The count shown is the number of panel children,
        /// which is the photos already on screen, so Load More starts from the earlier count.
        /// </summary>
        void UISetSearchState()
        {
            textBoxSearchTerm.IsEnabled = false;
            buttonSearch.IsEnabled = false;
            downloadInfoPanel.Visibility = System.Windows.Visibility.Visible;
            progressBar.Visibility = System.Windows.Visibility.Visible;
            int n = panelPhotos.Children.Count;
            textBlockPicturesCount.Text = String.Format("{0} {1}", n, Privenia.Utils.Plural("Photo", n));
            buttonCancel.Visibility = System.Windows.Visibility.Visible;
            buttonLoadMore.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// The cancelled path also sets Stopped on the current search and drops the reference. The
        /// background loop then returns at its next check and never posts SearchFinished. Load More
        /// stays hidden after a cancel because there are no options left to continue from.
        /// </summary>
        void UISetSearchFinished(bool cancelled)
        {
            textBoxSearchTerm.IsEnabled = true;
            buttonSearch.IsEnabled = true;
            progressBar.Visibility = System.Windows.Visibility.Hidden;
            buttonCancel.Visibility = System.Windows.Visibility.Hidden;
            if (cancelled)
            {
                buttonLoadMore.Visibility = System.Windows.Visibility.Hidden;
                if (currentSearchInfo != null)
                {
                    currentSearchInfo.Stopped = true;
                    currentSearchInfo = null;
                }
            }
            else
            {
                buttonLoadMore.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Posted by the background search when it ends without being cancelled. It leaves Load
        /// More visible so the next page can be requested.
        /// </summary>
        void SearchFinished()
        {
            UISetSearchFinished(false);
        }

        /// <summary>
        /// Runs on the UI thread. A file that fails to load as a bitmap is skipped quietly. Each
        /// photo becomes a vertical stack of a 100 by 100 image, a title trimmed with an ellipsis,
        /// and the size of the largest version in gray.
        /// </summary>
        void ShowThumbnail(PhotoInfo photo, String path)
        {
            BitmapImage image = Privenia.Utils.SafeLoadBitmapImage(path);
            if (image == null)
                return;

            System.Windows.Controls.Image img = new System.Windows.Controls.Image();
            img.Margin = new Thickness(6);
            img.Effect = new DropShadowEffect();
            img.Source = image;
            img.Width = 100;
            img.Height = 100;
            img.Stretch = Stretch.Uniform;
            img.MouseEnter += new System.Windows.Input.MouseEventHandler(image_MouseEnter);
            img.MouseLeave += new System.Windows.Input.MouseEventHandler(image_MouseLeave);

            StackPanel outerPanel = new StackPanel();
            outerPanel.Orientation = Orientation.Vertical;
            outerPanel.Children.Add(img);

            TextBlock textBlockTitle = new TextBlock();
            textBlockTitle.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            textBlockTitle.Text = photo.Title;
            textBlockTitle.TextTrimming = TextTrimming.CharacterEllipsis;
            textBlockTitle.MaxWidth = 100;
            outerPanel.Children.Add(textBlockTitle);

            TextBlock textBlockDimension = new TextBlock();
            textBlockDimension.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            textBlockDimension.Foreground = new SolidColorBrush(Colors.Gray);
            // Uses the sizes set on the photo by the background loop, so photo.Sizes is always
            // filled in before this runs.
            var ps = photo.Sizes.GetLargest();
            textBlockDimension.Text = String.Format("{0} x {1}", ps.Width, ps.Height);
            outerPanel.Children.Add(textBlockDimension);

            panelPhotos.Children.Add(outerPanel);
            // The Image control is the key, so the context menu handlers can find the photo from
            // the clicked element.
            imageToPhotoInfo[img] = photo;
            textBlockPicturesCount.Text = String.Format("{0} Photos", panelPhotos.Children.Count);
        }

        // helper method to check if given element is adorned with anything
        bool IsAdorned(System.Windows.UIElement element)
        {
            // check if already adorned.
            AdornerLayer layer = System.Windows.Documents.AdornerLayer.GetAdornerLayer(element);
            // No adorner layer means nothing can be adorned, so false is returned instead of
            // failing.
            if (layer == null)
                return false;
            Adorner[] adorners = layer.GetAdorners(element);
            if (adorners == null)
                return false;
            if (adorners.Length == 0)
                return false;
            return true;
        }

        // helper method to check if given element is adorned with given type
        bool IsAdorned<T>(System.Windows.UIElement element)
        {
            // check if already adorned.
            AdornerLayer layer = System.Windows.Documents.AdornerLayer.GetAdornerLayer(element);
            if (layer == null)
                return false;
            Adorner[] adorners = layer.GetAdorners(element);
            if (adorners == null)
                return false;
            foreach (Adorner a in adorners)
            {
                if (a is T)
                    return true;
            }
            return false;
        }

        // remove all adonrers of given type from the element
        void RemoveAllAdoreners<T>(System.Windows.UIElement element)
        {
            try
            {
                // check if already adorned.
                AdornerLayer layer = System.Windows.Documents.AdornerLayer.GetAdornerLayer(element);
                if (layer == null)
                    return;
                Adorner[] adorners = layer.GetAdorners(element);
                if (adorners == null)
                    return;
                foreach (Adorner a in adorners)
                {
                    if (a is T)
                    {
                        layer.Remove(a);
                    }
                }
            }
            catch
            {}
        }

        // remove all adoners from an element
        void RemoveAllAdoreners(System.Windows.UIElement element)
        {
            try
            {
                // check if already adorned.
                AdornerLayer layer = System.Windows.Documents.AdornerLayer.GetAdornerLayer(element);
                if (layer == null)
                    return;
                Adorner[] adorners = layer.GetAdorners(element);
                if (adorners == null)
                    return;
                foreach (Adorner a in adorners)
                {
                    layer.Remove(a);
                }
            }
            catch
            {}
        }

        #region highlight adorner

        /// <summary>
        /// Draws a rounded blue frame around a thumbnail while the pointer is over it.
        /// image_MouseEnter adds it and image_MouseLeave removes it.
        /// </summary>
        class ImageHighlightAdorner : Adorner
        {
            public ImageHighlightAdorner(UIElement adornedElement)
                : base(adornedElement)
            { }


            protected override void OnRender(System.Windows.Media.DrawingContext dc)
            {
                double marginx = 4;
                double marginy = 4;

                // The frame extends 4 units past each edge. For a 100 by 100 image the rectangle
                // is (-4, -4, 108, 108), drawn with a 4-unit pen and corner radius 4.
                Rect rect = new Rect(-marginx, -marginy, this.ActualWidth + marginx + marginx, this.ActualHeight + marginy + marginy);

                dc.DrawRoundedRectangle(null,
                                        new Pen(System.Windows.Media.Brushes.RoyalBlue, 4),
                                        rect,
                                        4, 4);
            }
        }
        #endregion

        // adorner to show download progress of adorned element
        public class CircularProgressAdorner : Adorner
        {
            /// <summary>
            /// The progress element is this adorner's single visual child. It is reported through
            /// VisualChildrenCount and GetVisualChild so WPF measures and renders it.
            /// </summary>
            private UIElement progressBar;

            public CircularProgressAdorner(UIElement adornedElement, UIElement progressBar)
                : base(adornedElement)
            {
                this.progressBar = progressBar;
            }

            protected override int VisualChildrenCount
            {
                get
                {
                    return 1;
                }
            }

            protected override Visual GetVisualChild(int index)
            {
                return progressBar;
            }

            /// <summary>
            /// The child is measured against the full constraint so its DesiredSize is known before
            /// ArrangeOverride places it.
            /// </summary>
            protected override Size MeasureOverride(System.Windows.Size constraint)
            {
                progressBar.Measure(constraint);
                return constraint;
            }

            protected override Size ArrangeOverride(Size finalSize)
            {
                Point point = new Point();
                FrameworkElement ui = (FrameworkElement)AdornedElement;
                point.X = 4.0;
                // Places the child in the lower-left corner, 4 units from the edges. For a
                // 100-high image and a 16-high indicator, Y is 100 - 16 - 4 = 80 and X is 4.
                point.Y = ui.ActualHeight - progressBar.DesiredSize.Height - 4.0;
                progressBar.Arrange(new Rect(point, progressBar.DesiredSize));
                return finalSize;
            }
        }

        /// <summary>
        /// Hosts one element centered horizontally near the top of the adorned element. It uses the
        /// same single-child pattern as CircularProgressAdorner.
        /// </summary>
        public class AdornerCenterUpper : Adorner
        {
            private UIElement element;

            public AdornerCenterUpper(UIElement adornedElement, UIElement element)
                : base(adornedElement)
            {
                this.element = element;
            }

            protected override int VisualChildrenCount
            {
                get
                {
                    return 1;
                }
            }

            protected override Visual GetVisualChild(int index)
            {
                return element;
            }

            protected override Size MeasureOverride(System.Windows.Size constraint)
            {
                element.Measure(constraint);
                return constraint;
            }

            protected override Size ArrangeOverride(Size finalSize)
            {
                Point point = new Point();
                FrameworkElement ui = (FrameworkElement)AdornedElement;
                // Centers the element horizontally. A 100-wide image and a 30-wide element give X
                // = 50 - 15 = 35, with Y fixed at 4.
                point.X = (ui.ActualWidth / 2.0) - (element.DesiredSize.Width / 2.0);
                point.Y = 4.0;
                element.Arrange(new Rect(point, element.DesiredSize));
                return finalSize;
            }
        }
        #endregion
        #region events

        private void image_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            System.Windows.Controls.Image image = sender as Image;
            // Checking first keeps repeated enter events from stacking several frames on one
            // image.
            if (IsAdorned<ImageHighlightAdorner>(image))
                return;
            // hide drop-shadow effect so that effect of highlight adorner is more visible
            image.Effect = null;
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(image);
            if (layer == null)
                return;
            ImageHighlightAdorner adorner = new ImageHighlightAdorner(image);
            layer.Add(adorner);
        }

        private void image_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // While the right button is held, leaving the image keeps the highlight and leaves the
            // drop shadow off.
            if (e.RightButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                return;
            }
            System.Windows.Controls.Image image = sender as Image;
            // show drop-shadow effect
            image.Effect = new DropShadowEffect();

            RemoveAllAdoreners<ImageHighlightAdorner>(image);
        }

        /// <summary>
        /// Runs on the UI thread when the background check has an installer ready. The install
        /// button launches the downloaded file and then closes this window, which runs
        /// Window_Closing.
        /// </summary>
        private void ShowUpgradeAvailable(String newVersion, String newVersionFilePath)
        {
            String msg = String.Format("New version {0} is available (you have {1}).", newVersion, Privenia.Utils.AppVer());
            this.textBlockUpgrade.Text = msg;
            this.stackPanelUpgradeAvailable.Visibility = System.Windows.Visibility.Visible;
            this.installNewVersionButton.Click += delegate {
                Privenia.Utils.SafeLaunchUrl(newVersionFilePath);
                this.Close();
            };
        }

        /// <summary>
        /// Enter in the search box starts a search the same way as the button. Marking the key
        /// handled stops further handling of that key.
        /// </summary>
        void OnTextInputKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                buttonSearch_Click(sender, null);
            }
        }

        /// <summary>
        /// Shutdown order matters. Stopping the search first makes the background loop return at
        /// its next check, child windows are closed next, and the database and log are closed last.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            UISetSearchFinished(true);
            if (this.windowDownloadedPhotos != null)
            {
                windowDownloadedPhotos.Close();
            }
            if (windowAbout != null)
            {
                windowAbout.Close();
            }
            Database.Close();
            Privenia.Log.Ll("Exiting Fotofi\n");
            Privenia.Log.CloseLogFile();
        }

        /// <summary>
        /// Renders any drawing at the given pixel size and DPI. The callback draws into a
        /// DrawingVisual, which is then rendered into a RenderTargetBitmap.
        /// </summary>
        public static BitmapSource CreateBitmap(int width, int height, double dpiX, double dpiY, Action<DrawingContext> render)
        {
            // Create and render a DrawingVisual
            var drawingVisual = new DrawingVisual();
            using (var drawingContext = drawingVisual.RenderOpen())
                render(drawingContext);
            // Create a RenderTargetBitmap to act as a Bitmap for our Visual
            var result = new RenderTargetBitmap(width, height, dpiX, dpiY, PixelFormats.Default);
            result.Render(drawingVisual);
            return result;
        }

        /// <summary>
        /// Overwrites the downloaded file in place with a watermarked copy. The original image is
        /// drawn first, then a semi-transparent white rounded box across the middle holding two
        /// lines of semi-transparent red bold text.
        /// </summary>
        private void AddWatermark(string path)
        {
            BitmapImage bmp = Privenia.Utils.SafeLoadBitmapImage(path);
            if (bmp == null)
                return;

            BitmapSource resultBmp = CreateBitmap(bmp.PixelWidth, bmp.PixelHeight, bmp.DpiX, bmp.DpiY, delegate(DrawingContext dc)
            {
                String text1 = "Downloaded with Fotofi.";
                String text2 = "Purchase Fotofi to remove this watermark.";
                double imgw = bmp.Width;
                double imgh = bmp.Height;
                Typeface tf = new Typeface("Verdana");
                var culture = System.Globalization.CultureInfo.CurrentUICulture;
                Brush brush = new SolidColorBrush(Color.FromArgb(0xC8, 0xFF, 0x00, 0x00));
                FlowDirection flowDirection = FlowDirection.LeftToRight;
                FormattedText ft1 = new FormattedText(text1, culture, flowDirection, tf, 28.0, brush);
                ft1.SetFontWeight(FontWeights.Bold);
                double frmt1w = ft1.Width;
                double frmt1h = ft1.Height;
                FormattedText ft2 = new FormattedText(text2, culture, flowDirection, tf, 28.0, brush);
                ft2.SetFontWeight(FontWeights.Bold);
                double frmt2w = ft2.Width;
                double frmt2h = ft2.Height;

                double cornerx = 10;
                double padding = 24;
                double boxheight = frmt1h + frmt2h + padding + 4; // 4 - right of the text
                // Clamped at 0 so a box taller than the image starts at the top instead of above
                // it. Text wider than the image is clamped to x 0 in the same way.
                double cornery = Math.Max(0, (imgh - boxheight) / 2);

                dc.DrawImage(bmp, new Rect(0, 0, imgw, imgh));
                SolidColorBrush box_brush = new SolidColorBrush( Color.FromArgb(0xC8, 0xFF, 0xFF, 0xFF) );
                Rect boxRect = new Rect(cornerx, cornery, imgw - 2*cornerx, boxheight);
                dc.DrawRoundedRectangle(box_brush, null, boxRect, 8, 8);                
                double x = Math.Max(0, (imgw - frmt1w) /2);
                double y = cornery + padding / 2;
                dc.DrawText(ft1, new Point(x, y));
                x = Math.Max(0, (imgw - frmt2w) / 2);
                y = y + frmt1h + 4;
                dc.DrawText(ft2, new Point(x, y));
            });
            // A .png file, in any letter case, is re-encoded as PNG. Every other extension is
            // written as JPEG at quality 100, which keeps the file name while replacing its
            // contents.
            String ext = Path.GetExtension(path);
            using (Stream stream = new FileStream(path, FileMode.Create))
            {
                BitmapEncoder encoder = null;
                if (String.Equals(ext, ".png", StringComparison.OrdinalIgnoreCase))
                    encoder = new PngBitmapEncoder();
                else
                    encoder = new JpegBitmapEncoder() { QualityLevel = 100 };
                BitmapFrame frame = BitmapFrame.Create(resultBmp);
                encoder.Frames.Add(frame);
                encoder.Save(stream);
            }
        }

        /// <summary>
        /// Always throws. The button only shows after Window_KeyDown toggles it on.
        /// </summary>
        private void buttonCrashMe_Click(object sender, RoutedEventArgs e)
        {
            throw new NotImplementedException("This is my exception, my friend");
        }

        /// <summary>
        /// Ctrl+D toggles the crash button, but only the left Ctrl key is checked.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.D && System.Windows.Input.Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                // flip visibility of 'crash me' button
                if (buttonCrashMe.Visibility == System.Windows.Visibility.Visible)
                {
                    buttonCrashMe.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    buttonCrashMe.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            UISetSearchFinished(true);
        }

        /// <summary>
        /// Continues the current search from its stored options. That is possible because Load More
        /// is visible only after a search that finished without cancelling, when currentSearchInfo
        /// is still set.
        /// </summary>
        private void buttonLoadMore_Click(object sender, RoutedEventArgs e) {
            startSearch(currentSearchInfo.SearchOptions);
        }

        // the name is derived from Id, Title and original url
        String GenPhotoFileName(PhotoInfo photo, String url)
        {
            // For example, id "123", title "Sunset", and a URL whose extension the helper gives as
            // jpg produce "123-Sunset.jpg". A blank title gives "123.jpg".
            String title = photo.Id;
            if (!String.IsNullOrWhiteSpace(photo.Title))
                title += "-" + Privenia.Utils.SanitizeForFileName(photo.Title);
            title += "." + Privenia.Utils.FileExtenstionFromUrl(url);
            return title;
        }

        /// <summary>
        /// Downloads the original size, or the largest one when there is no original, into the
        /// downloaded folder. A small spinning indicator is shown on the thumbnail meanwhile. The
        /// download runs on a BackgroundWorker, and the completion handler does the database and
        /// window updates on the UI thread.
        /// </summary>
        private void DownloadPhotoForImage(System.Windows.Controls.Image image)
        {
            if (image == null)
                return;
            // The dictionary indexer is used, so the image must have been added by ShowThumbnail.
            PhotoInfo photo = imageToPhotoInfo[image];
            if (photo == null)
            {
                return;
            }
            PhotoSize size = photo.Sizes.GetOriginalOrLargest();
            if (size == null)
            {
                return;
            }
            String dstDir = AppDataDownloadedDir();
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(image);
            if (layer == null)
                return;
            // The progress control is scaled into a 16 by 16 box and attached as an adorner.
            // RunWorkerCompleted removes it whether the download worked or not.
            Viewbox view = new Viewbox();
            view.Width = 16;
            view.Height = 16;
            view.Child = new Privenia.CircularProgressBar();
            CircularProgressAdorner progressAdorner = new CircularProgressAdorner(image, view);
            layer.Add(progressAdorner);
            
            BackgroundWorker w = new BackgroundWorker();
            string fileName = GenPhotoFileName(photo, size.Source);
            string dstPath = System.IO.Path.Combine(dstDir, fileName);
            bool imageDownloaded = false;
            w.DoWork += delegate(object sender, DoWorkEventArgs e) {
                imageDownloaded = Privenia.Utils.SafeUrlGetToFileAtomic(size.Source, dstPath);
            };

            // Runs on the UI thread, so it can touch the adorner layer, the database and the
            // downloads window. The download path is saved on the cached photo record first. Trial
            // mode then watermarks the file, and the downloads window is shown.
            w.RunWorkerCompleted += delegate(object sender, RunWorkerCompletedEventArgs e) {
                RemoveAllAdoreners<CircularProgressAdorner>(image);
                if (!imageDownloaded)
                    return;

                DbPhotoInfo dbPhotoInfo = DatabaseRoot.PhotoInfoById[photo.Id];
                dbPhotoInfo.DownloadedPath = dstPath;
                dbPhotoInfo.Modify();
                if (IsTrial())
                {
                    AddWatermark(dstPath);
                }
                WindowDownloadedPhotos windowDownloadedPhotos = ShowDownloadedPhotosWindow();
                // A new entry is inserted at the top of the open list. The history button is
                // refreshed only when RememberDownloadedPhoto reports that it added something.
                if (DatabaseRoot.RememberDownloadedPhoto(dbPhotoInfo))
                {
                    windowDownloadedPhotos.DownloadedPhotos.Insert(0, BuildPhotoInfoForList(dbPhotoInfo));
                    UpdateShowDownloadsButton();
                }
            };
            w.RunWorkerAsync();
        }

        /// <summary>
        /// Finds the thumbnail through the menu's PlacementTarget, which
        /// panelPhotos_MouseRightButtonDown sets to the clicked image.
        /// </summary>
        private void DownloadMenuItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            ContextMenu contextMenu = menuItem.Parent as ContextMenu;
            System.Windows.Controls.Image image = contextMenu.PlacementTarget as System.Windows.Controls.Image;
            DownloadPhotoForImage(image);
        }

        /// <summary>
        /// Blocked in trial mode. The page address is built from the owner and photo id, and it has
        /// no scheme prefix.
        /// </summary>
        public void OpenFlickrPageForPhoto(Privenia.PhotoInfo pi)
        {

            if (IsTrial())
            {
                MessageBox.Show("This option not available in trial version.", "Fotofi");
                return;
            }
            // there must be an easier way, but Uri.EscapeUriString() doesn't escape '@401N02'
            // and Uri.EscapeDataString() escapes '/' (which I don't want to escape)
            String url = "www.flickr.com/photos/" + Uri.EscapeUriString(pi.Owner) + "/" + Uri.EscapeUriString(pi.Id) + "/";
            Privenia.Utils.SafeLaunchUrl(url);
        }

        private void OpenFlickrPageMenuItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            ContextMenu contextMenu = menuItem.Parent as ContextMenu;
            System.Windows.Controls.Image image = contextMenu.PlacementTarget as System.Windows.Controls.Image;
            OpenFlickrPageForPhoto(imageToPhotoInfo[image]);
        }

        // present a context menu when right-clicking inside panelPhotos
        // we display a context for Image control that can surround the source of the event
        // we return if the source of the event is not Image
        private void panelPhotos_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // e.Source is the element the event came from, so clicks on a title, the size text or
            // empty panel space open no menu.
            System.Windows.Controls.Image image = e.Source as System.Windows.Controls.Image;
            if (image == null)
                return;

            // A new menu is built on each right-click, and both handlers capture the clicked image
            // directly. They do not need PlacementTarget to find it.
            ContextMenu cm = new ContextMenu();
            {
                MenuItem mi = new MenuItem() { Header = "Download" };
                mi.Click += delegate(object sender2, RoutedEventArgs e2) { DownloadPhotoForImage(image); };
                cm.Items.Add(mi);
            }
            {
                MenuItem mi = new MenuItem() { Header = "Open Flickr page" };
                mi.Click += delegate(object sender2, RoutedEventArgs e2) { OpenFlickrPageForPhoto(imageToPhotoInfo[image]); };
                cm.Items.Add(mi);
            }
            cm.PlacementTarget = image;
            cm.IsOpen = true;
        }

        /// <summary>
        /// Keeps a single registration window. A second request brings the existing one forward,
        /// and Closed clears the field so the next request builds a new one. A saved registration
        /// code is filled in when the window opens.
        /// </summary>
        WindowEnterRegistration OpenEnterRegistrationWindow()
        {
            if (windowEnterRegistration != null)
            {
                windowEnterRegistration.Activate();
                return windowEnterRegistration;
            }
            
            windowEnterRegistration = new WindowEnterRegistration();
            windowEnterRegistration.Owner = this;
            if (this.DatabaseRoot.RegCode != null)
            {
                windowEnterRegistration.textBoxRegCode.Text = this.DatabaseRoot.RegCode;
            }
            windowEnterRegistration.Closed += delegate(object sender, EventArgs e) {
                windowEnterRegistration = null;
            };
            windowEnterRegistration.Show();

            return windowEnterRegistration;
        }

        /// <summary>
        /// Follows the same single-instance pattern as the registration window, using its own
        /// field.
        /// </summary>
        WindowAbout OpenAboutWindow()
        {
            if (windowAbout != null)
            {
                windowAbout.Activate();
                return windowAbout;
            }

            windowAbout = new WindowAbout();
            windowAbout.Owner = this;
            windowAbout.Closed += delegate(object sender, EventArgs e)
                {
                    windowAbout = null;
                };
            windowAbout.Show();

            return windowAbout;
        }

        private void About_Click(object sender, RoutedEventArgs e)
        {
            OpenAboutWindow();
        }

        private void Buy_Click(object sender, RoutedEventArgs e)
        {
            Privenia.Utils.SafeLaunchUrl("http://www.vendor.example/app/fotofi/buy/");
        }

        /// <summary>
        /// Builds the downloads window from the stored history the first time it is needed and
        /// reuses it after that. Its Closed handler clears the field so it can be rebuilt.
        /// </summary>
        WindowDownloadedPhotos ShowDownloadedPhotosWindow()
        {
            if (windowDownloadedPhotos != null)
            {
                windowDownloadedPhotos.Activate();
                return windowDownloadedPhotos;
            }

            windowDownloadedPhotos = new WindowDownloadedPhotos();
            DownloadedPhotosList photosList = new DownloadedPhotosList();
            int n = DatabaseRoot.GetDownloadedCount();
            for (int i = 0; i < n; i++)
            {
                DbPhotoInfo pi = DatabaseRoot.GetDownloadedPhoto(i);
                // An entry at position i is kept only when i is its first position in
                // DownloadedPhotos. For example, a history [A, B, A] shows A and B once each,
                // because at i = 2 IndexOf(A) returns 0.
                if (i != Array.IndexOf(DatabaseRoot.DownloadedPhotos, pi))
                    continue;
                photosList.Add(BuildPhotoInfoForList(pi));
            }
            windowDownloadedPhotos.DownloadedPhotos = photosList;
            windowDownloadedPhotos.Closed += windowDownloadedPhotos_Closed;
            windowDownloadedPhotos.Show();
            return windowDownloadedPhotos;
        }

        private void buttonShowDownloads_Click(object sender, RoutedEventArgs e)
        {
            ShowDownloadedPhotosWindow();
        }

        private void windowDownloadedPhotos_Closed(object sender, EventArgs e)
        {
            windowDownloadedPhotos = null;
        }

        /// <summary>
        /// Gathers what the downloads list displays: the cached thumbnail path rebuilt from the
        /// photo's thumbnail name, the file size on disk and the original or largest size.
        /// </summary>
        PhotoInfoForList BuildPhotoInfoForList(DbPhotoInfo pi)
        {
            PhotoInfoForList photoInfoForList = new PhotoInfoForList();
            photoInfoForList.Photo = pi;
            photoInfoForList.ThumbnailPath = Path.Combine(AppDataThumbnailsDir(), pi.PhotoInfo.GetThumbnailFileName());
            FileInfo fileInfo = new FileInfo(pi.DownloadedPath);
            // A downloaded file that has since been removed shows a size of 0 and raises no error.
            photoInfoForList.FileSize = fileInfo.Exists ? fileInfo.Length : 0;
            photoInfoForList.Size = pi.PhotoInfo.Sizes.GetOriginalOrLargest();
            return photoInfoForList;
        }

        private void buttonEnterRigistration_Click(object sender, RoutedEventArgs e)
        {
            OpenEnterRegistrationWindow();
        }

        private void Feedback_Click(object sender, RoutedEventArgs e)
        {
            Utils.SafeLaunchUrl("http://www.vendor-support.example/support");
        }

#endregion
    }
}
