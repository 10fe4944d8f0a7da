using System;
using Xunit;

namespace Zenravo.HydroMaster.Tests
{
    /// <summary>
    /// HydroDataLine and HydroDataLineComparator against figures worked out by hand.
    /// HydroDataLine и HydroDataLineComparator на значениях, посчитанных вручную.
    /// </summary>
    public class StatisticsTests
    {
        private const double Tolerance = 1e-12;

        private static HydroDataLine Line(int startYear, params double[] values)
        {
            HydroDataLine line = new HydroDataLine();
            for (int i = 0; i < values.Length; i++)
                line.Add(startYear + i, values[i]);
            return line;
        }

        [Fact]
        public void Calc_GivesAverageKiAndCv_InYearOrder()
        {
            // Added out of year order, with a NaN that must be skipped.
            HydroDataLine line = new HydroDataLine();
            line.Add(2003, 120);
            line.Add(2001, 80);
            line.Add(2002, double.NaN);
            line.Add(2002, 100);
            line.Calc();

            Assert.Equal(new[] { 2001, 2002, 2003 }, line.DataLine.ConvertAll(d => d.Year));
            Assert.Equal((2001, 2003, 3), (line.StartYear, line.EndYear, line.ActualDataCount));
            Assert.True(line.IsValid);
            Assert.Equal(100.0, line.Average, Tolerance);
            Assert.Equal(new[] { 0.8, 1.0, 1.2 }, line.DataLine.ConvertAll(d => Math.Round(d.Ki, 12)));
            // Cv = sqrt((0.2² + 0 + 0.2²) / (3 − 1)) = 0.2.
            Assert.Equal(0.2, line.Cv, Tolerance);
        }

        [Fact]
        public void EmptyAndOnePointLines_GiveNaN()
        {
            HydroDataLine empty = new HydroDataLine();
            empty.Calc();
            empty.DefaultDivide();
            Assert.True(empty.StartYear > empty.EndYear);
            Assert.Equal(0, empty.ActualDataCount);
            Assert.False(empty.IsValid);
            Assert.True(double.IsNaN(empty.Average) && double.IsNaN(empty.Cv));
            Assert.True(double.IsNaN(empty.FisherCoefficient()) && double.IsNaN(empty.StudentCoefficient()));

            HydroDataLine one = Line(1990, 50);
            one.Calc();
            one.DefaultDivide();
            Assert.Equal((1990, 1990, 1), (one.StartYear, one.EndYear, one.ActualDataCount));
            Assert.False(one.IsValid);
            Assert.Equal(50.0, one.Average);
            Assert.Equal(1.0, one.DataLine[0].Ki);
            Assert.True(double.IsNaN(one.Cv));
            Assert.True(double.IsNaN(one.FisherCoefficient()) && double.IsNaN(one.StudentCoefficient()));
        }

        [Fact]
        public void FisherAndStudent_OfHalvesThatDiffer()
        {
            // Seven points split 3 + 4: halves 1, 2, 3 (m1 = 2, s1² = 1) and 4, 6, 8, 6
            // (m2 = 6, s2² = 8/3). F = (8/3) / 1. sp² = (2·1 + 3·8/3) / 5 = 2,
            // t = |2 − 6| / sqrt(2·(1/3 + 1/4)) = 4·sqrt(6/7).
            HydroDataLine line = Line(2000, 1, 2, 3, 4, 6, 8, 6);
            line.Calc();
            Assert.True(double.IsNaN(line.FisherCoefficient()) && double.IsNaN(line.StudentCoefficient()));
            line.DefaultDivide();
            Assert.Equal(30.0 / 7.0, line.Average, Tolerance);
            Assert.Equal(8.0 / 3.0, line.FisherCoefficient(), Tolerance);
            Assert.Equal(4.0 * Math.Sqrt(6.0 / 7.0), line.StudentCoefficient(), Tolerance);

            // Halves with no spread cannot be tested.
            HydroDataLine flat = Line(2000, 5, 5, 5, 5);
            flat.Calc();
            flat.DefaultDivide();
            Assert.True(double.IsNaN(flat.FisherCoefficient()) && double.IsNaN(flat.StudentCoefficient()));
        }

        [Fact]
        public void Comparator_GivesPeriodsRegressionAndError()
        {
            // Common period 2000–2004: x = 1..5, y = 2x + 1 + e with e = 1, −1, 0, −1, 1 (Σe = 0 and
            // Σ(x − x̄)e = 0), so y = 4, 4, 7, 8, 12, a = 2, b = 1. Sxx = 10, Sxy = 20, Syy = 44:
            // R = 20 / sqrt(440), σy = sqrt(44/4) = sqrt(11), Sigma_e = sqrt(11)·sqrt(1 − 10/11) = 1.
            // The target also has 1999 (not in the analog); the analog also has 2005 and 2006.
            HydroDataLine target = Line(1999, 5, 4, 4, 7, 8, 12);
            HydroDataLine analog = Line(2000, 1, 2, 3, 4, 5, 6, 7);
            HydroDataLineComparator comparator = new HydroDataLineComparator(target, analog, true, 0.7, 6);

            Assert.True(comparator.IsValid);
            Assert.Equal((5, 2), (comparator.CommonPeriodCount, comparator.ExtraPeriodCount));
            Assert.Equal(20.0 / Math.Sqrt(440.0), comparator.R, Tolerance);
            Assert.Equal(2.0, comparator.a, Tolerance);
            Assert.Equal(1.0, comparator.b, Tolerance);
            Assert.Equal(1.0, comparator.Sigma_e, Tolerance);

            Assert.Equal(13.0, comparator.RegressionEquation(2005, true), Tolerance);
            Assert.True(double.IsNaN(comparator.RegressionEquation(2003, true)));
            Assert.Equal(9.0, comparator.RegressionEquation(2003, false), Tolerance);
            Assert.True(double.IsNaN(comparator.RegressionEquation(1999, true)));
            Assert.Equal(6.0, comparator.GetAnalogValue(2005));
            Assert.True(double.IsNaN(comparator.GetAnalogValue(1999)));

            // Swapped lines: the same R; the extra period is now the target's 1999.
            HydroDataLineComparator swapped = new HydroDataLineComparator(analog, target, true, 0.7, 6);
            Assert.Equal(comparator.R, swapped.R);
            Assert.Equal((5, 1), (swapped.CommonPeriodCount, swapped.ExtraPeriodCount));
        }

        [Fact]
        public void Comparator_WithoutComputableR_IsInvalidButCountsPeriods()
        {
            // Two common years are too few; the thresholds passed are not applied.
            HydroDataLineComparator shortPeriod = new HydroDataLineComparator(Line(2000, 1, 2), Line(2001, 3, 4, 5), true, 0.0, 0);
            Assert.False(shortPeriod.IsValid);
            Assert.Equal((1, 2), (shortPeriod.CommonPeriodCount, shortPeriod.ExtraPeriodCount));
            Assert.True(double.IsNaN(shortPeriod.R) && double.IsNaN(shortPeriod.a) && double.IsNaN(shortPeriod.b) && double.IsNaN(shortPeriod.Sigma_e));
            Assert.True(double.IsNaN(shortPeriod.RegressionEquation(2003, true)));
            Assert.Equal(5.0, shortPeriod.GetAnalogValue(2003));

            // An analog that does not vary gives no R.
            Assert.False(new HydroDataLineComparator(Line(2000, 1, 2, 3), Line(2000, 4, 4, 4), true, 0.7, 6).IsValid);

            HydroDataLineComparator none = new HydroDataLineComparator();
            Assert.False(none.IsValid);
            Assert.True(double.IsNaN(none.R) && double.IsNaN(none.RegressionEquation(2000, true)) && double.IsNaN(none.GetAnalogValue(2000)));
        }
    }
}
