/*
 * Holds a snapshot of group information objects and looks them up by their runtime type.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Common.Extensions;

namespace CameraCompanion.Cameras.ImageSettings.Private.GroupInfo.Private
{
    internal class GroupInfoCache : IGroupInfoCache
    {
        private readonly IEnumerable<IGroupInfo> groupInfoList;
        
        public GroupInfoCache(IEnumerable<IGroupInfo> groupInfoList)
        {
            this.groupInfoList = groupInfoList.ToList();
        }

        /// <summary>
        /// Returns null when no entry is a T, and SingleOrDefault throws when more than one entry
        /// is, subtypes included.
        /// </summary>
        public T GetInfo<T>() where T : class, IGroupInfo => 
            groupInfoList.SingleOrDefault(g => g is T) as T;
    }
}
