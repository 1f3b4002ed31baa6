/*
 * Immutable RGB color value plus a static palette of named colors. The palette fields are created
 * once when Colors is first used and are shared read-only values.
 */
namespace Ralvolio.Core
{
    /// <summary>
    /// The components are plain ints with no range check, so the constructor accepts any int,
    /// though every palette entry lies within 0 to 255.
    /// </summary>
    public readonly struct Color
    {
        public int R { get; }
        public int G { get; }
        public int B { get; }

        public Color(int R, int G, int B)
        {
            this.R = R;
            this.G = G;
            this.B = B;
        }
    }

    public static class Colors
    {
        public static readonly Color RalvolioRed = new Color(171, 35, 40);    
        public static readonly Color RalvolioRedLight = new Color(240, 148, 145);    
        public static readonly Color RalvolioRedLighter = new Color(245, 202, 191);

        public static readonly Color RedDark = new Color(150, 0, 0);    

        /// <summary>
        /// Leading zeros such as 000 or 096 are ordinary decimal literals in C#, not octal, so 096
        /// is ninety-six.
        /// </summary>
        public static readonly Color Black = new Color(000, 000, 000);
        public static readonly Color White = new Color(255, 255, 255);
        public static readonly Color Gray = new Color(096, 096, 096);
        public static readonly Color GrayMedium = new Color(143, 143, 143);
        public static readonly Color GrayLight = new Color(191, 191, 191);
        public static readonly Color GrayLighter = new Color(240, 240, 240);

        public static readonly Color Green = new Color(161, 192, 87);
        public static readonly Color GreenDark = new Color(85, 150, 47);
        public static readonly Color Yellow = new Color(251, 208, 70);
        public static readonly Color Orange = new Color(222, 141, 000);
        public static readonly Color Lilac = new Color(193, 141, 191);
        public static readonly Color BusinessBlue = new Color(034, 050, 110);
        public static readonly Color BusinessBlueLight = new Color(108, 172, 228);
        /// <summary>
        /// The components match SmartBlueLighter (185, 217, 235), so the two values compare equal
        /// through the struct's default Equals.
        /// </summary>
        public static readonly Color BusinessBlueLighter = new Color(185, 217, 235);
        public static readonly Color SmartBlue = new Color(041, 143, 194);
        public static readonly Color SmartBlueMedium = new Color(86, 183, 230);
        public static readonly Color SmartBlueLight = new Color(141, 200, 232);
        public static readonly Color SmartBlueLighter = new Color(185, 217, 235);

        public static readonly Color PointlineGreen = new Color(000, 109, 104);
        public static readonly Color PointlineGreenLight = new Color(132, 206, 195);
        public static readonly Color PointlineGreenLighter = new Color(181, 227, 216);
    }
}
