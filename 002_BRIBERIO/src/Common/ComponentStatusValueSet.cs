using System.Linq;

namespace BRIBERIO.Common
{
    public class ComponentStatusValueSet
    {
        public ComponentStatusValue[] Values { get; set; }

        public ComponentStatusValueSet(params ComponentStatusValue[] values)
        {
            Values = values;
        }

        public bool Contains(ComponentStatusValue value)
        {
            // Empty Values gives false; null Values throws.
            var result = Values.Any(x => x == value);

            return result;
        }
    }
}
