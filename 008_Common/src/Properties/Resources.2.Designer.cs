namespace Common.Properties
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;
    using System.Runtime.CompilerServices;

    [
    CompilerGenerated,
    DebuggerNonUserCode,
    GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")
    ]
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal Resources()
        {
        }

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Common.Properties.Resources", typeof(Resources).Assembly);
                }

                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string NetworkAddressValidator_ErrorMessage_Invalid_address
        {
            get
            {
                return ResourceManager.GetString("NetworkAddressValidator_ErrorMessage_Invalid_address", Culture);
            }
        }
    }
}
