/*
 * Resolves one settings file path from a directory setting and a file name setting, and hands out
 * UTF-8 readers and writers on that file for the repository. It also checks whether the file and
 * its directory exist. The repository calls CreateSettingsPathIfNotExists before each save and
 * only opens a writer when it returns true.
 */
namespace Common.Settings.Private
{
    using global::System;
    using global::System.IO;
    using global::System.Security;
    using global::System.Text;

    using Telvonex.Core.Logging;

    internal class SettingsFileHandler : ISettingsFileHandler
    {
        public SettingsFileHandler(IProductSetting<string> directoryPath, IProductSetting<string> fileName)
        {
            // The path is built once here, at construction.
            FilePath = Path.Combine(directoryPath.Value, fileName.Value);
        }

        public string FilePath { get; protected set; }

        public TextWriter CreateTextWriter()
        {
            // Append is false, so each save overwrites the whole file.
            return new StreamWriter(FilePath, false, Encoding.UTF8);
        }

        public TextReader CreateTextReader()
        {
            return new StreamReader(FilePath, Encoding.UTF8);
        }

        public bool SettingsFileExists()
        {
            return File.Exists(FilePath);
        }

        /// <summary>
        /// Returns true when the directory already exists or was just created. Returns false when
        /// creation failed with an IO or access error, which the repository treats as a reason not
        /// to save.
        /// </summary>
        public bool CreateSettingsPathIfNotExists()
        {
            string filePath = Path.GetDirectoryName(FilePath);
            if (!Directory.Exists(filePath))
            {
                try
                {
                    Log.Info("Creating path: {0}", filePath);
                    Directory.CreateDirectory(filePath);                    
                    return true;
                }
                catch (IOException e)
                {
                    Log.Warn("Unable to create path {0}. Exception {1}.", filePath, e);
                }
                catch (UnauthorizedAccessException e)
                {
                    Log.Warn("No authority to create path {0}. Exception {1}.", filePath, e);
                }

                return false;
            }

            return true;
        }
    }
}
