/*
 * Builds Unity Color values from a color plus an alpha, from 0–255 integer channels, or from a
 * six-digit hex string. It also holds a set of named colors and graph colors derived from them.
 */
using UnityEngine;

namespace TellaDor.Services.Passengers
{
    public static class Palette 
    {
        /// <summary>
        /// Keeps r, g and b, and replaces only alpha. For example, an opaque color with alpha 0.1f
        /// becomes the same hue at 10 % opacity.
        /// </summary>
        public static Color Create(Color c, float alpha)
        {
            return new Color(c.r,c.g,c.b, alpha);
        }
        
        /// <summary>
        /// Divides each channel by 255, so 255 maps to 1.0 and 51 maps to 0.2. Alpha is left at
        /// Color's default for the three-argument constructor.
        /// </summary>
        public static Color Create(int r, int g, int b)
        {
            return new Color(r/255.0f,g/255.0f,b/255.0f);
        }

        /// <summary>
        /// Reads exactly the first six characters as three two-digit base-16 pairs. For example,
        /// "ff8000" gives 255, 128 and 0. A leading '#' or a string shorter than six characters
        /// makes Substring or Convert throw.
        /// </summary>
        public static Color Create(string hexadecimal)
        {
            int r = System.Convert.ToInt32(hexadecimal.Substring(0, 2), 16);
            int g = System.Convert.ToInt32(hexadecimal.Substring(2, 2), 16);
            int b = System.Convert.ToInt32(hexadecimal.Substring(4, 2), 16);

            return Create(r, g, b);
        }
            
            
        /// <summary>
        /// Static initializers run in textual order, so these fields must stay above the Graph
        /// region that reads them. If they were moved below, the Graph region would copy default
        /// all-zero colors.
        /// </summary>
        public static Color DarkSlateGray = Create(47,72,88);
        public static Color TealBlue = Create(51,101,138);
        public static Color DrakSkyBlue = Create(134,187,216);
        public static Color Saffron = Create(246,174,45);
        public static Color GiantsOrange = Create(242,100,25);
        public static Color Amazonite = Create(0,185,174);
        public static Color TyrianPurple = Create(95,15,64);
        public static Color Ube = Create(119,121,206);
        public static Color Aquamarine = Create(115,251,211);
        public static Color Tulip = Create(254,147,140);
        public static Color OldSilver = Create(130,132,137);
        public static Color DarkCerulean = Create(27,64,121);
        public static Color KellyGreen = Create("3fb509");
        public static Color Dandelion = Create("f2ee2e");
        public static Color RedPigment = Create("f21a13");

        #region Graph
        
        /// <summary>
        /// Color is a struct, so this copies OldSilver's value at type initialization. Reassigning
        /// OldSilver later does not change Connection.
        /// </summary>
        public static Color Connection = OldSilver;
        public static Color Node = Ube;
        /// <summary>
        /// Three colors at 10 % alpha, built from the hex-defined colors above.
        /// </summary>
        public static Color[] Place = {Create(KellyGreen, 0.1f), Create(Dandelion, 0.1f), Create(RedPigment, 0.1f)};
            
        #endregion
    }
}
