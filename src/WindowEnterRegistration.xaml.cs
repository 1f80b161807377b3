/*
 * Takes a registration code from the text box, stores it in the database root and asks the
 * registration server for a license, which the main window writes before it refreshes the trial
 * status. The window closes only when all of that succeeds.
 */
using System;
using System.Windows;

namespace Fotofi
{
    /// <summary>
    /// Interaction logic for WindowEnterRegistration.xaml
    /// </summary>
    public partial class WindowEnterRegistration : Window
    {
        public WindowEnterRegistration()
        {
            InitializeComponent();
        }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            String regCode = textBoxRegCode.Text.Trim();
            if (String.IsNullOrEmpty(regCode))
            {
                MessageBox.Show("Please enter the registration code.", "Fotofi");
                return;
            }
            // The owner must be the MainWindow; the code is committed before the server is asked,
            // so it stays stored even when verification fails.
            MainWindow mainWindow = (MainWindow)Owner;
            mainWindow.DatabaseRoot.RegCode = regCode;
            mainWindow.DatabaseRoot.Modify();
            mainWindow.Database.Commit();

            // the registration server answers a valid code with the license
            String url = "http://www.vendor.example/app/fotofi/register/?code=" + Uri.EscapeDataString(regCode);
            var response = Privenia.Utils.SafeUrlGet(url);
            if (response.Item2 == null || String.IsNullOrWhiteSpace(response.Item1) || !MainWindow.SafeWriteLicense(response.Item1))
            {
                MessageBox.Show("The registration code could not be verified.", "Fotofi");
                return;
            }
            mainWindow.UpdateTrialStatus();
            Close();
        }
    }
}
