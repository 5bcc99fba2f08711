/*
 * Session entry whose Title is its inherited Name.
 */
namespace BRIBERIO.Model
{
    public class Session : BRIBERIO.Abstract.ModelBase
    {
        public string StartedOn { get; set; }

        public string Title
        {
            get { return base.Name; }
        }

        public override string ToString()
        {
            // For example, Name Run and StartedOn S give "Run @ S".
            return Title + " @ " + StartedOn;
        }
    }
}
