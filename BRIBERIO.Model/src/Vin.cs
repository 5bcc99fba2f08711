/*
 * Model entry carrying one string Value, printed as "VIN: " followed by that value.
 */
using BRIBERIO.Abstract;

namespace BRIBERIO.Model
{
    public class Vin : BRIBERIO.Abstract.ModelBase 
    {
        public string Value { get; set; }

        public override string ToString()
        {
            return "VIN: " + Value;
        }
    }
}
