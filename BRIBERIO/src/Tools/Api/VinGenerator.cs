using BRIBERIO.Tools.Js;

namespace BRIBERIO.Tools.Api
{
    public class VinGenerator
    {
        /// <summary>
        /// 33 symbols; I, O and Q are left out.
        /// </summary>
        private static readonly char[] Parts = "0123456789ABCDEFGHJKLMNPRSTUVWXYZ".ToCharArray();

        public static string Generate()
        {
            var res = new char[17];

            // Always 17 characters. No check digit is computed.
            for (var index = 0; index < 17; index++)
            {
                // The upper bound is exclusive, so the index stays within 0..32.
                var randomIndex = RandomProvider.GetRandomBetween(0, Parts.Length);
                res[index] = Parts[randomIndex];
            }

            return new string(res);
        }
    }
}
