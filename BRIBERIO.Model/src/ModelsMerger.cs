using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using BRIBERIO.Abstract;
using System.Text;
using BRIBERIO.Utils.Extensions;

namespace BRIBERIO.Model
{
    public static class ModelsMerger
    {
        /// <summary>
        /// Appends items whose Id is not already in destination and returns how many were added.
        /// </summary>
        public static int Merge(this IList destination, IList newItems)
        {
            int newItemsCount = 0;
            // ToDictionary throws if destination holds two items with the same Id.
            var destinationDictionary = destination.OfType<ModelBase>().ToDictionary(x => x.Id);
            
            foreach (var item in newItems)
            {
                // Any item that is not a ModelBase leaves model null, and model.Id then throws.
                var model = item as ModelBase;

                if (!destinationDictionary.ContainsKey(model.Id))
                {
                    // Names are compared trimmed and ignoring case, here and in the loop below.
                    if (destinationDictionary.Values.Any(x => string.Equals(model.Name.Trim(), x.Name.Trim(), StringComparison.OrdinalIgnoreCase)))
                    {
                        var tryNumber = 0;
                        var newName = model.Name;

                        // Example: with "A" and "A(1)" taken, the name becomes "A(2)".
                        while (destinationDictionary.Values.Any(x => string.Equals(newName.Trim(), x.Name.Trim(), StringComparison.OrdinalIgnoreCase)))
                        {
                            tryNumber++;
                            newName = getNewName(tryNumber, model.Name);
                        }

                        // Renaming changes the imported object itself.
                        model.Name = newName;
                    }
                    // Added items join the dictionary, so two new items never share a name.
                    newItemsCount++;
                    destination.Add(item);
                    destinationDictionary.Add(model.Id, model);
                }
            }
            return newItemsCount;
        }

        private static string getNewName(int tryNumber, string name)
        {
            // Zero or less returns the name unchanged; the merge loop starts at 1.
            if (tryNumber > 0)
            {
                var sb = new StringBuilder(name);

                return sb.Append('(').Append(tryNumber).Append(')').ToString();
            }
            else
            {
                return name;
            }
        }
    }
}
