/*
 * Pairs each Common formatter with its parser or inverse and asserts fixed input and output pairs,
 * so a change in either side of a round trip shows up here. The tests call static helpers only and
 * share no state.
 */
using System;
using Xunit;
using Zenravo.Common;
using Zenravo.Common.StringHandle;

namespace Zenravo.HydroMaster.Tests
{
    /// <summary>
    /// The Common rules the grids and files rest on: number text, file types, line splitting, dates.
    /// </summary>
    public class CommonTests
    {
        /// <summary>
        /// In these cases capacity acts as a count of significant digits for nonzero values (12.345
        /// gives "12.3", 0.0123 keeps "0.0123"), while zero with capacity 4 expects "0.000".
        /// </summary>
        [Theory]
        [InlineData(12.345, 3, "12.3")]
        [InlineData(0.0123, 3, "0.0123")]
        [InlineData(-1500.4, 3, "-1500")]
        [InlineData(0.0, 4, "0.000")]
        public void NumberTextFollowsToleranceAndReadsBack(double value, int capacity, string expected)
        {
            // The tolerance is derived from the value itself, so one capacity gives different
            // decimal counts for different magnitudes.
            string text = Strings.GetStringFromDouble(value, Evaluations.GetDesiredTolerance(value, capacity));

            Assert.Equal(expected, text);
            // The shown text must parse back (Flag true) to exactly the invariant-culture value of
            // the expected string.
            var back = Evaluations.GetLogicDouble(text);
            Assert.True(back.Flag);
            Assert.Equal(double.Parse(expected, System.Globalization.CultureInfo.InvariantCulture), back.Value);
        }

        [Fact]
        public void NaNAndNoValueGiveEmptyTextAndFullPrecisionRoundTrips()
        {
            // NaN and the integer -1 both stand for no value and must render as empty text; empty
            // text then parses with Flag false.
            Assert.Equal(string.Empty, Strings.GetStringFromDouble(double.NaN, Evaluations.GetDesiredTolerance(double.NaN, 3)));
            Assert.Equal(string.Empty, Strings.GetStringFromDouble(double.NaN));
            Assert.Equal(string.Empty, Strings.GetStringFromInteger(-1, true));
            Assert.Equal(string.Empty, (-1).GetStringFromInteger(true));
            Assert.Equal("1234567", Strings.GetStringFromInteger(1234567, true));
            Assert.False(Evaluations.GetLogicDouble(string.Empty).Flag);

            // Without a tolerance, the formatter must keep enough digits for this value to read
            // back exactly.
            double value = 1234567.0123456789;
            Assert.Equal(value, Evaluations.GetLogicDouble(Strings.GetStringFromDouble(value)).Value);
            // A decimal comma parses like a dot.
            Assert.Equal(3.5, Evaluations.GetLogicDouble("3,5").Value);
        }

        [Fact]
        public void String2ArrayAlwaysGivesTheAskedCount()
        {
            // Missing fields are padded with "" and extra ones dropped, so callers can index by
            // position without checking length.
            Assert.Equal(new[] { "12", "05", "" }, Strings.String2Array("12.05", '.', 3));
            Assert.Equal(new[] { "1", "2" }, Strings.String2Array("1.2.3", '.', 2));
            // Trailing entries that are empty or hold only separators and spaces are removed;
            // separators inside "a;b" stay.
            Assert.Equal(new[] { "a;b", "x" }, Strings.ExcludeEndSpaces(new[] { "a;b", "x", " ; ;", "" }, ';'));
        }

        [Theory]
        [InlineData("/data/base.HMDB", FileType.HMDB)]
        [InlineData("/data/base.xml", FileType.XML)]
        [InlineData("/data/base", FileType.NO_EXT)]
        [InlineData("/data.v2/base.foo", FileType.UNKNOWN)]
        public void FileExtensionGivesFileType(string path, FileType expected)
        {
            // The last case expects UNKNOWN: only the final dot in the file name counts, so the
            // dot in the folder name does not.
            Assert.Equal(expected, FilePickerFileTypeFactory.GetFileType(Strings.GetFileExtension(path)));
        }

        [Fact]
        public void DatesParseOrFallBackToFakeDate()
        {
            Assert.Equal(new DateTime(2020, 3, 5), DateManipulator.GetDateFromYearAndMonthAndDay("2020.03.05"));
            Assert.Equal(new DateTime(1999, 12, 31), DateManipulator.GetDateFromMonthAndDay("12.31", 1999));
            Assert.Equal(new DateTime(1999, 7, 1), DateManipulator.GetDateFromMonth("7", 1999, 1));
            // An impossible date (February 31) or a missing day part yields FakeDate instead of
            // throwing.
            Assert.Equal(DateManipulator.FakeDate, DateManipulator.GetDateFromMonthAndDay("02.31", 2001));
            Assert.Equal(DateManipulator.FakeDate, DateManipulator.GetDateFromYearAndMonthAndDay("2020.03"));
            Assert.Equal(DateManipulator.FakeDate, DateManipulator.GetDateFromMonth("x", 1999, 1));
            // FakeDate formats back to empty text, matching the no-value convention for numbers.
            Assert.Equal(string.Empty, DateManipulator.GetYearAndMonthAndDayFromDate(DateManipulator.FakeDate));
        }
    }
}
