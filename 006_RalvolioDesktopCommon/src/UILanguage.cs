/*
 * Sets the app domain's default UI culture for threads from a culture name, ignoring names that
 * cannot be resolved.
 */
using System;
using System.Globalization;

namespace Ralvolio.Desktop.Common;

public static class UILanguage
{
    public static void SetDefault(string language)
    {
        // A null or unknown name throws here, leaving the previous default culture unchanged.
        try
        {
            CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.GetCultureInfo(language);
        }
        catch (Exception)
        {
        }
    }
}
