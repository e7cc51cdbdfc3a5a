/*
 * File system seam: write bytes or text, create a directory, or delete one, optionally
 * recursively.
 */
namespace CameraCompanion.Sites.ConfigurationSheet.Private.Pdf
{
    interface IFileFolderWrapper
    {
        void WriteAllBytes(string path, byte[] bytes);
        void WriteAllText(string path, string contents);
        void DeleteDirectory(string path, bool recursive);
        void CreateDirectory(string path);
    }
}
