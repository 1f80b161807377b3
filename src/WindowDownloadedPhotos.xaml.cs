using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace Fotofi
{
    /// <summary>
    /// Interaction logic for WindowDownloadedPhotos.xaml
    /// </summary>
    public partial class WindowDownloadedPhotos : Window
    {
        public WindowDownloadedPhotos()
        {
            InitializeComponent();
        }

        // the list shown; a photo inserted into it shows at once
        public DownloadedPhotosList DownloadedPhotos
        {
            get { return (DownloadedPhotosList)listBoxPhotos.ItemsSource; }
            set { listBoxPhotos.ItemsSource = value; }
        }
    }

    public class DownloadedPhotosList : ObservableCollection<PhotoInfoForList>
    {
    }

    // a row of the downloaded photos list
    public class PhotoInfoForList
    {
        public DbPhotoInfo Photo { get; set; }
        public String ThumbnailPath { get; set; }
        public long FileSize { get; set; }
        public Privenia.PhotoSize Size { get; set; }
    }
}
