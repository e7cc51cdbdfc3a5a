/*
 * Window shown for camera configuration errors, plus its view model, which only passes a fixed
 * help id and the help service to its help-enabled base.
 */
using System.Windows;
using CameraCompanion.Properties;
using Common;
using Common.Help;

namespace CameraCompanion.Configuration.Private.Cameras.Private
{
    internal partial class ConfigurationErrorDialog : Window
    {
        public ConfigurationErrorDialog()
        {
            InitializeComponent();
        }
    }

    internal class ConfigurationErrorDialogViewModel : HelpEnabledDialogViewModelBase, IConfigurationErrorDialogViewModel
    {
        public ConfigurationErrorDialogViewModel(IHelpService helpService)
            : base(HelpId.ImiPlusStreamingModes, helpService)
        {
        }
    }
}
