/*
 * Holds one year's row of the difference integral curve table: the observed value taken from a
 * HydroDataSerie, plus four computed columns. Each value is stored as a double and shown to the
 * grid as formatted text. All five text properties work the same way: the getter formats the
 * double with a precision from Evaluations.GetDesiredTolerance, an empty string stores NaN, and
 * other text is kept only when Evaluations.GetLogicDouble reports success. The computed columns
 * start as NaN until they are set.
 */
using Zenravo.Common;
using Zenravo.Common.DataTypes;
using Zenravo.Common.StringHandle;
using ReactiveUI;

namespace Zenravo.HydroMaster.Avalonia.ViewModels
{
    public class DifferenceIntegralCurveViewModel : ViewModelBase
    {
        /// <summary>
        /// Rows whose observed value is NaN start unselected, so only years that have data start
        /// out checked.
        /// </summary>
        public DifferenceIntegralCurveViewModel(HydroDataSerie ObservedDataSerie, int DataTypeIndex)
        {
            this.Year = ObservedDataSerie.Year;
            this._actualValue = ObservedDataSerie.GetSpecifiedValue(DataTypeIndex);
            if (double.IsNaN(this._actualValue)) { Selected = false; }
            else { Selected = true; }
            // Assigning empty strings goes through the setters and stores NaN in the four computed
            // columns, rather than leaving them at the default 0.
            Ki = string.Empty;
            KiMinus1 = string.Empty;
            SumKiMinus1 = string.Empty;
            SumKiMinus1Cv = string.Empty;
        }

        private bool _selected;
        public bool Selected { get => _selected; set => this.RaiseAndSetIfChanged(ref _selected, value); }

        private int _year;
        public int Year { get => _year; set => this.RaiseAndSetIfChanged(ref _year, value); }

        private double _actualValue;
        public string ActualValue
        {
            // The precision is derived from the value itself, so the number of digits shown can
            // differ from row to row.
            get { return Strings.GetStringFromDouble(_actualValue, Evaluations.GetDesiredTolerance(_actualValue, Resource.DesiredCapacity)); }
            set
            {
                // Clearing the cell stores NaN without trying to parse anything.
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _actualValue, double.NaN); return; }
                var Result = Evaluations.GetLogicDouble(value);
                // Text that GetLogicDouble rejects is ignored: the previous value stays and no
                // change notification is raised.
                if (Result.Flag) { this.RaiseAndSetIfChanged(ref _actualValue, Result.Value); }
            }
        }
        /// <summary>
        /// Gives calculations the raw double without a round trip through the formatted string.
        /// </summary>
        public double GetActualValue { get { return _actualValue; } }

        private double _ki;
        public string Ki
        {
            get { return Strings.GetStringFromDouble(_ki, Evaluations.GetDesiredTolerance(_ki, Resource.DesiredCapacity)); }
            set
            {
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _ki, double.NaN); return; }
                var Result = Evaluations.GetLogicDouble(value);
                if (Result.Flag) { this.RaiseAndSetIfChanged(ref _ki, Result.Value); }
            }
        }

        private double _kiMinus1;
        public string KiMinus1 {
            get { return Strings.GetStringFromDouble(_kiMinus1, Evaluations.GetDesiredTolerance(_kiMinus1, Resource.DesiredCapacity)); }
            set
            {
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _kiMinus1, double.NaN); return; }
                var Result = Evaluations.GetLogicDouble(value);
                if (Result.Flag) { this.RaiseAndSetIfChanged(ref _kiMinus1, Result.Value); }
            }
        }

        private double _sumKiMinus1;
        public string SumKiMinus1
        {
            get { return Strings.GetStringFromDouble(_sumKiMinus1, Evaluations.GetDesiredTolerance(_sumKiMinus1, Resource.DesiredCapacity)); }
            set
            {
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _sumKiMinus1, double.NaN); return; }
                var Result = Evaluations.GetLogicDouble(value);
                if (Result.Flag) { this.RaiseAndSetIfChanged(ref _sumKiMinus1, Result.Value); }
            }
        }

        private double _sumKiMinus1Cv;
        public string SumKiMinus1Cv
        {
            get { return Strings.GetStringFromDouble(_sumKiMinus1Cv, Evaluations.GetDesiredTolerance(_sumKiMinus1Cv, Resource.DesiredCapacity)); }
            set
            {
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _sumKiMinus1Cv, double.NaN); return; }
                var Result = Evaluations.GetLogicDouble(value);
                if (Result.Flag) { this.RaiseAndSetIfChanged(ref _sumKiMinus1Cv, Result.Value); }
            }
        }
    }
}
