using System;
using System.IO;
using System.Windows;
using System.Windows.Documents;
using Telvonex.Core.Logging;
using CameraCompanion.ApplicationStartup.InitialSetupWizard.Private;
using CameraCompanion.ApplicationStartup.InitialSetupWizard.Private.ViewModels;

namespace CameraCompanion.ApplicationStartup.InitialSetupWizard
{
    /// <summary>
    /// Interaction logic for LicenseAgreementWizardPage.xaml
    /// </summary>
    internal partial class LicenseAgreementWizardPage
    {
        public LicenseAgreementWizardPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loads LicenseAgreement.rtf (beside the program, the file the page's hash is taken of) into
        /// the text box, and tells the page that the text is loaded so that the agreement can be
        /// accepted. A file that cannot be read leaves the page unloaded and shows why.
        /// </summary>
        private void LicenseAgreementTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            var loaded = false;
            try
            {
                if (LicenseAgreementHelper.TryGetPath(out var filePath))
                {
                    var document = LicenseAgreementTextBox.Document;
                    using (var stream = File.OpenRead(filePath))
                    {
                        new TextRange(document.ContentStart, document.ContentEnd).Load(stream, DataFormats.Rtf);
                    }

                    loaded = true;
                }
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                Log.Warn($"Could not load the license agreement. {exception}");
            }

            CannotReadTextBlock.Visibility = loaded ? Visibility.Collapsed : Visibility.Visible;
            if (DataContext is LicenseAgreementWizardPageViewModel viewModel)
            {
                viewModel.IsLicenseAgreementLoaded = loaded;
            }
        }
    }
}
