/*
 * Builds Request objects for the user service, which is named through ConnectService.User in the
 * base constructor. Each method fills a path template with its ids through BuildEncodedUri and
 * picks the verb. Only the invite carries a JSON body, so the injected serializer is used there
 * alone.
 */
using NorraRia.Common;
using NorraRia.Internal;
using System;
using System.Collections.Specialized;
using System.Net.Http;

namespace NorraRia.Users.Private
{
    internal sealed class UsersRequestBuilder : ConnectRequestBuilderBase, IUsersRequestBuilder
    {
        private readonly IJsonSerializer jsonSerializer;

        public UsersRequestBuilder(IUriHelper uriHelper, IJsonSerializer jsonSerializer) 
            : base (uriHelper, ConnectService.User)
        {
            this.jsonSerializer = jsonSerializer;
        }

        public Request UsersWithAccessToFolderRequest(string folderId)
        {
            Uri uri = BuildEncodedUri("/folders/{0}/collaborators", folderId);
            Request request = new Request(uri, HttpMethod.Get, string.Empty, null);

            return request;
        }

        public Request InviteUserRequest(string folderId, EmailToInviteDto inviteDto)
        {
            // The invite URI also carries the query pair useCurity=true, passed through the
            // BuildEncodedUri overload that takes a NameValueCollection before the path arguments.
            NameValueCollection nameValueCollection = new NameValueCollection
            {
                {"useCurity", "true" }
            };
            Uri uri = BuildEncodedUri("/folders/{0}/invites", nameValueCollection, folderId);
            var json = jsonSerializer.SerializeObject(inviteDto);
            Request request = new Request(uri, HttpMethod.Post, json, null);

            return request;
        }

        public Request CurrentUsersRequest()
        {
            // Paths under /users/self take no arguments, so no ids are formatted in.
            Uri uri = BuildEncodedUri("/users/self");
            Request request = new Request(uri, HttpMethod.Get, string.Empty, null);

            return request;
        }
        
        public Request ContactsRequest()
        {
            Uri uri = BuildEncodedUri("/users/self/contacts");
            Request request = new Request(uri, HttpMethod.Get, string.Empty, null);

            return request;
        }

        public Request RemoveUserFromOrganizationRequest(string organizationId, string userId)
        {
            // organizationId fills {0} and userId fills {1}; swapping the two arguments would
            // target a different path.
            Uri uri = BuildEncodedUri("/organizations/{0}/users/{1}", organizationId, userId);
            Request request = new Request(uri, HttpMethod.Delete, string.Empty, null);

            return request;
        }
    }
}
