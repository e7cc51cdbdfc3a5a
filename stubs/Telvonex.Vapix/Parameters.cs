// Stand-in for the maker's Vapix parameter names: the names, as param.cgi knows them, of the parameters the program reads and sets.
namespace Telvonex.Vapix.Parameters
{
    /// <summary>A group of parameters at one index; it stands for its own name where a name is asked for.</summary>
    public abstract class ParameterGroup
    {
        protected ParameterGroup(string path)
        {
            this.Path = path;
        }

        public string Path { get; }

        public static implicit operator string(ParameterGroup group)
        {
            return group?.Path;
        }

        public override string ToString()
        {
            return this.Path;
        }
    }

    public static class Audio
    {
        public static AGroup A(int index) => new AGroup("Audio.A" + index);
        public static AGroup A_All => new AGroup("Audio.A*");
        public sealed class AGroup : ParameterGroup
        {
            internal AGroup(string path) : base(path) { }
            public string Enabled => this.Path + ".Enabled";
            public string Source => this.Path + ".Source";
        }
        public const string DuplexMode = "Audio.DuplexMode";
        public const string ReceiverTimeout = "Audio.ReceiverTimeout";
    }

    public static class AudioSource
    {
        public static AGroup A(int index) => new AGroup("AudioSource.A" + index);
        public static AGroup A_All => new AGroup("AudioSource.A*");
        public sealed class AGroup : ParameterGroup
        {
            internal AGroup(string path) : base(path) { }
            public string AudioEncoding => this.Path + ".AudioEncoding";
            public string AudioSupport => this.Path + ".AudioSupport";
            public DynamicProcessingGroup DynamicProcessing => new DynamicProcessingGroup(this.Path + ".DynamicProcessing");
            public sealed class DynamicProcessingGroup : ParameterGroup
            {
                internal DynamicProcessingGroup(string path) : base(path) { }
                public string EchoCancellingEnabled => this.Path + ".EchoCancellingEnabled";
            }
            public string InputGain => this.Path + ".InputGain";
        }
        public const string NbrOfSources = "AudioSource.NbrOfSources";
    }

    public static class Brand
    {
        public const string ProdShortName = "Brand.ProdShortName";
        public const string ProdType = "Brand.ProdType";
    }

    public static class IOPort
    {
        public static IGroup I(int index) => new IGroup("IOPort.I" + index);
        public static IGroup I_All => new IGroup("IOPort.I*");
        public sealed class IGroup : ParameterGroup
        {
            internal IGroup(string path) : base(path) { }
            public string Configurable => this.Path + ".Configurable";
            public string Direction => this.Path + ".Direction";
            public OutputGroup Output => new OutputGroup(this.Path + ".Output");
            public sealed class OutputGroup : ParameterGroup
            {
                internal OutputGroup(string path) : base(path) { }
                public string PulseTime => this.Path + ".PulseTime";
            }
            public string Usage => this.Path + ".Usage";
        }
    }

    public static class Image
    {
        public static IGroup I(int index) => new IGroup("Image.I" + index);
        public static IGroup I_All => new IGroup("Image.I*");
        public sealed class IGroup : ParameterGroup
        {
            internal IGroup(string path) : base(path) { }
            public AppearanceGroup Appearance => new AppearanceGroup(this.Path + ".Appearance");
            public sealed class AppearanceGroup : ParameterGroup
            {
                internal AppearanceGroup(string path) : base(path) { }
                public string Resolution => this.Path + ".Resolution";
                public string Rotation => this.Path + ".Rotation";
            }
            public string Enabled => this.Path + ".Enabled";
            public string Name => this.Path + ".Name";
            public OverlayGroup Overlay => new OverlayGroup(this.Path + ".Overlay");
            public sealed class OverlayGroup : ParameterGroup
            {
                internal OverlayGroup(string path) : base(path) { }
                public MaskWindowsGroup MaskWindows => new MaskWindowsGroup(this.Path + ".MaskWindows");
                public sealed class MaskWindowsGroup : ParameterGroup
                {
                    internal MaskWindowsGroup(string path) : base(path) { }
                    public string Color => this.Path + ".Color";
                    public MGroup M(int index) => new MGroup(this.Path + ".M" + index);
                    public MGroup M_All => new MGroup(this.Path + ".M*");
                    public sealed class MGroup : ParameterGroup
                    {
                        internal MGroup(string path) : base(path) { }
                        public string Enabled => this.Path + ".Enabled";
                        public string Height => this.Path + ".Height";
                        public string Name => this.Path + ".Name";
                        public string Width => this.Path + ".Width";
                        public string XPos => this.Path + ".XPos";
                        public string YPos => this.Path + ".YPos";
                    }
                }
            }
            public string Source => this.Path + ".Source";
            public TextGroup Text => new TextGroup(this.Path + ".Text");
            public sealed class TextGroup : ParameterGroup
            {
                internal TextGroup(string path) : base(path) { }
                public string BGColor => this.Path + ".BGColor";
                public string ClockEnabled => this.Path + ".ClockEnabled";
                public string DateEnabled => this.Path + ".DateEnabled";
                public string String => this.Path + ".String";
                public string TextEnabled => this.Path + ".TextEnabled";
            }
        }
        public const string OwnDateFormat = "Image.OwnDateFormat";
        public const string OwnDateFormatEnabled = "Image.OwnDateFormatEnabled";
        public const string OwnTimeFormat = "Image.OwnTimeFormat";
        public const string OwnTimeFormatEnabled = "Image.OwnTimeFormatEnabled";
    }

    public static class ImageSource
    {
        public static IGroup I(int index) => new IGroup("ImageSource.I" + index);
        public static IGroup I_All => new IGroup("ImageSource.I*");
        public sealed class IGroup : ParameterGroup
        {
            internal IGroup(string path) : base(path) { }
            public string CameraTiltOrientation => this.Path + ".CameraTiltOrientation";
            public string CaptureFrequency => this.Path + ".CaptureFrequency";
            public DayNightGroup DayNight => new DayNightGroup(this.Path + ".DayNight");
            public sealed class DayNightGroup : ParameterGroup
            {
                internal DayNightGroup(string path) : base(path) { }
                public string IrCutFilter => this.Path + ".IrCutFilter";
                public string ShiftLevel => this.Path + ".ShiftLevel";
            }
            public SensorGroup Sensor => new SensorGroup(this.Path + ".Sensor");
            public sealed class SensorGroup : ParameterGroup
            {
                internal SensorGroup(string path) : base(path) { }
                public string AspectRatio => this.Path + ".AspectRatio";
                public string Brightness => this.Path + ".Brightness";
                public string CaptureMode => this.Path + ".CaptureMode";
                public string ColorLevel => this.Path + ".ColorLevel";
                public string Contrast => this.Path + ".Contrast";
                public string DynamicContrastEnabled => this.Path + ".DynamicContrastEnabled";
                public string DynamicContrastLevel => this.Path + ".DynamicContrastLevel";
                public string Exposure => this.Path + ".Exposure";
                public string ExposurePriorityNormal => this.Path + ".ExposurePriorityNormal";
                public string ExposureValue => this.Path + ".ExposureValue";
                public string MaxExposureTime => this.Path + ".MaxExposureTime";
                public string MaxGain => this.Path + ".MaxGain";
                public string Sharpness => this.Path + ".Sharpness";
                public string WDR => this.Path + ".WDR";
                public string WhiteBalance => this.Path + ".WhiteBalance";
            }
            public VideoGroup Video => new VideoGroup(this.Path + ".Video");
            public sealed class VideoGroup : ParameterGroup
            {
                internal VideoGroup(string path) : base(path) { }
                public string Brightness => this.Path + ".Brightness";
                public string Contrast => this.Path + ".Contrast";
                public string DetectedType => this.Path + ".DetectedType";
                public string Saturation => this.Path + ".Saturation";
                public string Sharpness => this.Path + ".Sharpness";
            }
        }
        public const string NbrOfSources = "ImageSource.NbrOfSources";
    }

    public static class Input
    {
        public const string NbrOfInputs = "Input.NbrOfInputs";
    }

    public static class Network
    {
        public static class Bonjour
        {
            public const string FriendlyName = "Network.Bonjour.FriendlyName";
        }
        public static class UPnP
        {
            public const string FriendlyName = "Network.UPnP.FriendlyName";
        }
        public const string BootProto = "Network.BootProto";
        public const string DefaultRouter = "Network.DefaultRouter";
        public const string IPAddress = "Network.IPAddress";
        public static class IPv6
        {
            public const string AcceptRA = "Network.IPv6.AcceptRA";
            public const string DHCPv6 = "Network.IPv6.DHCPv6";
            public const string Enabled = "Network.IPv6.Enabled";
            public const string IPAddress = "Network.IPv6.IPAddress";
        }
        public static class Resolver
        {
            public const string ObtainFromDHCP = "Network.Resolver.ObtainFromDHCP";
        }
        public static class Routing
        {
            public const string DefaultRouter = "Network.Routing.DefaultRouter";
        }
        public const string SubnetMask = "Network.SubnetMask";
        public static class ZeroConf
        {
            public const string IPAddress = "Network.ZeroConf.IPAddress";
        }
        public static ethGroup eth(int index) => new ethGroup("Network.eth" + index);
        public static ethGroup eth_All => new ethGroup("Network.eth*");
        public sealed class ethGroup : ParameterGroup
        {
            internal ethGroup(string path) : base(path) { }
            public string IPAddress => this.Path + ".IPAddress";
            public IPv6Group IPv6 => new IPv6Group(this.Path + ".IPv6");
            public sealed class IPv6Group : ParameterGroup
            {
                internal IPv6Group(string path) : base(path) { }
                public string IPAddresses => this.Path + ".IPAddresses";
            }
            public string SubnetMask => this.Path + ".SubnetMask";
        }
    }

    public static class NetworkShare
    {
        public static NGroup N(int index) => new NGroup("NetworkShare.N" + index);
        public static NGroup N_All => new NGroup("NetworkShare.N*");
        public sealed class NGroup : ParameterGroup
        {
            internal NGroup(string path) : base(path) { }
            public string Address => this.Path + ".Address";
            public string Name => this.Path + ".Name";
            public string Share => this.Path + ".Share";
            public string ShareId => this.Path + ".ShareId";
            public string Username => this.Path + ".Username";
        }
    }

    public static class Output
    {
        public const string NbrOfOutputs = "Output.NbrOfOutputs";
    }

    public static class PTZ
    {
        public static class Limit
        {
            public static LGroup L(int index) => new LGroup("PTZ.Limit.L" + index);
            public static LGroup L_All => new LGroup("PTZ.Limit.L*");
            public sealed class LGroup : ParameterGroup
            {
                internal LGroup(string path) : base(path) { }
                public string MaxFocus => this.Path + ".MaxFocus";
                public string MaxPan => this.Path + ".MaxPan";
                public string MaxTilt => this.Path + ".MaxTilt";
                public string MaxZoom => this.Path + ".MaxZoom";
                public string MinFocus => this.Path + ".MinFocus";
                public string MinPan => this.Path + ".MinPan";
                public string MinTilt => this.Path + ".MinTilt";
                public string MinZoom => this.Path + ".MinZoom";
            }
        }
        public static class Preset
        {
            public static PGroup P(int index) => new PGroup("PTZ.Preset.P" + index);
            public static PGroup P_All => new PGroup("PTZ.Preset.P*");
            public sealed class PGroup : ParameterGroup
            {
                internal PGroup(string path) : base(path) { }
                public string HomePosition => this.Path + ".HomePosition";
            }
        }
        public const string ResponseEncoding = "PTZ.ResponseEncoding";
        public static class Various
        {
            public static VGroup V(int index) => new VGroup("PTZ.Various.V" + index);
            public static VGroup V_All => new VGroup("PTZ.Various.V*");
            public sealed class VGroup : ParameterGroup
            {
                internal VGroup(string path) : base(path) { }
                public string IrCutFilter => this.Path + ".IrCutFilter";
                public string Locked => this.Path + ".Locked";
            }
        }
    }

    public static class StreamProfile
    {
        public static SGroup S(int index) => new SGroup("StreamProfile.S" + index);
        public static SGroup S_All => new SGroup("StreamProfile.S*");
        public sealed class SGroup : ParameterGroup
        {
            internal SGroup(string path) : base(path) { }
            public string Name => this.Path + ".Name";
        }
    }

    public static class System
    {
        public static class BoaGroupPolicy
        {
            public const string admin = "System.BoaGroupPolicy.admin";
            public const string @operator = "System.BoaGroupPolicy.operator";
            public const string viewer = "System.BoaGroupPolicy.viewer";
        }
        public const string CameraOrientationSet = "System.CameraOrientationSet";
        public const string CaptureFrequencySet = "System.CaptureFrequencySet";
        public const string CaptureModeSet = "System.CaptureModeSet";
        public const string RootPwdSet = "System.RootPwdSet";
    }

    public static class Time
    {
        public static class DST
        {
            public const string Enabled = "Time.DST.Enabled";
        }
        public static class NTP
        {
            public const string Server = "Time.NTP.Server";
            public const string VolatileServer = "Time.NTP.VolatileServer";
        }
        public const string ObtainFromDHCP = "Time.ObtainFromDHCP";
        public const string POSIXTimeZone = "Time.POSIXTimeZone";
        public const string SyncSource = "Time.SyncSource";
    }

}

namespace Telvonex.Vapix.Parameters.Properties
{
    /// <summary>Holds Audio.Audio: C# lets no member carry its own class's name, so the derived class inherits it.</summary>
    public abstract class AudioGroupNames
    {
        public const string Audio = "Properties.Audio.Audio";
    }

    public sealed class Audio : AudioGroupNames
    {
        private Audio()
        {
        }

        public static class Decoder
        {
            public const string Format = "Properties.Audio.Decoder.Format";
        }
        public const string DuplexMode = "Properties.Audio.DuplexMode";
        public const string Format = "Properties.Audio.Format";
        public static class Source
        {
            public static AGroup A(int index) => new AGroup("Properties.Audio.Source.A" + index);
            public static AGroup A_All => new AGroup("Properties.Audio.Source.A*");
            public sealed class AGroup : ParameterGroup
            {
                internal AGroup(string path) : base(path) { }
                public string Input => this.Path + ".Input";
                public string Output => this.Path + ".Output";
            }
        }
    }

    public static class EmbeddedDevelopment
    {
        public const string Version = "Properties.EmbeddedDevelopment.Version";
        public static class RuleEngine
        {
            public const string MultiConfiguration = "Properties.EmbeddedDevelopment.RuleEngine.MultiConfiguration";
        }
    }

    /// <summary>Holds LocalStorage.LocalStorage: C# lets no member carry its own class's name, so the derived class inherits it.</summary>
    public abstract class LocalStorageGroupNames
    {
        public const string LocalStorage = "Properties.LocalStorage.LocalStorage";
    }

    public sealed class LocalStorage : LocalStorageGroupNames
    {
        private LocalStorage()
        {
        }
    }

    public static class PIRSensor
    {
        public const string Sensitivity = "Properties.PIRSensor.Sensitivity";
    }

    public static class Sensor
    {
        public const string PIR = "Properties.Sensor.PIR";
    }

    public static class Firmware
    {
        public const string Version = "Properties.Firmware.Version";
    }

    public static class Image
    {
        public const string Dewarp = "Properties.Image.Dewarp";
        public const string Format = "Properties.Image.Format";
        public static IGroup I(int index) => new IGroup("Properties.Image.I" + index);
        public static IGroup I_All => new IGroup("Properties.Image.I*");
        public sealed class IGroup : ParameterGroup
        {
            internal IGroup(string path) : base(path) { }
            public string Resolution => this.Path + ".Resolution";
        }
        public const string NbrOfViews = "Properties.Image.NbrOfViews";
        public const string Resolution = "Properties.Image.Resolution";
    }

    /// <summary>Holds LensParams.LensParams: C# lets no member carry its own class's name, so the derived class inherits it.</summary>
    public abstract class LensParamsGroupNames
    {
        public const string LensParams = "Properties.LensParams.LensParams";
    }

    public sealed class LensParams : LensParamsGroupNames
    {
        private LensParams()
        {
        }

    }

    /// <summary>Holds LightControl.LightControl: C# lets no member carry its own class's name, so the derived class inherits it.</summary>
    public abstract class LightControlGroupNames
    {
        public const string LightControl = "Properties.LightControl.LightControl";
    }

    public sealed class LightControl : LightControlGroupNames
    {
        private LightControl()
        {
        }

    }

    public static class Motion
    {
        public const string VMDLite = "Properties.Motion.VMDLite";
    }

    /// <summary>Holds NetworkShare.NetworkShare: C# lets no member carry its own class's name, so the derived class inherits it.</summary>
    public abstract class NetworkShareGroupNames
    {
        public const string NetworkShare = "Properties.NetworkShare.NetworkShare";
    }

    public sealed class NetworkShare : NetworkShareGroupNames
    {
        private NetworkShare()
        {
        }

        public const string IPV6 = "Properties.NetworkShare.IPV6";
    }

    public static class PTZ
    {
        public const string DigitalPTZ = "Properties.PTZ.DigitalPTZ";
    }

    /// <summary>Holds PrivacyMask.PrivacyMask: C# lets no member carry its own class's name, so the derived class inherits it.</summary>
    public abstract class PrivacyMaskGroupNames
    {
        public const string PrivacyMask = "Properties.PrivacyMask.PrivacyMask";
    }

    public sealed class PrivacyMask : PrivacyMaskGroupNames
    {
        private PrivacyMask()
        {
        }

        public const string MaxNbrOfPrivacyMasks = "Properties.PrivacyMask.MaxNbrOfPrivacyMasks";
    }

    public static class System
    {
        public const string Architecture = "Properties.System.Architecture";
        public const string HardwareID = "Properties.System.HardwareID";
        public const string SerialNumber = "Properties.System.SerialNumber";
        public const string Soc = "Properties.System.Soc";
    }

    /// <summary>Holds VideoOutputControl.VideoOutputControl: C# lets no member carry its own class's name, so the derived class inherits it.</summary>
    public abstract class VideoOutputControlGroupNames
    {
        public const string VideoOutputControl = "Properties.VideoOutputControl.VideoOutputControl";
    }

    public sealed class VideoOutputControl : VideoOutputControlGroupNames
    {
        private VideoOutputControl()
        {
        }

        public const string OutputType = "Properties.VideoOutputControl.OutputType";
    }

}
