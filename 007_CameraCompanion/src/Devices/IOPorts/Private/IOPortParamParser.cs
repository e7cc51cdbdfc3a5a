/*
 * Parses a device's I/O port parameters into a list of ports. RequestParameters names the values
 * to fetch. ParseValue takes the response, counts the ports as inputs plus outputs, reads usage,
 * direction, configurability and pulse time for each port index, and builds one port per index. A
 * single port with an unrecognised direction replaces the whole result with an empty list.
 */
namespace CameraCompanion.Devices.IOPorts.Private
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using CameraCompanion.Configuration.Caching;
    using Telvonex.Core.Logging;
    using Parameters = Telvonex.Vapix.Parameters;

    internal class IOPortParamParser : IDeviceParameterParser<IReadOnlyList<IOPort>>
    {
        private const string InputDirectionString = "input";
        private const string OutputDirectionString = "output";

        private const string YesString = "yes";

        private readonly IPulseTimeValueParser pulseTimeValueParser;

        private static readonly IReadOnlyList<string> RequestParametersInternal =
            new string[]
            {
                Parameters.Input.NbrOfInputs, Parameters.Output.NbrOfOutputs, Parameters.IOPort.I_All.Usage, Parameters.IOPort.I_All.Configurable,
                Parameters.IOPort.I_All.Direction, Parameters.IOPort.I_All.Output.PulseTime
            };

        public IOPortParamParser(IPulseTimeValueParser pulseTimeValueParser)
        {
            this.pulseTimeValueParser = pulseTimeValueParser;
        }

        public IReadOnlyList<string> RequestParameters => RequestParametersInternal;

        public IReadOnlyList<IOPort> ParseValue(NameValueCollection parameterResponse)
        {
            try
            {
                // GetPorts is lazy, so ToList must run inside the try: the direction exception is
                // raised during enumeration, and only then can it be caught here.
                return GetPorts(parameterResponse).ToList().AsReadOnly();
            }
            catch (UnknownDirectionException exception)
            {
                // Only direction errors are caught here; an exception from the pulse time parser
                // passes out of ParseValue.
                Log.Error("Could not parse I/O ports. {0}", exception);
                return new List<IOPort>();
            }
        }

        private IEnumerable<IOPort> GetPorts(NameValueCollection result)
        {
            // Example: 4 inputs and 2 outputs give 6 ports, read at indexes 0 to 5.
            var nbrOfPorts = GetNbrOfPorts(result);
            var portIndex = 0;
            while (portIndex < nbrOfPorts)
            {
                var usage = result[Parameters.IOPort.I(portIndex).Usage];
                var direction = result[Parameters.IOPort.I(portIndex).Direction];
                var configurable = result[Parameters.IOPort.I(portIndex).Configurable];
                var pulseTime = pulseTimeValueParser.ParsePulseTimeString(result[Parameters.IOPort.I(portIndex).Output.PulseTime]);

                yield return CreatePort(portIndex, direction, configurable, usage, pulseTime);

                portIndex++;
            }
        }

        private static int GetNbrOfPorts(NameValueCollection result)
        {
            int inputPortsCount;
            // A missing or non-numeric count leaves TryParse's output at 0, so that side
            // contributes no ports.
            int.TryParse(result[Parameters.Input.NbrOfInputs], out inputPortsCount);

            int outputPortsCount;
            int.TryParse(result[Parameters.Output.NbrOfOutputs], out outputPortsCount);
            return inputPortsCount + outputPortsCount;
        }

        private static IOPort CreatePort(int portIndex, string direction, string configurable, string usage, TimeSpan pulseTime)
        {
            // Matching ignores case, so "Input" and "INPUT" both count as input.
            var isInput = direction.EqualsIgnoreCase(InputDirectionString);
            var isOutput = direction.EqualsIgnoreCase(OutputDirectionString);
            if (!isInput && !isOutput)
            {
                throw new UnknownDirectionException("Unexpected port direction");
            }

            // Any configurable value other than yes, in any case, gives false.
            var isConfigurable = configurable.EqualsIgnoreCase(YesString);

            // Parameter indexes start at 0 but port numbers start at 1, so index 0 becomes port 1.
            return new IOPort(portIndex + 1, isInput, isConfigurable, usage, pulseTime);
        }

        private class UnknownDirectionException : Exception
        {
            public UnknownDirectionException(string message = null, Exception innerException = null)
                : base(message, innerException)
            {
            }
        }
    }
}
