/*
 * Pairs a validator id with the Validator object it refers to.
 */
namespace BRIBERIO.Model
{
    public class ValidatorContext
    {
        public string ValidatorId { get; set; }

        public Validator Validator { get; set; }
    }
}
