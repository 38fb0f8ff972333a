namespace DORRIVIK.App.Models
{
    /// <summary>
    /// A received push message, listed under Settings' Recent Messages.
    /// </summary>
    public class SavedMessage
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string DateRecvd { get; set; }
    }
}
