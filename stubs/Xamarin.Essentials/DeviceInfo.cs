// Stands in for Xamarin.Essentials (served build throws): DeviceInfo and DeviceDisplay, answering as an Android phone.
using System;

namespace Xamarin.Essentials
{
    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string _Name;

        DevicePlatform(string name)
        {
            _Name = name;
        }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public bool Equals(DevicePlatform other) => _Name == other._Name;

        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);

        public override int GetHashCode() => _Name?.GetHashCode() ?? 0;

        public override string ToString() => _Name ?? string.Empty;

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    public static class DeviceInfo
    {
        /// <summary>
        /// Always Android here; Xamarin.Essentials reports the platform actually running.
        /// </summary>
        public static DevicePlatform Platform => DevicePlatform.Android;
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        // In pixels, as the real one reports them.
        public double Width { get; }

        public double Height { get; }

        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        /// <summary>
        /// A fixed display here, where Xamarin.Essentials reads the device's own screen.
        /// </summary>
        public static DisplayInfo MainDisplayInfo { get; } = new DisplayInfo(1080, 2340, 2.75);
    }
}
