/*
 * Maps a folder DTO to a Folder with its id, name and organization id, which is null when the DTO
 * has no organization.
 */
namespace CameraCompanion.Wrappers.Connect.Folders.Private
{
    using global::NorraRia.Folders;

    using CameraCompanion.NorraRia.Folders;

    internal static class FolderDtoConverter
    {
        public static Folder ConvertFolder(FolderDto folderDto) =>
            new(
                folderDto.Id,
                folderDto.Name,
                folderDto.Organization?.Id);
    }
}
