/*
 * Builds a group information cache for a camera by asking every registered retriever for its
 * information concurrently, then handing all the results to the injected cache factory. The whole
 * retrieval is wrapped in Log.Context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace CameraCompanion.Cameras.ImageSettings.Private.GroupInfo.Private
{
    internal class GroupInfoService : IGroupInfoService
    {
        private readonly IEnumerable<IGroupInfoRetriever> groupInfoPlugins;
        private readonly Func<IEnumerable<IGroupInfo>, IGroupInfoCache> groupInfoCacheProvider;

        public GroupInfoService(
            IEnumerable<IGroupInfoRetriever> groupInfoPlugins,
            Func<IEnumerable<IGroupInfo>, IGroupInfoCache> groupInfoCacheProvider)
        {
            this.groupInfoPlugins = groupInfoPlugins;
            this.groupInfoCacheProvider = groupInfoCacheProvider;
        }

        public Task<IGroupInfoCache> GetGroupInfoCacheAsync(Camera camera)
        {
            return Log.Context(async () =>
            {
                Log.Info($"Retrieving group information for {camera.Device}.");
                // Select starts every retrieval before WhenAll awaits them together; one failing
                // retriever fails the whole call, and results keep the retrievers' order.
                var groupInfoList = await Task.WhenAll(groupInfoPlugins.Select(g => g.RetrieveInfoAsync(camera)));
                return groupInfoCacheProvider(groupInfoList);
            });
        }
    }
}
