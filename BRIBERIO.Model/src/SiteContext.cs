/*
 * Links a site, by id and by object, to its list of page contexts.
 */
using System.Collections.Generic;

namespace BRIBERIO.Model
{
    public class SiteContext
    {
        public string SiteId { get; set; }

        public Site Site { get; set; }

        public List<PageContext> Pages { get; set; }
    }
}
