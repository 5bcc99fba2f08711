/*
 * Groups site contexts under one model entry; the constructor starts with an empty site list and a
 * default name, so Sites is never null after construction.
 */
using System.Collections.Generic;

namespace BRIBERIO.Model
{
    public class Context:BRIBERIO.Abstract.ModelBase
    {
        public List<SiteContext> Sites { get; set; }

        public string Description { get; set; }

        public Context()
        {
            Sites = new List<SiteContext>();
            Name = "New sites validation context";
        }
    }
}
