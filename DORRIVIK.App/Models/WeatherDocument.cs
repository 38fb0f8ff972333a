namespace DORRIVIK.App.Models
{
    /// <summary>
    /// The weather feed: {"Wthr": {...}}.
    /// </summary>
    public class WeatherDocument
    {
        public WthrProperties Wthr { get; set; }
    }
}
