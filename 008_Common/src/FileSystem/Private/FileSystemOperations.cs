/*
 * Wraps common file and folder calls. Methods returning bool run their operation through Try,
 * which logs the listed exception types and turns them into false. The other methods (exists
 * checks, enumeration, open, read) call System.IO directly and throw. Timestamped names use the
 * invariant culture, and renaming runs on the thread pool.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using Telvonex.Core.Logging;

namespace Common.FileSystem.Private
{
    /// <summary>
    /// File and folder operations on the local file system. The bool results report failures
    /// (IO, access or security errors) as false, logged, instead of throwing.
    /// </summary>
    internal class FileSystemOperations : IFileSystemOperations
    {
        private const string DefaultTimestampFormat = "yyyy-MM-dd_HH-mm-ss";
        private const string MillisecondsFormat = "-fff";

        public string GetTimestampedFileName(string prefix, DateTime timestamp, string extension, string timestampFormat = null, bool includeMilliseconds = false)
        {
            // Milliseconds are appended to any format, e.g. prefix "snap_", the default format,
            // milliseconds and ".jpg" give "snap_" + yyyy-MM-dd_HH-mm-ss-fff + ".jpg". The
            // invariant culture keeps the text independent of the current culture.
            var format = (timestampFormat ?? DefaultTimestampFormat) + (includeMilliseconds ? MillisecondsFormat : string.Empty);
            return prefix + timestamp.ToString(format, CultureInfo.InvariantCulture) + extension;
        }

        public bool CreateDirectoryIfMissing(string directoryPath)
        {
            // Also succeeds when the folder already exists.
            return Try(() => Directory.CreateDirectory(directoryPath), directoryPath);
        }

        public bool CreateTextFile(string filePath, string fileContent)
        {
            return Try(() => File.WriteAllText(filePath, fileContent), filePath);
        }

        public bool DirectoryExists(string directoryPath)
        {
            return Directory.Exists(directoryPath);
        }

        public IEnumerable<string> EnumerateFiles(string directoryPath, string searchPattern = null)
        {
            return Directory.EnumerateFiles(directoryPath, searchPattern ?? "*");
        }

        public Stream OpenFile(string fileName, FileMode mode)
        {
            return File.Open(fileName, mode);
        }

        public Stream OpenFile(string fileName, FileMode mode, FileAccess access, FileShare share)
        {
            return File.Open(fileName, mode, access, share);
        }

        public bool DeleteFile(string fileName)
        {
            return Try(() => File.Delete(fileName), fileName);
        }

        public bool DeleteDirectory(string directoryPath)
        {
            // Deletes recursively, contents included.
            return Try(() => Directory.Delete(directoryPath, true), directoryPath);
        }

        public string ReadAllText(string filePath)
        {
            return File.ReadAllText(filePath);
        }

        /// <summary>
        /// The new name is a file name only; the file stays in its folder.
        /// </summary>
        public Task<bool> RenameFileAsync(string filePath, string newFileName)
        {
            // GetDirectoryName gives null for a root path. The empty fallback then leaves only the
            // new name, which is relative to the current directory.
            var newFilePath = Path.Combine(Path.GetDirectoryName(filePath) ?? string.Empty, newFileName);
            // File.Move runs on the thread pool, and failures such as an existing target resolve
            // to false.
            return Task.Run(() => Try(() => File.Move(filePath, newFilePath), filePath));
        }

        public bool CopyFile(string filePath, string newFilePath, bool overwrite)
        {
            return Try(() => File.Copy(filePath, newFilePath, overwrite), filePath);
        }

        public string RemoveInvalidCharacters(string fileName)
        {
            var invalidChars = Path.GetInvalidFileNameChars();
            // Invalid characters are dropped, not replaced, e.g. "a:b?.txt" becomes "ab.txt".
            return new string(fileName.Where(c => !invalidChars.Contains(c)).ToArray());
        }

        /// <summary>
        /// Only IO, access, security, not-supported and argument exceptions become false; argument
        /// exceptions include an empty or malformed path, and any other exception propagates. For
        /// copy and rename, the logged path is the source path.
        /// </summary>
        private static bool Try(Action operation, string path)
        {
            try
            {
                operation();
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is SecurityException || e is NotSupportedException || e is ArgumentException)
            {
                Log.Warn("File system operation on {0} failed. Exception {1}.", path, e);
                return false;
            }
        }
    }
}
