/*
 * Typed role event. Besides the eleven shared fields passed to EventDto, it takes a site id and a
 * list of permission users. Its Data wraps RoleDataDto directly in EventData, with no root object
 * in between.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

namespace NorraRia.Event.Role
{
    public sealed class RoleEventDto : EventDto
    {
        public RoleEventDto(
            string action,
            string eventType,
            DateTime timestamp,
            string version,
            EventAdditionalDto additional,
            string correlationId,
            string organizationId,
            DateTime receivedTimestamp,
            string resourceType,
            string sourceEventId,
            string userHid,
            string siteId,
            IEnumerable<string> permissionUsers,
            EventData<RoleDataDto> data)
            : base(
                  action,
                  eventType,
                  timestamp,
                  version,
                  additional,
                  correlationId,
                  organizationId,
                  receivedTimestamp,
                  resourceType,
                  sourceEventId,
                  userHid)
        {
            SiteId = siteId;
            PermissionUsers = permissionUsers;
            Data = data;
        }

        /// <summary>
        /// SiteId, PermissionUsers and Data are all Required.Always. A role event missing any of
        /// them, or sending one as null, fails to deserialize, but an empty user list is accepted.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string SiteId { get; }

        [JsonProperty(Required = Required.Always)]
        public IEnumerable<string> PermissionUsers { get; }

        [JsonProperty(Required = Required.Always)]
        public EventData<RoleDataDto> Data { get; }
    }
}
