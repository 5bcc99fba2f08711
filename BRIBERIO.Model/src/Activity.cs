/*
 * Model entry that adds a single timestamp, Time, to the shared ModelBase fields.
 */
using System;

namespace BRIBERIO.Model
{
    public class Activity : BRIBERIO.Abstract.ModelBase
    {
        public DateTime Time { get; set; }
    }
}
