using System;
using System.Collections.Generic;

namespace Zenravo.HydroMaster
{
    /// <summary>
    /// Compares a target line (y) with an analog line (x): the common period (years where both
    /// have a value), the extra period (years where only the analog has a value), the Pearson R over
    /// the common period and the regression y = a·x + b with its standard error Sigma_e. Everything
    /// is computed in the constructor. The MinR and MinCommonPeriod thresholds are tested by the
    /// callers, not here.
    /// Сравнение целевого ряда (y) с рядом-аналогом (x): общий период (годы, где есть значения в
    /// обоих рядах), дополнительный период (годы, где значение есть только у аналога), коэффициент
    /// корреляции Пирсона R за общий период и регрессия y = a·x + b с её стандартной ошибкой
    /// Sigma_e. Всё вычисляется в конструкторе. Пороги MinR и MinCommonPeriod проверяют вызывающие,
    /// а не этот класс.
    /// </summary>
    public class HydroDataLineComparator
    {
        private readonly HashSet<int> _targetYears = new HashSet<int>();
        private readonly Dictionary<int, double> _analogValues = new Dictionary<int, double>();
        private readonly int _commonPeriodCount = 0;
        private readonly int _extraPeriodCount = 0;
        private readonly double _r = double.NaN;
        private readonly double _a = double.NaN;
        private readonly double _b = double.NaN;
        private readonly double _sigma_e = double.NaN;
        private readonly bool _isValid = false;

        /// <summary>
        /// An empty comparison: R, a, b and Sigma_e are NaN, the counts 0 and IsValid false.
        /// Пустое сравнение: R, a, b и Sigma_e равны NaN, счётчики 0, IsValid ложно.
        /// </summary>
        public HydroDataLineComparator()
        {
        }

        /// <summary>
        /// Compares Target (y) with Analog (x). With CalcRegression false only the periods and R
        /// are computed, and a, b and Sigma_e stay NaN. MinR and MinCommonPeriod are not applied:
        /// the callers compare R and CommonPeriodCount with them.
        /// Сравнивает Target (y) с Analog (x). При CalcRegression = false вычисляются только периоды
        /// и R, а a, b и Sigma_e остаются NaN. MinR и MinCommonPeriod не применяются: вызывающие
        /// сами сравнивают с ними R и CommonPeriodCount.
        /// </summary>
        public HydroDataLineComparator(HydroDataLine Target, HydroDataLine Analog, bool CalcRegression, double MinR, int MinCommonPeriod)
        {
            foreach (HydroData data in Target.DataLine)
                _targetYears.Add(data.Year);
            foreach (HydroData data in Analog.DataLine)
                _analogValues[data.Year] = data.Value;

            // The common period is walked in year order, so (A, B) and (B, A) sum the same terms in
            // the same order and give the same R.
            // Общий период обходится в порядке лет, поэтому (A, B) и (B, A) складывают одни и те же
            // слагаемые в одном порядке и дают одинаковый R.
            List<double> x = new List<double>();
            List<double> y = new List<double>();
            foreach (HydroData data in Target.DataLine)
                if (_analogValues.TryGetValue(data.Year, out double analogValue))
                {
                    x.Add(analogValue);
                    y.Add(data.Value);
                }
            _commonPeriodCount = x.Count;
            foreach (int year in _analogValues.Keys)
                if (!_targetYears.Contains(year))
                    _extraPeriodCount++;

            int n = _commonPeriodCount;
            if (n < 3)
                return;
            double meanX = 0.0, meanY = 0.0;
            for (int i = 0; i < n; i++)
            {
                meanX += x[i];
                meanY += y[i];
            }
            meanX /= n;
            meanY /= n;
            double sxx = 0.0, syy = 0.0, sxy = 0.0;
            for (int i = 0; i < n; i++)
            {
                sxx += (x[i] - meanX) * (x[i] - meanX);
                syy += (y[i] - meanY) * (y[i] - meanY);
                sxy += (x[i] - meanX) * (y[i] - meanY);
            }
            if (sxx == 0.0 || syy == 0.0)
                return;

            _isValid = true;
            _r = sxy / Math.Sqrt(sxx * syy);
            if (CalcRegression)
            {
                // a = R·σy/σx (slope), b = ȳ − a·x̄ (intercept), Sigma_e = σy·sqrt(1 − R²) with σy
                // taken with n − 1: the standard error of the estimated target value, in target units.
                // a = R·σy/σx (наклон), b = ȳ − a·x̄ (свободный член), Sigma_e = σy·sqrt(1 − R²), σy
                // с n − 1: стандартная ошибка восстановленного значения в единицах целевого ряда.
                _a = sxy / sxx;
                _b = meanY - _a * meanX;
                _sigma_e = Math.Sqrt(syy / (n - 1)) * Math.Sqrt(Math.Max(0.0, 1.0 - _r * _r));
            }
        }

        /// <summary>
        /// True when R is computable: at least three common years and non-zero variance of both
        /// lines over them.
        /// Истинно, если R вычислим: не менее трёх общих лет и ненулевая дисперсия обоих рядов за них.
        /// </summary>
        public bool IsValid { get => _isValid; }
        public int CommonPeriodCount { get => _commonPeriodCount; }
        public int ExtraPeriodCount { get => _extraPeriodCount; }
        public double R { get => _r; }
        public double a { get => _a; }
        public double b { get => _b; }
        public double Sigma_e { get => _sigma_e; }

        /// <summary>
        /// a·x(Year) + b, where x(Year) is the analog's value; NaN when not IsValid, when the analog
        /// has no value in Year, or, with OnlyExtraPeriod, when the target already has one.
        /// a·x(Year) + b, где x(Year) — значение аналога; NaN, если IsValid ложно, если у аналога нет
        /// значения в Year или, при OnlyExtraPeriod, если у целевого ряда оно уже есть.
        /// </summary>
        public double RegressionEquation(int Year, bool OnlyExtraPeriod)
        {
            if (!_isValid || (OnlyExtraPeriod && _targetYears.Contains(Year)))
                return double.NaN;
            return _a * GetAnalogValue(Year) + _b;
        }

        /// <summary>
        /// The analog's value in Year, NaN if it has none. / Значение аналога в Year, NaN, если его нет.
        /// </summary>
        public double GetAnalogValue(int Year)
        {
            return _analogValues.TryGetValue(Year, out double value) ? value : double.NaN;
        }
    }
}
