/*
 * Holds one named entry with a type, a default text value and a list of allowed text values;
 * ToString returns the name for display.
 */
using System;
using System.Collections.ObjectModel;

namespace BRIBERIO.Common
{
    public class MethodToValidatorMappingItem
    {
        public String Name { get; set; }
        public String Default { get; set; }
        public Type Type { get; set; }
        public ObservableCollection<String> PossibleValues { get; set; }
        public override String ToString() { return Name; }

        public MethodToValidatorMappingItem()
        {
            PossibleValues = new ObservableCollection<string>();
        }
    }
}
