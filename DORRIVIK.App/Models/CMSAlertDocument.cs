using System.Collections.Generic;

namespace DORRIVIK.App.Models
{
    /// <summary>
    /// The alerts feed: {"Root": [{"Alerts": [...]}]}.
    /// </summary>
    public class CMSAlertDocument
    {
        public List<CMSAlertRoot> Root { get; set; }
    }
}
