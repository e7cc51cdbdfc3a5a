// Stand-in for the maker's Vapix API (Telvonex.Vapix.ActionRules.Actions): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.ActionRules.Actions
{
    public class Action
    {
        public Action(string name, string templateType, IDictionary<string, string> parameters = null)
        {
            this.Name = name;
            this.TemplateType = templateType;
            this.Parameters = new Dictionary<string, string>(parameters ?? new Dictionary<string, string>());
        }

        public string Name { get; }

        public string TemplateType { get; }

        public IDictionary<string, string> Parameters { get; }
    }
}
