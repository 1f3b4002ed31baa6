/*
 * Sets the default UI language from the first argument, or null when none is given, and prints the
 * resulting default UI culture, which is blank when unset.
 */
using System.Globalization;
using Ralvolio.Desktop.Common;

namespace Examples
{
    /// <summary>
    /// desktop &lt;culture&gt;
    /// </summary>
    static class DesktopExample
    {
        public static int Run(string[] args)
        {
            UILanguage.SetDefault(args.FirstOrDefault());
            Console.WriteLine("default UI culture: " + CultureInfo.DefaultThreadCurrentUICulture?.Name);
            return 0;
        }
    }
}
