/*
 * Model entry that adds only a color code string to ModelBase.
 */
namespace BRIBERIO.Model
{
    public class Category : BRIBERIO.Abstract.ModelBase
    {
        public string ColorCode { get; set; }
    }
}
