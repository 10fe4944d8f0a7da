using System;
using Xunit;

namespace Zenravo.HydroMaster.Tests
{
    /// <summary>
    /// The app's texts and the post code rule.
    /// Тексты программы и правило кода поста.
    /// </summary>
    public class ResourceTests
    {
        /// <summary>
        /// Every text key (all but the eight Icon_ pictures) has a text without an underscore,
        /// which Avalonia would read as an access key.
        /// У каждого текстового ключа есть текст без подчёркивания.
        /// </summary>
        [Theory]
        [InlineData("ru")]
        [InlineData("en")]
        public void EveryTextKeyHasTextWithoutUnderscore(string Language)
        {
            string Saved = Zenravo.Common.Resource.CurrentLanguage;
            Zenravo.Common.Resource.CurrentLanguage = Language;
            try
            {
                foreach (Resource.Key Key in Enum.GetValues<Resource.Key>())
                {
                    string Name = Key.ToString();
                    if (Name.StartsWith("Icon_") && !Name.EndsWith("_ToolTip"))
                    {
                        continue;
                    }
                    string Text = Resource.Text(Key);
                    Assert.False(string.IsNullOrWhiteSpace(Text), Name);
                    Assert.DoesNotContain("_", Text);
                }
            }
            finally
            {
                Zenravo.Common.Resource.CurrentLanguage = Saved;
            }
        }

        [Theory]
        [InlineData(" 12345 ", true, "12345")]
        [InlineData("1234", false, "1234")]
        [InlineData("12a45", false, "12a45")]
        public void HydroPostCodeIsValidAcceptsOnlyFiveDigits(string Code, bool Expected, string ExpectedCode)
        {
            Assert.Equal(Expected, HydroDictionaries.HydroPostCodeIsValid(Code, out string Normalized));
            Assert.Equal(ExpectedCode, Normalized);
        }
    }
}
