// Stands in for Cheesebaron.MvxPlugins.DeviceInfo (not served here): the device description the feedback e-mail quotes.
using System.Runtime.InteropServices;

namespace Cheesebaron.MvxPlugins.DeviceInfo
{
    public enum DeviceType
    {
        Phone,
        Tablet
    }

    public interface IDeviceInfo
    {
        string Manufacturer { get; }
        string HardwareVersion { get; }
        string FirmwareVersion { get; }
        DeviceType DeviceType { get; }
    }

    /// <summary>
    /// Plain values describing the host: a phone whose firmware is the host's OS.
    /// </summary>
    public class DeviceInfoStandIn : IDeviceInfo
    {
        public string Manufacturer => "Generic";
        public string HardwareVersion => RuntimeInformation.OSArchitecture.ToString();
        public string FirmwareVersion => RuntimeInformation.OSDescription;
        public DeviceType DeviceType => DeviceType.Phone;
    }
}

namespace Cheesebaron.MvxPlugins.DeviceInfo
{
    /// <summary>
    /// Registers the device info when the setup loads plugins.
    /// </summary>
    [MvvmCross.Plugin.MvxPlugin]
    public class Plugin : MvvmCross.Plugin.IMvxPlugin
    {
        public void Load()
        {
            MvvmCross.Mvx.IoCProvider.RegisterSingleton<IDeviceInfo>(new DeviceInfoStandIn());
        }
    }
}
