/*
 * Turns folder, role and organization calls into Request objects for the folder service. Each
 * method fills a path template with the given ids through the base class's BuildEncodedUri and
 * picks the HTTP method. For creates, updates and role adds it also serializes the body object
 * with the injected serializer. Only folder creation logs its payload.
 */
using System.Net.Http;

using NorraRia.Common;
using NorraRia.Internal;
using Telvonex.Core.Logging;

using static Telvonex.Core.Contracts.Parameter;

namespace NorraRia.Folders.Private
{
    internal sealed class FoldersRequestBuilder : ConnectRequestBuilderBase, IFoldersRequestBuilder
    {
        private readonly IJsonSerializer jsonSerializer;

        /// <summary>
        /// Passes the URI helper and ConnectService.Folder to the base class and keeps the
        /// serializer for request bodies.
        /// </summary>
        public FoldersRequestBuilder(
            IUriHelper uriHelper,
            IJsonSerializer jsonSerializer)
            : base(
            uriHelper,
            ConnectService.Folder)
        {
            this.jsonSerializer = jsonSerializer;
        }

        public Request BuildGetFolderRequest(string id)
        {
            // Only this method checks its id; the others pass ids into the path as given.
            RequiresNotNullOrWhiteSpace(id);
            return new Request(BuildEncodedUri("/folders/{0}", id), HttpMethod.Get);
        }

        public Request BuildGetFoldersRequest()
        {
            return new Request(BuildEncodedUri("/folders"), HttpMethod.Get);
        }

        public Request BuildCreateFolderRequest(FolderToCreateDto folderDto)
        {
            var uri = BuildEncodedUri("/folders");
            var payload = jsonSerializer.SerializeObject(folderDto);

            // The full serialized body is written to the debug log, including every folder
            // attribute.
            Log.Debug($"Payload of POST/folders: {payload}");

            return new Request(uri, HttpMethod.Post, payload);
        }

        public Request BuildUpdateFolderRequest(string id, FolderToUpdateDto folderDto)
        {
            var uri = BuildEncodedUri("/folders/{0}", id);
            var payload = jsonSerializer.SerializeObject(folderDto);
            // Updates are sent with POST to the folder's own path, not with PUT.
            return new Request(uri, HttpMethod.Post, payload);
        }

        public Request BuildDeleteFolderRequest(string folderId)
            => new Request(BuildEncodedUri("/folders/{0}", folderId), HttpMethod.Delete);

        public Request BuildGetRolesRequest(string folderId)
            => new Request(BuildEncodedUri("/folders/{0}/roles", folderId), HttpMethod.Get);

        public Request BuildGetPredefinedRolesRequest()
            => new Request(BuildEncodedUri("/roles"), HttpMethod.Get);

        public Request BuildAddRoleRequest(string folderId, string userId, RoleToAddDto roleToAdd)
        {
            // The two ids fill the placeholders in order: folder first, then user.
            var uri = BuildEncodedUri("/folders/{0}/users/{1}/roles", folderId, userId);
            var payload = jsonSerializer.SerializeObject(roleToAdd);
            return new Request(uri, HttpMethod.Post, payload);
        }

        public Request BuildDeleteRoleRequest(string folderId, string userId, string roleId)
            => new Request(
                BuildEncodedUri("/folders/{0}/users/{1}/roles/{2}", folderId, userId, roleId), HttpMethod.Delete);

        public Request BuildGetFoldersInOrganizationRequest(string organizationId)
            => new Request(BuildEncodedUri("/organizations/{0}/folders", organizationId), HttpMethod.Get);

        public Request BuildCreateOrganizationRequest(OrganizationToCreateDto organizationDto)
        {
            var uri = BuildEncodedUri("/organizations");
            var payload = jsonSerializer.SerializeObject(organizationDto);
            return new Request(uri, HttpMethod.Post, payload);
        }

        public Request BuildDeleteOrganizationRequest(string organizationId)
            => new Request(BuildEncodedUri("/organizations/{0}", organizationId), HttpMethod.Delete);
    }
}
