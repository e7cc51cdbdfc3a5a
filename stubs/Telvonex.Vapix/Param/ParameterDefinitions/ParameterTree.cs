// Stand-in for the maker's Vapix parameter definitions: a device's parameters as a typed tree (param.cgi listdefinitions).
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Telvonex.Vapix.Param.ParameterDefinitions.Path;

namespace Telvonex.Vapix.Param.ParameterDefinitions
{
    public class ParameterTree
    {
        public Node RootNode { get; } = new Node("root");

        /// <summary>The parameters at or under a path; every parameter when no path is given.</summary>
        public IEnumerable<Parameter> Parameters(string path = null)
        {
            if (path == null)
            {
                return this.RootNode.AllParameters();
            }

            var full = ParameterPath.Full(path);
            return this.RootNode.AllParameters().Where(p => string.Equals(p.FullName, full, StringComparison.OrdinalIgnoreCase) ||
                p.FullName.StartsWith(full + ".", StringComparison.OrdinalIgnoreCase));
        }

        internal void Add(Parameter parameter)
        {
            var parts = parameter.FullName.Split('.');
            var node = this.RootNode;
            for (var i = 0; i < parts.Length - 1; i++)
            {
                var child = node.Children.FirstOrDefault(c => c.Name == parts[i]);
                if (child == null)
                {
                    child = new Node(parts[i]);
                    node.Children.Add(child);
                }

                node = child;
            }

            node.Parameters.Add(parameter);
        }
    }

    public class Node
    {
        public Node(string name)
        {
            this.Name = name;
        }

        public string Name { get; }

        public IList<Node> Children { get; } = new List<Node>();

        public IList<Parameter> Parameters { get; } = new List<Parameter>();

        internal IEnumerable<Parameter> AllParameters()
        {
            return this.Parameters.Concat(this.Children.SelectMany(c => c.AllParameters()));
        }
    }

    public abstract class Parameter
    {
        protected Parameter(string fullName)
        {
            this.FullName = fullName;
        }

        public string FullName { get; }

        public string Name => this.FullName.Substring(this.FullName.LastIndexOf('.') + 1);

        /// <summary>The same definition holding another value, as the device reports it now.</summary>
        internal abstract Parameter WithValue(string value);

        /// <summary>The plainest definition a stored value allows: yes/no is a bool, a number an integer, else a string.</summary>
        internal static Parameter FromValue(string fullName, string value)
        {
            if (value == "yes" || value == "no")
            {
                return new BoolParameter(fullName, value == "yes", "yes", "no");
            }

            if (int.TryParse(value, out var number))
            {
                return new IntegerParameter(fullName, number, null, null);
            }

            return new StringParameter(fullName, value);
        }
    }

    public class StringParameter : Parameter
    {
        public StringParameter(string fullName, string value)
            : base(fullName)
        {
            this.Value = value;
        }

        public string Value { get; }

        internal override Parameter WithValue(string value)
        {
            return new StringParameter(this.FullName, value);
        }
    }

    public class BoolParameter : Parameter
    {
        public BoolParameter(string fullName, bool value, string trueValue, string falseValue)
            : base(fullName)
        {
            this.Value = value;
            this.TrueValue = trueValue;
            this.FalseValue = falseValue;
        }

        public bool Value { get; }

        public string TrueValue { get; }

        public string FalseValue { get; }

        internal override Parameter WithValue(string value)
        {
            return new BoolParameter(this.FullName, value == this.TrueValue, this.TrueValue, this.FalseValue);
        }
    }

    public class IntegerParameter : Parameter
    {
        public IntegerParameter(string fullName, int? value, int? minValue, int? maxValue)
            : base(fullName)
        {
            this.Value = value;
            this.MinValue = minValue;
            this.MaxValue = maxValue;
        }

        public int? Value { get; }

        public int? MinValue { get; }

        public int? MaxValue { get; }

        internal override Parameter WithValue(string value)
        {
            return new IntegerParameter(this.FullName, int.TryParse(value, out var number) ? number : (int?)null, this.MinValue, this.MaxValue);
        }
    }

    public class EnumParameter : Parameter
    {
        /// <summary>A parameter with no name, no value and no allowed values.</summary>
        public EnumParameter()
            : this(string.Empty, null, null)
        {
        }

        public EnumParameter(string fullName, string value, IReadOnlyDictionary<string, string> valueList)
            : base(fullName)
        {
            this.Value = value;
            this.ValueList = valueList ?? ImmutableDictionary<string, string>.Empty;
        }

        public string Value { get; }

        /// <summary>The allowed values, each with its display text.</summary>
        public IReadOnlyDictionary<string, string> ValueList { get; }

        internal override Parameter WithValue(string value)
        {
            return new EnumParameter(this.FullName, value, this.ValueList);
        }
    }
}
