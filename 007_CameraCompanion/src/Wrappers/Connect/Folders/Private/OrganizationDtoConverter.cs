/*
 * Maps an organization DTO to an Organization, passing the name first and the organization id
 * second as the constructor's two arguments.
 */
namespace CameraCompanion.Wrappers.Connect.Folders.Private
{
    using global::NorraRia.Folders;

    using CameraCompanion.NorraRia.Folders;

    internal static class OrganizationDtoConverter
    {
        public static Organization ConvertOrganization(OrganizationDto organizationDto) =>
            new Organization(
                organizationDto.Name,
                organizationDto.OrganizationId);
    }
}
