using System.Linq;
using BRIBERIO.Tools.Api;
using Xunit;

namespace BRIBERIO.Tests
{
    public class DirectivesEvaluatorTests
    {
        [Fact]
        public void Steps_split_on_the_new_step_directive_and_each_evaluation_has_one_random_vin()
        {
            const string query = "fill('%RANDOM_VIN%');%NEW_STEP%%NEW_STEP%check('%RANDOM_VIN%');";

            var steps = DirectivesEvaluator.Evaluate(query);
            var again = DirectivesEvaluator.Evaluate(query);

            // The two adjacent step markers give two steps, not three.
            Assert.Equal(2, steps.Length);
            // "fill('" is 6 characters and a VIN is 17, so this takes exactly the VIN.
            var vin = steps[0].Substring(6, 17);
            Assert.Equal("fill('" + vin + "');", steps[0]);
            Assert.Equal("check('" + vin + "');", steps[1]);
            Assert.NotEqual(vin, again[0].Substring(6, 17));
        }
    }
}
