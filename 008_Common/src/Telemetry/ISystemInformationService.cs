/*
 * Collects host details for telemetry: operating system type and language, CPU, RAM in whole
 * gigabytes, GPU and driver, screen count and top resolution, security products, firewall state
 * and .NET version.
 */
namespace Common.Telemetry
{
    public interface ISystemInformationService
    {
        string GetOperatingSystem();

        string GetSystemType();

        string GetOperatingSystemLanguage();

        string GetCpu();

        int GetRamSizeGB();

        string GetGpu();

        string GetGpuDriverVersion();

        int GetNumberOfScreens();

        string GetHighestResolution();

        string GetAntivirusProducts();

        string GetFirewallProducts();

        bool IsWindowsFirewallEnabled();

        DotNetVersion GetDotNetVersion();
    }
}
