/*
 * Model entry carrying a Script string alongside the shared ModelBase fields.
 */
namespace BRIBERIO.Model
{
    public class Directive:BRIBERIO.Abstract.ModelBase
    {
        public string Script { get; set; }
    }
}
