/*
 * Collects directory paths to archive, then writes them into one UTF-8 zip file on Save using the
 * DotNetZip ZipFile type. Nothing touches the disk until Save, and the recorded lists are never
 * cleared, so saving twice writes the same entries again.
 */
using System.Collections.Generic;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using System.Text;
using System.Threading.Tasks;
using Ionic.Zip;

namespace CameraCompanion.ApplicationWindow.SystemReport.Private.ZipArchive
{
	internal class ZipArchiveWriter : IZipArchiveWriter
	{
		readonly List<KeyValuePair<string, string>> archiveFiles = new List<KeyValuePair<string, string>>();
		readonly List<KeyValuePair<string, string>> archiveDirectories = new List<KeyValuePair<string, string>>();

		/// <summary>
		/// Only records the pair. A null or empty archive path places the directory's contents at
		/// the archive root.
		/// </summary>
		public void AddFilesFromDirectory(string directoryPath, string archiveDirectoryPath = null)
		{
			directoryPath.RequiresNotNullOrWhiteSpace();
			archiveDirectories.Add(new KeyValuePair<string, string>(directoryPath, archiveDirectoryPath));
		}

		/// <summary>
		/// Adds loose files, then directories, to a new archive. Entry names are UTF-8 encoded, and
		/// ZipFile is disposed even when saving throws.
		/// </summary>
		public void Save(string outputFilePath)
		{
			Log.Info("Saving zip file: {0}", outputFilePath);

			outputFilePath.RequiresNotNullOrWhiteSpace();

			using (var zipFile = new ZipFile(Encoding.UTF8))
			{
				AddFiles(zipFile);
				AddFilesFromDirectories(zipFile);
				zipFile.Save(outputFilePath);

				Log.Info("Saving zip file done: {0}", outputFilePath);
			}
		}

		/// <summary>
		/// Runs the synchronous Save through LongRunningTask.Run and returns that task.
		/// </summary>
		public Task SaveAsync(string outputFilePath)
		{
			return LongRunningTask.Run(() =>
			{
				Save(outputFilePath);
			});
		}

		private void AddFiles(ZipFile zipFile)
		{
			foreach (var file in archiveFiles)
			{
				// An empty path in the archive means the entry goes into the archive root.
				zipFile.AddFile(file.Key, string.IsNullOrEmpty(file.Value) ? string.Empty : file.Value);
			}
		}

		private void AddFilesFromDirectories(ZipFile zipFile)
		{
			foreach (var directory in archiveDirectories)
			{
				zipFile.AddDirectory(directory.Key, string.IsNullOrEmpty(directory.Value) ? string.Empty : directory.Value);
			}
		}
	}
}
