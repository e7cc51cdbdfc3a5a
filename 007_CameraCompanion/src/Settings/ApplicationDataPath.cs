/*
 * Supplies the per-user local application data folder joined with company name and product name
 * subfolders, as a product setting.
 */
using System;
using System.IO;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class ApplicationDataPath : ProductSetting<string>, IApplicationDataPath
    {
        public ApplicationDataPath(CompanyName companyName, ProductName productName)
            : base(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), companyName.Value, productName.Value))
        {
        }
    }
}
