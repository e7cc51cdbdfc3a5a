/*
 * Checks whether a file's SHA-256 digest matches an expected hex string, reading the file through
 * the injected file-system operations.
 */
namespace Common.FileSystem.Private
{
    using global::System;
    using global::System.IO;
    using global::System.Security.Cryptography;
    using Telvonex.Core.Contracts;

    internal class FileHashValidator : IFileHashValidator
    {
        private readonly IFileSystemOperations fileSystemOperations;

        public FileHashValidator(IFileSystemOperations fileSystemOperations)
        {
            this.fileSystemOperations = fileSystemOperations;
        }

        public bool ValidateHash(string filePath, string expectedHash)
        {
            Parameter.RequiresNotNullOrWhiteSpace(filePath);
            Parameter.RequiresNotNullOrWhiteSpace(expectedHash);

            // The file is opened read-only and shared for reading, so other readers may keep it
            // open while it is hashed; the stream and the hasher are both disposed on exit.
            using (var stream = this.fileSystemOperations.OpenFile(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var sha256 = new SHA256Managed())
            {
                var hashBytes = sha256.ComputeHash(stream);
                // BitConverter yields pairs like "AB-01-FF"; dropping the dashes gives a
                // 64-character uppercase hex string, and the ignore-case compare below also
                // accepts lowercase input.
                var hash = BitConverter.ToString(hashBytes).Replace("-", string.Empty);

                return hash.Equals(expectedHash, StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
