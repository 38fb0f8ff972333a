using System.Collections.Generic;

namespace DORRIVIK.App.Models
{
    public class CMSNewsRoot
    {
        /// <summary>
        /// The feed's JSON root object; Articles stays null when the key is missing.
        /// </summary>
        public List<PressRelease> Articles { get; set; }
    }
}
