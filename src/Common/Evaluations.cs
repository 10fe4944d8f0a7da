using Zenravo.Common.DataTypes;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Zenravo.Common
{
    /// <summary>
    /// Parsing and numeric helpers that report success alongside the value instead of throwing.
    /// </summary>
    public static class Evaluations
    {
        /// <summary>
        /// Возвращает логический double из строки
        /// </summary>
        /// <param name="Value">исходная строка</param>
        /// <returns>логический double</returns>
        public static LogicDouble GetLogicDouble(string Value)
        {
            bool IsDouble = false;
            double X = 0;
            // With no default culture the result is always (false, 0).
            if (CultureManager.DefaultCulture != null)
            {
                // Rewrites the other separator as the default one first, so "3,5" and "3.5" both
                // parse as 3.5 under en-US.
                if (!double.TryParse(Value.Replace(CultureManager.GetDefaultCultureNumberAntipodeSeparator, CultureManager.GetDefaultCultureNumberDecimalSeparator),
                                     NumberStyles.Any, CultureManager.DefaultCulture, out X))
                {
                    if (CultureManager.AltCulture != null)
                    {
                        // Second try uses the untouched string in the alternative culture, for
                        // inputs the rewrite could not make valid.
                        if (!double.TryParse(Value,
                                             NumberStyles.Any, CultureManager.AltCulture, out X))
                        {
                            IsDouble = false;
                            X = 0;
                        }
                        else
                        {
                            IsDouble = true;
                        }
                    }
                }
                else
                {
                    IsDouble = true;
                }
            }
            return new LogicDouble(IsDouble, X);

        }

        /// <summary>
        /// Возвращает логический int из строки
        /// </summary>
        /// <param name="Value">исходная строка</param>
        /// <returns>логический int</returns>
        public static LogicInteger GetLogicInteger(string Value)
        {
            bool IsInt = false;
            int i = 0;
            // Parsed with the current culture; on failure the value is reset to 0.
            if (int.TryParse(Value, out i))
            {
                IsInt = true;
            }
            else
            {
                IsInt = false;
                i = 0;
            }
            return new LogicInteger(IsInt, i);
        }


        /// <summary>
        /// Возвращает максимально большое значение в списке
        /// </summary>
        /// <param name="Values">список чисел</param>
        /// <returns>максимально большое значение</returns>
        public static double GetMax(List<double> Values)
        {
            // An empty or null list returns double.MinValue, so callers must treat that as "no
            // values".
            double _Max = double.MinValue;
            if (Values != null)
            {

                foreach (var item in Values)
                {
                    if (item > _Max)
                    {
                        _Max = item;
                    }
                }
            }

            return _Max;
        }

        /// <summary>
        /// Возвращает максимально малое значение в списке
        /// </summary>
        /// <param name="Values">список чисел</param>
        /// <returns>максимально малое значение</returns>
        public static double GetMin(List<double> Values)
        {
            // An empty or null list returns double.MaxValue, so callers must treat that as "no
            // values".
            double _Min = double.MaxValue;
            if (Values != null)
            {

                foreach (var item in Values)
                {
                    if (item < _Min)
                    {
                        _Min = item;
                    }
                }
            }

            return _Min;
        }

        /// <summary>
        /// Возвращает желаемое разрешение для данного значения.
        /// Параметр DesiredCapacity должен быть в диапазоне [1:12]. Если
        /// это условие нарушено, то функция возвращает -1.
        /// </summary>
        /// <param name="Value">исходное значение</param>
        /// <param name="DesiredCapacity">желаемое разрешение</param>
        /// <returns>количество знаков после запятой для обеспечения DesiredCapacity</returns>
        public static int GetDesiredTolerance(double Value, int DesiredCapacity)
        {
            // Non-short-circuit | is fine here since every operand is a plain comparison without
            // side effects.
            if ((double.IsNaN(Value)) | (DesiredCapacity < 1) | (DesiredCapacity > 12))
            {
                return -1;
            }
            else
            {
                if (Value < 0)
                {
                    Value = Math.Abs(Value);
                }
                // Zero has no leading digit, so all remaining digits go after the point: capacity
                // 4 gives 3.
                if (Value == 0)
                {
                    return DesiredCapacity - 1;
                }
                else
                {
                    // Counts decimal places needed to show DesiredCapacity significant digits.
                    // Example: 0.0123 with capacity 3 scales to 12.3 then 123, giving 4.
                    double _CheckValue = Math.Pow(10, DesiredCapacity - 1);
                    int _Tolerance = 0;
                    while (Value < _CheckValue)
                    {
                        Value = Value * 10;
                        _Tolerance++;
                    }
                    return _Tolerance;
                }
            }
        }
    }
}
