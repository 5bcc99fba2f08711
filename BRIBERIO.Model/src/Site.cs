/*
 * A site entry with a domain, login, password and description. The constructor sets every string
 * to empty, so ToString and ContainsText see no null unless a caller assigns one.
 */
using System.Text;
using BRIBERIO.Abstract;
using BRIBERIO.Utils.Extensions;

namespace BRIBERIO.Model
{
    public class Site : ModelBase
    {
        public string Domain { get; set; }

        public string Login { get; set; }

        public string Password { get; set; }

        public string Description { get; set; }

        public override string ToString()
        {
            // For example, Name Shop and Domain D give "Shop [D]".
            return new StringBuilder(this.Name).Append(' ').Append('[').Append(Domain).Append(']').ToString();
        }

        public Site()
        {
            Name = "";
            Domain = "";
            Login = "";
            Password = "";
            Description = "";
        }

        /// <summary>
        /// Password is left out of the search; a match in Name, Domain, Description or Login
        /// returns true.
        /// </summary>
        public override bool ContainsText(string text)
        {
            return Name.ContainsIgnoreCase(text) ||
                   Domain.ContainsIgnoreCase(text) ||
                   Description.ContainsIgnoreCase(text) ||
                   Login.ContainsIgnoreCase(text);
        }
    }
}
