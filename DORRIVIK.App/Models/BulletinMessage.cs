using System;

namespace DORRIVIK.App.Models
{
    /// <summary>
    /// The bulletin feed: the banner text and the link it opens.
    /// </summary>
    public class BulletinMessage
    {
        public string Message { get; set; }
        public string Uri { get; set; }

        public bool IsMessageAvailable
        {
            get { return !String.IsNullOrEmpty(Message); }
        }
    }
}
