// Stand-in for Xamarin.Essentials (device implementation): the display of the stand-in device.
using System;

namespace Xamarin.Essentials
{
    public enum DisplayOrientation
    {
        Unknown = 0,
        Portrait = 1,
        Landscape = 2
    }

    public enum DisplayRotation
    {
        Unknown = 0,
        Rotation0 = 1,
        Rotation90 = 2,
        Rotation180 = 3,
        Rotation270 = 4
    }

    public readonly struct DisplayInfo : IEquatable<DisplayInfo>
    {
        public DisplayInfo(double width, double height, double density, DisplayOrientation orientation, DisplayRotation rotation)
            : this(width, height, density, orientation, rotation, 0)
        {
        }

        public DisplayInfo(double width, double height, double density, DisplayOrientation orientation, DisplayRotation rotation, float rate)
        {
            Width = width;
            Height = height;
            Density = density;
            Orientation = orientation;
            Rotation = rotation;
            RefreshRate = rate;
        }

        public double Width { get; }

        public double Height { get; }

        public double Density { get; }

        public DisplayOrientation Orientation { get; }

        public DisplayRotation Rotation { get; }

        public float RefreshRate { get; }

        public static bool operator ==(DisplayInfo left, DisplayInfo right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(DisplayInfo left, DisplayInfo right)
        {
            return !left.Equals(right);
        }

        public bool Equals(DisplayInfo other)
        {
            return Width == other.Width && Height == other.Height && Density == other.Density
                && Orientation == other.Orientation && Rotation == other.Rotation && RefreshRate == other.RefreshRate;
        }

        public override bool Equals(object obj)
        {
            return obj is DisplayInfo other && Equals(other);
        }

        public override int GetHashCode()
        {
            return (Width, Height, Density, Orientation, Rotation, RefreshRate).GetHashCode();
        }

        public override string ToString()
        {
            return $"Height: {Height}, Width: {Width}, Density: {Density}, Orientation: {Orientation}, Rotation: {Rotation}, RefreshRate: {RefreshRate}";
        }
    }

    public class DisplayInfoChangedEventArgs : EventArgs
    {
        public DisplayInfoChangedEventArgs(DisplayInfo displayInfo)
        {
            DisplayInfo = displayInfo;
        }

        public DisplayInfo DisplayInfo { get; }
    }

    public static class DeviceDisplay
    {
        /// <summary>
        /// Fixed values, 1080 by 1920 at density 2.625 and 60 Hz; the library reads them from the
        /// device's screen.
        /// </summary>
        static DisplayInfo mainDisplayInfo = new DisplayInfo(1080, 1920, 2.625, DisplayOrientation.Portrait, DisplayRotation.Rotation0, 60);

        public static event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged;

        /// <summary>
        /// A portrait phone screen by default; the setter (not in the real API) turns the device,
        /// raising MainDisplayInfoChanged when the value changes.
        /// </summary>
        public static DisplayInfo MainDisplayInfo
        {
            get { return mainDisplayInfo; }
            set
            {
                if (value == mainDisplayInfo)
                {
                    return;
                }
                mainDisplayInfo = value;
                MainDisplayInfoChanged?.Invoke(null, new DisplayInfoChangedEventArgs(value));
            }
        }
    }
}
