/*
 * Shows the program's version, read from the assembly by Utils.AppVer, in the window's text block.
 */
using System;
using System.Windows;

namespace Fotofi
{
    /// <summary>
    /// Interaction logic for WindowAbout.xaml
    /// </summary>
    public partial class WindowAbout : Window
    {
        public WindowAbout()
        {
            InitializeComponent();
            textBlockVersion.Text = String.Format("Version {0}", Privenia.Utils.AppVer());
        }
    }
}
