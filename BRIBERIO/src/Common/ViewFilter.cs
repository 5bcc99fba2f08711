/*
 * Pairs a display name with a set of component status values; ToString shows the name.
 */
namespace BRIBERIO.Common
{
    public class ViewFilter
    {
        public string Name { get; set; }
        public ComponentStatusValueSet Values { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
