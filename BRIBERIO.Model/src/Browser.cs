/*
 * Model entry implementing IBrowser, adding a description and a reflection-type name string.
 */
using BRIBERIO.Abstract;
using BRIBERIO.Abstract.API;

namespace BRIBERIO.Model
{
    public class Browser : ModelBase, IBrowser
    {
        public string Description { get; set; }

        public string BrowserReflectionType { get; set; }
    }
}
