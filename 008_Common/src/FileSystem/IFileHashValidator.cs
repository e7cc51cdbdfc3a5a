/*
 * Checks whether the file at a path matches an expected hash string, returning a bool.
 */
using System.Diagnostics.CodeAnalysis;

namespace Common.FileSystem
{
    public interface IFileHashValidator
    {
        bool ValidateHash(string filePath, string expectedHash);
    }
}
