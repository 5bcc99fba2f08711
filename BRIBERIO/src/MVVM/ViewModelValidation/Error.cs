/*
 * Pairs a property name with its validation message. A default value means valid.
 */
namespace BRIBERIO.MVVM.ViewModelValidation
{
    public struct Error
    {

        public string Name { get; set; }
        public string ErrorMessage { get; set; }

    }
}
