// Stand-in for Xamarin.Essentials (device implementation): the kind of device and the app's version.
using System;

namespace Xamarin.Essentials
{
    public readonly struct DeviceIdiom : IEquatable<DeviceIdiom>
    {
        readonly string deviceIdiom;

        DeviceIdiom(string deviceIdiom)
        {
            this.deviceIdiom = deviceIdiom;
        }

        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");

        public static DeviceIdiom Tablet { get; } = new DeviceIdiom("Tablet");

        public static DeviceIdiom Desktop { get; } = new DeviceIdiom("Desktop");

        public static DeviceIdiom TV { get; } = new DeviceIdiom("TV");

        public static DeviceIdiom Watch { get; } = new DeviceIdiom("Watch");

        public static DeviceIdiom Unknown { get; } = new DeviceIdiom("Unknown");

        public static bool operator ==(DeviceIdiom left, DeviceIdiom right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(DeviceIdiom left, DeviceIdiom right)
        {
            return !left.Equals(right);
        }

        public bool Equals(DeviceIdiom other)
        {
            return string.Equals(deviceIdiom, other.deviceIdiom, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            return obj is DeviceIdiom other && Equals(other);
        }

        public override int GetHashCode()
        {
            return deviceIdiom == null ? 0 : deviceIdiom.GetHashCode();
        }

        public override string ToString()
        {
            return deviceIdiom ?? string.Empty;
        }
    }

    public static class DeviceInfo
    {
        /// <summary>
        /// The stand-in device is a phone.
        /// </summary>
        public static DeviceIdiom Idiom
        {
            get { return DeviceIdiom.Phone; }
        }
    }

    public static class AppInfo
    {
        /// <summary>
        /// The versionName of the head's AndroidManifest.xml.
        /// </summary>
        public static string VersionString
        {
            // A fixed string; the library reads the installed package's version name, so this
            // stays 1.0 whatever the manifest holds.
            get { return "1.0"; }
        }
    }
}
