/*
 * A page entry with a URL and a description, plus display text and a text search over name, URL
 * and description.
 */
using System.Text;
using BRIBERIO.Abstract;
using BRIBERIO.Utils.Extensions;

namespace BRIBERIO.Model
{
    public class Page : ModelBase
    {        
        public string Url { get; set; }

        public string Description { get; set; }

        public override string ToString()
        {
            // For example, Name Home and Url /home give "Page: Home [/home]".
            return new StringBuilder("Page: ").Append(Name).Append(' ').Append('[').Append(Url).Append(']').ToString();
        }

        public override bool ContainsText(string text)
        {
            // A match in any of the three fields returns true.
            return Name.ContainsIgnoreCase(text) || Url.ContainsIgnoreCase(text) || Description.ContainsIgnoreCase(text);
        }
    }
}
