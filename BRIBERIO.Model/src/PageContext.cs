/*
 * Links a page, by id and by object, to its list of validator contexts.
 */
using System.Collections.Generic;

namespace BRIBERIO.Model
{
    public class PageContext
    {
        public string PageId { get; set; }

        public Page Page { get; set; }

        public List<ValidatorContext> Validators { get; set; }
    }
}
