// Stand-in for the maker's Vapix API (Telvonex.Vapix.ActionRules.Events): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.ActionRules.Events
{
    public class Topic
    {
        public Topic(string name, Namespace @namespace, IEnumerable<Topic> subtopics = null)
        {
            this.Name = name;
            this.Namespace = @namespace;
            this.Subtopics = (subtopics ?? Enumerable.Empty<Topic>()).ToList();
        }

        public string Name { get; }

        public Namespace Namespace { get; }

        public IReadOnlyList<Topic> Subtopics { get; }
    }

    public enum Namespace
    {
        Tns1,
        Device
    }
}
