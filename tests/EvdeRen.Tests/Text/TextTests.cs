/*
 * Switches the process-wide text language between English and Russian. It checks the texts, the
 * short date format and the decimal separator, and always resets to "default" afterwards so later
 * tests read the default texts.
 */
using EvdeRen.Data;
using Xunit;

namespace EvdeRen.Tests.Localization
{
    // Text is process-wide: switching it must not overlap other tests that read texts.
    [CollectionDefinition(nameof(TextTests), DisableParallelization = true)]
    public class TextCollection
    {
    }

    [Collection(nameof(TextTests))]
    public class TextTests
    {
        [Fact]
        public void SwitchingTheLanguageChangesTextsAndDateFormat()
        {
            // Day 25 is greater than 12, so day and month cannot be confused: the date reads
            // "3/25/2024" in English and "25.03.2024" in Russian.
            var date = new DateTime(2024, 3, 25);
            try
            {
                Text.Init("en", string.Empty);
                Assert.Equal("Yes", Text.Current.Yes);
                Assert.Equal("3/25/2024", date.ToString("d", Text.CurrentCultureInfo));

                Text.Init("ru", string.Empty);

                Assert.Equal("ru", Text.Language);
                Assert.Equal("Да", Text.Current.Yes);
                Assert.Equal("25.03.2024", date.ToString("d", Text.CurrentCultureInfo));
                Assert.Equal(",", Text.CurrentNumberFormat.NumberDecimalSeparator);
            }
            finally
            {
                Text.Init("default", string.Empty);
            }
        }
    }
}
