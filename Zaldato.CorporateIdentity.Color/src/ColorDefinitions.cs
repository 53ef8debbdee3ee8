/*
 * Holds a fixed palette of WPF colors as static properties that only this class can set, all
 * filled once by the static constructor before any of them is first read.
 */
namespace Zaldato.CorporateIdentity.Color
{
    using Color = System.Windows.Media.Color;

    public static class ColorDefinitions
    {
        /// <summary>
        /// Color is a struct, so each getter returns a copy, and changing that copy leaves the
        /// stored value unchanged.
        /// </summary>
        public static Color Red { get; private set; }
        public static Color Red30 { get; private set; }
        public static Color Black { get; private set; }
        /// <summary>
        /// In each GreyN name the number equals the red channel, but green and blue can differ:
        /// Grey84 is (84, 89, 93).
        /// </summary>
        public static Color Grey25 { get; private set; }
        public static Color Grey60 { get; private set; }
        public static Color Grey84 { get; private set; }
        public static Color Grey115 { get; private set; }
        public static Color Grey143 { get; private set; }
        public static Color Grey186 { get; private set; }
        public static Color Grey217 { get; private set; }
        public static Color Grey238 { get; private set; }
        public static Color White { get; private set; }

        /// <summary>
        /// FromRgb sets alpha to 255, so every entry is fully opaque.
        /// </summary>
        static ColorDefinitions()
        {
            Red = Color.FromRgb(227, 0, 27);
            Red30 = Color.FromRgb(252, 180, 185);
            Black = Color.FromRgb(0, 0, 0);
            Grey25 = Color.FromRgb(25, 23, 25);
            Grey60 = Color.FromRgb(60, 60, 60);
            Grey84 = Color.FromRgb(84, 89, 93);
            Grey115 = Color.FromRgb(115, 121, 127);
            Grey143 = Color.FromRgb(143, 149, 154);
            Grey186 = Color.FromRgb(186, 188, 192);
            Grey217 = Color.FromRgb(217, 218, 220);
            Grey238 = Color.FromRgb(238, 238, 238);
            White = Color.FromRgb(255, 255, 255);
        }
    }
}
