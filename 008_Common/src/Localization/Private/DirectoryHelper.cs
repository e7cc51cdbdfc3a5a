/*
 * Returns the bare names of a folder's immediate subdirectories, such as "de" rather than a full
 * path, as a read-only list.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Common.Localization.Private
{
  /// <inheritdoc />
  internal class DirectoryHelper : IDirectoryHelper
  {
    /// <inheritdoc />
    public IReadOnlyList<string> EnumerateDirectories(string path)
    {
      return Directory.EnumerateDirectories(path).Select(Path.GetFileName).ToList().AsReadOnly();
    }
  }
}
