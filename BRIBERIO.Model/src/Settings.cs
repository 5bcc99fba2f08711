/*
 * Named setting that holds a value of any type, with a hash code taken from Name only.
 */
namespace BRIBERIO.Model
{
    public class Settings : BRIBERIO.Abstract.ModelBase
    {
        public object Value { get; set; }

        public override int GetHashCode()
        {
            return base.Name.GetHashCode();
        }
    }
}
