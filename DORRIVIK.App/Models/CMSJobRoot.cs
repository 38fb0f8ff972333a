using System.Collections.Generic;

namespace DORRIVIK.App.Models
{
    public class CMSJobRoot
    {
        /// <summary>
        /// The feed's JSON root object; JobOpenings stays null when the key is missing.
        /// </summary>
        public List<JobOpening> JobOpenings { get; set; }
    }
}
