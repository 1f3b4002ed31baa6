/*
 * SetDefault sets the process-wide default UI culture; an unknown culture name or null is ignored
 * and leaves the earlier setting in place.
 */
using System.Globalization;
using Ralvolio.Desktop.Common;

namespace Ralvolio.Desktop.Common.Tests
{
    public class UILanguageTests
    {
        [Fact]
        public void SetDefaultChangesUICultureAndKeepsItForUnknownNames()
        {
            UILanguage.SetDefault("fr-CH");
            Assert.Equal("fr-CH", CultureInfo.DefaultThreadCurrentUICulture!.Name);

            UILanguage.SetDefault("not a culture!");
            UILanguage.SetDefault(null!);
            Assert.Equal("fr-CH", CultureInfo.DefaultThreadCurrentUICulture!.Name);
        }
    }
}
