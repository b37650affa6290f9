namespace Bellaria.System
{
    /// <summary>
    /// Facts about the device, filled by Utilities.GenerateDeviceInfo and sent with error reports
    /// and backups.
    /// </summary>
    public class DeviceInfo
    {
        public DeviceInfo()
        {
        }

        public string ClientVersion { get; set; }

        public string UniqueId { get; set; }

        public int GraphicsMemory { get; set; }

        public string GraphicsDeviceName { get; set; }

        public int SystemMemory { get; set; }

        public string Manufacturer { get; set; }

        public string Model { get; set; }
    }
}
