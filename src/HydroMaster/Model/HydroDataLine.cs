using System;
using System.Collections.Generic;

using Zenravo.Common;

namespace Zenravo.HydroMaster
{
    /// <summary>
    /// A series of one data type at one post: one value per year, kept in year order, with its
    /// average, modular coefficients Ki and coefficient of variation Cv, and the Fisher and Student
    /// statistics of its two halves. A figure that cannot be computed is NaN.
    /// Ряд одного типа данных по одному посту: одно значение на год в порядке лет, его среднее,
    /// модульные коэффициенты Ki и коэффициент вариации Cv, а также статистики Фишера и Стьюдента
    /// для двух его половин. Величина, которую нельзя вычислить, равна NaN.
    /// </summary>
    public class HydroDataLine
    {
        /// <summary>
        /// StartYear of an empty line (DateManipulator.FakeYear); with EndYear 0 it makes
        /// StartYear > EndYear, so a year loop over an empty line runs no time.
        /// StartYear пустого ряда (DateManipulator.FakeYear); вместе с EndYear = 0 даёт
        /// StartYear > EndYear, и цикл по годам пустого ряда не выполняется ни разу.
        /// </summary>
        private const int EmptyStartYear = DateManipulator.FakeYear;
        private const int EmptyEndYear = 0;

        private readonly List<HydroData> _dataLine = new List<HydroData>();
        private double _average = double.NaN;
        private double _cv = double.NaN;
        private bool _isValid = false;
        /// <summary>
        /// Number of points in the first half after DefaultDivide; -1 when not divided.
        /// Число точек первой половины после DefaultDivide; -1, если ряд не разделён.
        /// </summary>
        private int _divideIndex = -1;

        public HydroDataLine()
        {
        }

        /// <summary>
        /// The points in year order. / Точки ряда в порядке лет.
        /// </summary>
        public List<HydroData> DataLine { get => _dataLine; }

        /// <summary>
        /// Arithmetic mean of the values; NaN before Calc or for an empty line.
        /// Среднее арифметическое значений; NaN до Calc или для пустого ряда.
        /// </summary>
        public double Average { get => _average; }

        /// <summary>
        /// Cv = sqrt( Σ(Ki − 1)² / (n − 1) ) = s / Average, s the sample standard deviation with
        /// n − 1; NaN unless IsValid.
        /// Cv = sqrt( Σ(Ki − 1)² / (n − 1) ) = s / Average, где s — выборочное стандартное
        /// отклонение с n − 1; NaN, если IsValid ложно.
        /// </summary>
        public double Cv { get => _cv; }

        /// <summary>
        /// True after Calc when the line has at least two points and a finite non-zero average.
        /// Истинно после Calc, если в ряду не менее двух точек и среднее конечно и не равно нулю.
        /// </summary>
        public bool IsValid { get => _isValid; }

        public int ActualDataCount { get => _dataLine.Count; }
        public int StartYear { get => _dataLine.Count > 0 ? _dataLine[0].Year : EmptyStartYear; }
        public int EndYear { get => _dataLine.Count > 0 ? _dataLine[_dataLine.Count - 1].Year : EmptyEndYear; }

        /// <summary>
        /// Adds a point in its year order; a NaN value is not added. Clears the results of the
        /// previous Calc and DefaultDivide.
        /// Добавляет точку на её место по году; значение NaN не добавляется. Сбрасывает результаты
        /// предыдущих Calc и DefaultDivide.
        /// </summary>
        public void Add(int Year, double Value)
        {
            if (double.IsNaN(Value))
                return;
            // Years usually come in ascending order, so the search starts from the end.
            // Годы обычно идут по возрастанию, поэтому поиск начинается с конца.
            int index = _dataLine.Count;
            while (index > 0 && _dataLine[index - 1].Year > Year)
                index--;
            _dataLine.Insert(index, new HydroData(Year, Value));
            _average = double.NaN;
            _cv = double.NaN;
            _isValid = false;
            _divideIndex = -1;
            foreach (HydroData data in _dataLine)
                data.Ki = double.NaN;
        }

        /// <summary>
        /// Computes Average, each point's Ki = Value / Average, Cv and IsValid. Example: 80, 100,
        /// 120 give Average 100, Ki 0.8, 1.0, 1.2 and Cv = sqrt((0.04 + 0 + 0.04) / 2) = 0.2.
        /// Вычисляет Average, Ki = Value / Average каждой точки, Cv и IsValid. Пример: 80, 100, 120
        /// дают Average 100, Ki 0.8, 1.0, 1.2 и Cv = sqrt((0.04 + 0 + 0.04) / 2) = 0.2.
        /// </summary>
        public void Calc()
        {
            int n = _dataLine.Count;
            _average = n > 0 ? Mean(0, n) : double.NaN;
            bool averageUsable = double.IsFinite(_average) && _average != 0.0;
            double sum = 0.0;
            foreach (HydroData data in _dataLine)
            {
                data.Ki = averageUsable ? data.Value / _average : double.NaN;
                sum += (data.Ki - 1.0) * (data.Ki - 1.0);
            }
            _isValid = n >= 2 && averageUsable;
            _cv = _isValid ? Math.Sqrt(sum / (n - 1)) : double.NaN;
        }

        /// <summary>
        /// Splits the line in year order into two consecutive halves: the first n / 2 points
        /// (integer division) and the rest. Average and Ki are not changed.
        /// Делит ряд в порядке лет на две последовательные половины: первые n / 2 точек
        /// (целочисленное деление) и остальные. Average и Ki не меняются.
        /// </summary>
        public void DefaultDivide()
        {
            _divideIndex = _dataLine.Count / 2;
        }

        /// <summary>
        /// Fisher's F of the two halves: F = max(s1², s2²) / min(s1², s2²), s² = Σ(x − m)² / (n − 1).
        /// NaN before DefaultDivide, when a half has fewer than two points, or when a variance is 0.
        /// Критерий Фишера для двух половин: F = max(s1², s2²) / min(s1², s2²),
        /// s² = Σ(x − m)² / (n − 1). NaN до DefaultDivide, если в половине менее двух точек или
        /// дисперсия равна 0.
        /// </summary>
        public double FisherCoefficient()
        {
            if (!HalvesUsable(out int n1, out int n2))
                return double.NaN;
            double s1 = Variance(0, n1), s2 = Variance(n1, n2);
            if (s1 == 0.0 || s2 == 0.0)
                return double.NaN;
            return Math.Max(s1, s2) / Math.Min(s1, s2);
        }

        /// <summary>
        /// Student's t of the difference of the half means with pooled variance:
        /// t = |m1 − m2| / sqrt( sp² · (1/n1 + 1/n2) ), sp² = ((n1 − 1)s1² + (n2 − 1)s2²) / (n1 + n2 − 2).
        /// NaN before DefaultDivide, when a half has fewer than two points, or when sp² is 0.
        /// Критерий Стьюдента для разности средних половин с объединённой дисперсией:
        /// t = |m1 − m2| / sqrt( sp² · (1/n1 + 1/n2) ), sp² = ((n1 − 1)s1² + (n2 − 1)s2²) / (n1 + n2 − 2).
        /// NaN до DefaultDivide, если в половине менее двух точек или sp² равна 0.
        /// </summary>
        public double StudentCoefficient()
        {
            if (!HalvesUsable(out int n1, out int n2))
                return double.NaN;
            double sp2 = ((n1 - 1) * Variance(0, n1) + (n2 - 1) * Variance(n1, n2)) / (n1 + n2 - 2);
            if (sp2 == 0.0)
                return double.NaN;
            return Math.Abs(Mean(0, n1) - Mean(n1, n2)) / Math.Sqrt(sp2 * (1.0 / n1 + 1.0 / n2));
        }

        private bool HalvesUsable(out int n1, out int n2)
        {
            n1 = _divideIndex;
            n2 = _dataLine.Count - _divideIndex;
            return _divideIndex >= 0 && n1 >= 2 && n2 >= 2;
        }

        /// <summary>
        /// Mean of count values from start. / Среднее count значений, начиная со start.
        /// </summary>
        private double Mean(int start, int count)
        {
            double sum = 0.0;
            for (int i = start; i < start + count; i++)
                sum += _dataLine[i].Value;
            return sum / count;
        }

        /// <summary>
        /// Sample variance (n − 1) of count values from start.
        /// Выборочная дисперсия (n − 1) count значений, начиная со start.
        /// </summary>
        private double Variance(int start, int count)
        {
            double mean = Mean(start, count), sum = 0.0;
            for (int i = start; i < start + count; i++)
                sum += (_dataLine[i].Value - mean) * (_dataLine[i].Value - mean);
            return sum / (count - 1);
        }
    }
}
