// Stand-in for the display host: on Windows, the display settings API (EnumDisplayDevices,
// EnumDisplaySettings, ChangeDisplaySettingsEx) and the Komado video driver, neither of which is on
// this machine. It keeps the machine's display devices in memory, for the life of the process, and
// starts as a PC with one primary monitor and the Komado video device installed but detached.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DisplayDevices
{
    /// <summary>
    /// One display device as the host reports it. Size is empty while the device is detached.
    /// </summary>
    public class DisplayDevice
    {
        public string DeviceName { get; internal set; }
        public bool IsKomadoVideo { get; internal set; }
        public bool IsPrimary { get; internal set; }
        public Point Position { get; internal set; }
        public Size Size { get; internal set; }
        public IList<Size> SupportedSizes { get; internal set; }

        internal DisplayDevice Copy()
        {
            return (DisplayDevice)MemberwiseClone();
        }
    }

    public static class DisplayHost
    {
        private static readonly List<DisplayDevice> devices = new List<DisplayDevice>
        {
            new DisplayDevice
            {
                DeviceName = @"\\.\DISPLAY1", IsPrimary = true, Position = Point.Empty, Size = new Size(1920, 1080),
                SupportedSizes = new[] { new Size(1920, 1080), new Size(1680, 1050), new Size(1280, 1024), new Size(1280, 720), new Size(1024, 768), new Size(800, 600) },
            },
            new DisplayDevice
            {
                DeviceName = @"\\.\DISPLAY2", IsKomadoVideo = true, Size = Size.Empty,
                SupportedSizes = new[] { new Size(2048, 1536), new Size(1536, 2048), new Size(1280, 800), new Size(800, 1280), new Size(1024, 768), new Size(768, 1024) },
            },
        };

        /// <summary>
        /// Every display device of the host, attached or not, as copies.
        /// </summary>
        public static IList<DisplayDevice> EnumDevices()
        {
            return devices.Select(d => d.Copy()).ToList();
        }

        /// <summary>
        /// Places a device on the desktop in a size that it supports; an empty size detaches it.
        /// </summary>
        public static bool SetPositionAndSize(string deviceName, Point position, Size size)
        {
            var device = devices.FirstOrDefault(d => d.DeviceName == deviceName);
            if (device == null || (!size.IsEmpty && !device.SupportedSizes.Contains(size)))
            {
                return false;
            }
            device.Position = size.IsEmpty ? Point.Empty : position;
            device.Size = size;
            return true;
        }

        /// <summary>
        /// Makes an attached device the primary one: the desktop origin moves to it.
        /// </summary>
        public static bool SetPrimary(string deviceName)
        {
            var primary = devices.FirstOrDefault(d => d.DeviceName == deviceName && !d.Size.IsEmpty);
            if (primary == null)
            {
                return false;
            }
            var origin = new Size(primary.Position);
            foreach (var d in devices.Where(d => !d.Size.IsEmpty))
            {
                d.Position -= origin;
                d.IsPrimary = d == primary;
            }
            return true;
        }
    }
}
