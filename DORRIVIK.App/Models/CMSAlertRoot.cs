using System.Collections.Generic;

namespace DORRIVIK.App.Models
{
    public class CMSAlertRoot
    {
        /// <summary>
        /// The feed's JSON root object; Alerts stays null when the key is missing.
        /// </summary>
        public List<DORRIVIKAlert> Alerts { get; set; }
    }
}
