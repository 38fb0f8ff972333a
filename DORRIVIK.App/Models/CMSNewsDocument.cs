using System.Collections.Generic;

namespace DORRIVIK.App.Models
{
    /// <summary>
    /// The news feed: {"Root": [{"Articles": [...]}]}.
    /// </summary>
    public class CMSNewsDocument
    {
        public List<CMSNewsRoot> Root { get; set; }
    }
}
