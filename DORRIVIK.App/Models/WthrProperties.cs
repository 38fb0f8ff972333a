namespace DORRIVIK.App.Models
{
    public class WthrProperties
    {
        /// <summary>
        /// The address of the current weather icon.
        /// </summary>
        public string WthrIcon { get; set; }
        public string CurrentTemp { get; set; }
    }
}
