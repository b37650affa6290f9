/*
 * Checks that Utilities.GetArrayFromCommaSeparated parses numbers independently of the current
 * culture, with both the default and a custom separator.
 */
using System.Globalization;
using Bellaria;
using Xunit;

public class UtilitiesTests
{
    [Fact]
    public void TypedArraysUseTheInvariantCulture()
    {
        CultureInfo old = CultureInfo.CurrentCulture;
        // de-DE uses a comma as decimal mark, so culture-dependent parsing would misread "1.5";
        // the finally block restores the previous culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Assert.Equal(new[] { 1.5f, 2f }, Utilities.GetArrayFromCommaSeparated<float>("1.5,2"));
            Assert.Equal(new[] { 3, 4 }, Utilities.GetArrayFromCommaSeparated<int>("3;4", ';'));
        }
        finally { CultureInfo.CurrentCulture = old; }
    }
}
