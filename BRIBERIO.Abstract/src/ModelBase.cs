/*
 * Base for stored items, keyed by Id with an owner, etag, category ids and edit flag. New items
 * start editable with an empty category list.
 */
using System.Collections.Generic;
using System.Linq;

namespace BRIBERIO.Abstract
{
    public class ModelBase : IContainsText
    {
        public ModelBase()
        {
            IsEditable = true;
            CategoriesIds = new List<string>();
        }
        public string Etag { get; set; }

        public List<string> CategoriesIds { get; set; }

        public string UserId { get; set; }
        public string Id { get; set; }

        public string Name { get; set; }

        public bool IsEditable { get; set; }

        /// <summary>
        /// Returns true for null or empty ids, and otherwise when any id appears in CategoriesIds,
        /// with null treated as empty. For example, ids {"a","b"} against categories {"b"} gives
        /// true.
        /// </summary>
        public virtual bool ContainsCategories(string[] ids)
        {
            return ids == null || ids.Length == 0 || ids.Any(x => (CategoriesIds ?? new List<string>(0)).Any(y => x == y));
        }


        /// <summary>
        /// The base version matches every text.
        /// </summary>
        public virtual bool ContainsText(string text)
        {
            return true;
        }
        public override string ToString()
        {
            return Name;
        }
    }
}
