using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Common.OS;
using Common.Settings;
using Common.Telemetry;
using CameraCompanion.Properties;

namespace CameraCompanion.ApplicationWindow.About.Private
{
	internal class AboutDialogViewModel : DialogViewModelBase, IAboutDialogViewModel
	{
		private const string TelvonexUrl = "www.vendor.example";
		private const string ProductUrl = "https://www.vendor.example/r/?keyword=productpage";
		private const string LicensePath = "LicenseAgreement.rtf";

		private readonly IEntryAssemblyPath entryAssemblyPath;
		private readonly IVersionInfo versionInfo;
		private readonly IShell shell;
		private readonly IProductVersionProvider productVersionProvider;

		public AboutDialogViewModel(IEntryAssemblyPath entryAssemblyPath, IVersionInfo versionInfo, IShell shell, IProductVersionProvider productVersionProvider)
		{
			Parameter.RequiresNotNull(entryAssemblyPath);
			Parameter.RequiresNotNull(versionInfo);
			Parameter.RequiresNotNull(shell);

			this.entryAssemblyPath = entryAssemblyPath;
			this.versionInfo = versionInfo;
			this.shell = shell;
			this.productVersionProvider = productVersionProvider;

			this.OpenProductPageCommand = new RelayCommandAsync(this.OpenProductPageAsync);
			this.OpenTelvonexPageCommand = new RelayCommandAsync(this.OpenTelvonexPageAsync);
			this.OpenLicenseAgreementCommand = new RelayCommandAsync(this.OpenLicenseAgreementAsync);
		}

		public RelayCommandAsync OpenProductPageCommand { get; private set; }

		public RelayCommandAsync OpenTelvonexPageCommand { get; private set; }

		public RelayCommandAsync OpenLicenseAgreementCommand { get; private set; }

		public string VersionNumber
		{
			get
			{
				var versionNumber = this.productVersionProvider.GetProductVersion();

				// The match keeps the leading run of digits and dots plus an optional plus sign
				// followed by digits, and drops the rest: "2.4.1+17.abc" becomes "2.4.1+17", and
				// "2.4.1-local" becomes "2.4.1". A version that starts with any other character
				// gives an empty match, so the formatted text then holds an empty number.
				if (this.productVersionProvider.IsReleaseCandidate)
				{
					// Strip away any possible local build information
					versionNumber = Regex.Match(versionNumber, @"(^[0-9.]*)(\+[0-9]*)?").Value;
				}

				return Resources.About_ProductVersionNumber.FormatUI(versionNumber);
			}
		}

		public string CopyrightText => this.versionInfo.Value.LegalCopyright;

		private async Task OpenLicenseAgreementAsync()
		{
			// The license file is looked up in the folder given by the entry assembly path, joined
			// with LicenseAgreement.rtf.
			var licensePath = Path.Combine(this.entryAssemblyPath.Value, LicensePath);
			await this.OpenAsync(licensePath);
		}

		private async Task OpenTelvonexPageAsync()
		{
			await this.OpenAsync(TelvonexUrl);
		}

		private async Task OpenProductPageAsync()
		{
			await this.OpenAsync(ProductUrl);
		}

		private Task OpenAsync(string path)
		{
			return this.shell.StartAsync(path, "", ProcessWindowStyle.Normal);
		}
	}
}
