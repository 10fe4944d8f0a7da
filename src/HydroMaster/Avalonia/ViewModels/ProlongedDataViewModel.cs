/*
 * Row model for one prolonged year. The value and its absolute error are held as doubles; the
 * value is exposed as editable text and the errors as read-only text computed on each read.
 * ProlongedValue follows the same empty-to-NaN and parse-or-ignore rules as the other row models.
 */
using Zenravo.Common.StringHandle;
using ReactiveUI;
using System;

using Evaluations = Zenravo.Common.Evaluations;
using Strings = Zenravo.Common.StringHandle.Strings;
using NITypes = Zenravo.Common.DataTypes;

namespace Zenravo.HydroMaster.Avalonia.ViewModels
{
    public class ProlongedDataViewModel : ViewModelBase
    {
        private int _year;
        /// <summary>
        /// Starts at 0 rather than NaN, so until it is set ErrorPercent reads "00.00".
        /// </summary>
        private double _prolongedValue;
        private double _error;
        public int Year
        {
            get => _year;
            set
            {
                this.RaiseAndSetIfChanged(ref _year, value);
            }
        }
        public string ProlongedValue
        {
            get
            {
                return Strings.GetStringFromDouble(_prolongedValue, Evaluations.GetDesiredTolerance(_prolongedValue, Resource.DesiredCapacity));
            }
            set
            {
                if (value == string.Empty)
                    this.RaiseAndSetIfChanged(ref _prolongedValue, double.NaN);
                else
                {
                    NITypes.LogicDouble logicDouble = Evaluations.GetLogicDouble(value);
                    if (logicDouble.Flag == true)
                        this.RaiseAndSetIfChanged(ref _prolongedValue, logicDouble.Value);
                }
            }
        }
        public double Error
        {
            get => _error;
            set
            {
                this.RaiseAndSetIfChanged(ref _error, value);
            }
        }
        public string ErrorAbs
        {
            get
            {
                return Strings.GetStringFromDouble(Error, Evaluations.GetDesiredTolerance(_error, Resource.DesiredCapacity));
            }
        }
        public string ErrorPercent
        {
            get
            {
                // NaN yields empty text, and zero yields "00.00" before the division, which would
                // otherwise give Infinity or NaN. Example: Error -3 with value 60 gives -3 * 100 /
                // 60 = -5, rounded to -5.00, taken as absolute 5, then formatted with "00.00".
                if (double.IsNaN(_prolongedValue))
                    return string.Empty;
                if (_prolongedValue == 0d)
                    return "00.00";

                return Strings.GetStringFromDouble(Math.Abs(Math.Round(Error * 100 / _prolongedValue, 2)), "00.00");
            }
        }
    }
}
