/*
 * Internal abstraction that lists the subdirectories of a path as a read-only list.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Common.Localization.Private
{
    internal interface IDirectoryHelper
    {
        IReadOnlyList<string> EnumerateDirectories(string path);
    }
}
