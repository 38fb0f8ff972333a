using System.Collections.Generic;

namespace DORRIVIK.App.Models
{
    /// <summary>
    /// The careers feed: {"Root": [{"JobOpenings": [...]}]}.
    /// </summary>
    public class CMSJobDocument
    {
        public List<CMSJobRoot> Root { get; set; }
    }
}
