namespace DORRIVIK.App.Models
{
    /// <summary>
    /// A Notification Hubs installation; the member names are the hub's JSON names.
    /// </summary>
    public class DeviceInstallation
    {
        public string installationId { get; set; }
        public string platform { get; set; }
        public string pushChannel { get; set; }
        public string[] tags { get; set; }
    }
}
