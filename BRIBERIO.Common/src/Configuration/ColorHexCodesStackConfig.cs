using System;

namespace BRIBERIO.Common.Configuration
{
    public class ColorHexCodesStackConfig
    {
        /// <summary>
        /// Palette for highlights. Order carries no meaning to GetRandom, which picks any index
        /// with equal chance; the array is public and writable, so entries changed at runtime
        /// affect every later pick.
        /// </summary>
        public static readonly string[] Colors =
        {
              "#e6b6b0" // ros
            , "#b0e0e6"
        
            , "#c39797"
            , "#f7f7f7" // svetlo siva 
            , "#fdf0e3"
            , "#f0e3fd"
            , "#e3e3fd"
            , "#fdfde3"
            , "#e3fdfd"
            , "#fde3e3"

            , "#e7ab34" // zuta
            , "#00ffff" // svetlo plava
            , "#fff1a9" // zuta
            , "#f9d400" // tamno zuta
            , "#eff537" // zuta
            , "#99ff99" // zelena
            , "#1aff1a" // zelena
            , "#ff99ff" // ljubicasta
            , "#cc8800" // braon
            , "#4d79ff" // plava
            , "#00ffcc" // tirkizna
            
        };

        public static string GetRandom()
        {
            // A new Random per call is seeded from the clock, so calls made close together can
            // return the same colour.
            Random r = new Random();
            // Next(Length) yields 0..Length-1, so with 21 entries any index 0 to 20 is valid.
            return ColorHexCodesStackConfig.Colors[r.Next(ColorHexCodesStackConfig.Colors.Length)];
        }
    }
}
