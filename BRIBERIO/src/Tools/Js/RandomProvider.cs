using System;
using System.Security.Cryptography;

namespace BRIBERIO.Tools.Js
{
    public static class RandomProvider
    {
        private static readonly RNGCryptoServiceProvider CryptoServiceProvider = new RNGCryptoServiceProvider();

        /// <summary>
        /// Returns a value in [min, max). With min 0 and max 33, the ratio stays below 1, so the
        /// largest result is 32.
        /// </summary>
        public static int GetRandomBetween(int min, int max)
        {
            var sample = uint.MaxValue;
            
            // uint.MaxValue is redrawn so the ratio never reaches 1 and max is never returned.
            while (sample == uint.MaxValue)
            {
                var data = new byte[4];
                CryptoServiceProvider.GetBytes(data);
                sample = BitConverter.ToUInt32(data, 0);
            }

            return (int) (min + (max - min) * (sample / (double) uint.MaxValue));
        }
    }
}
