/*
 * File-system operations behind an interface, so callers can substitute them. The create, delete,
 * copy and rename operations, plus DirectoryExists, report their outcome as a bool. Reading,
 * listing and opening return the text, names or Stream directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Common.FileSystem
{
    public interface IFileSystemOperations
    {
        /// <summary>
        /// timestampFormat and includeMilliseconds are optional; passing null for the format leaves
        /// the format choice to the implementation.
        /// </summary>
        string GetTimestampedFileName(string prefix, DateTime timestamp, string extension, string timestampFormat = null, bool includeMilliseconds = false);

        bool CreateDirectoryIfMissing(string directoryPath);

        bool CreateTextFile(string filePath, string fileContent);

        bool DirectoryExists(string directoryPath);

        IEnumerable<string> EnumerateFiles(string directoryPath, string searchPattern = null);
        
        Stream OpenFile(string fileName, FileMode mode);

        /// <summary>
        /// This overload adds explicit access and sharing modes to the plain FileMode one.
        /// </summary>
        Stream OpenFile(string fileName, FileMode mode, FileAccess access, FileShare share);
        
        bool DeleteFile(string fileName);

        bool DeleteDirectory(string directoryPath);

        string ReadAllText(string filePath);

        Task<bool> RenameFileAsync(string filePath, string newFileName);

        /// <summary>
        /// overwrite decides whether an existing file at the destination may be replaced.
        /// </summary>
        bool CopyFile(string filePath, string newFilePath, bool overwrite);

        string RemoveInvalidCharacters(string fileName);

    }
}
