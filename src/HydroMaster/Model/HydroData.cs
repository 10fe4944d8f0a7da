namespace Zenravo.HydroMaster
{
    /// <summary>
    /// One point of a HydroDataLine: the year, the value and its modular coefficient Ki.
    /// Одна точка ряда HydroDataLine: год, значение и его модульный коэффициент Ki.
    /// </summary>
    public class HydroData
    {
        private readonly int _year;
        private readonly double _value;
        private double _ki = double.NaN;

        public HydroData(int Year, double Value)
        {
            _year = Year;
            _value = Value;
        }

        public int Year { get => _year; }
        public double Value { get => _value; }

        /// <summary>
        /// Ki = Value / Average of the line, set by HydroDataLine.Calc; NaN before Calc or when the
        /// average is zero or unknown.
        /// Ki = Value / Average ряда, задаётся в HydroDataLine.Calc; NaN до Calc или когда среднее
        /// равно нулю или не определено.
        /// </summary>
        public double Ki { get => _ki; internal set => _ki = value; }
    }
}
