/*
 * Two row models for the prolongation dialog: one row per candidate analog station, and one row
 * per year of the target station's series. Numeric fields are kept as doubles but exposed to the
 * grid as strings. These are formatted through GetStringFromDouble with a precision from
 * GetDesiredTolerance, and parsed back through GetLogicDouble; an empty string clears a field to
 * NaN. Parallel Get... properties return the raw doubles. A year row learns its observed target
 * value at construction, and its error percentage picks a red or black brush against the maximum
 * relative error passed in then.
 */
using Avalonia.Controls;
using Avalonia.Metadata;
using System;
using ReactiveUI;

using NITypes = Zenravo.Common.DataTypes;
using NIEvaluations = Zenravo.Common.Evaluations;
using NIStrings = Zenravo.Common.StringHandle.Strings;

namespace Zenravo.HydroMaster.Avalonia.ViewModels
{
    public class ProlongDataActionAnalogPostListViewModel : ViewModelBase
    {
        private Guid _id;
        private bool _selected;
        private String _code = string.Empty;
        private String _postName = string.Empty;
        private double _drainageArea = double.NaN;
        private double _r = double.NaN;
        private int _commonObservationPeriod;
        private int _extraPeriod;
        /// <summary>
        /// Placeholder shown until SetRegressionEquation receives coefficients; that method
        /// restores the same text when both coefficients are NaN.
        /// </summary>
        private string _regressionEquation = "y = ax + b";
        private string _fontWeight = string.Empty;

        public Guid Id { get => _id; set => this.RaiseAndSetIfChanged(ref _id, value); }
        public Boolean Selected { get => _selected; set => this.RaiseAndSetIfChanged(ref _selected, value); }
        public String Code
        {
            get
            {
                return _code;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _code, value);
            }
        }
        public String PostName
        {
            get
            {
                return _postName;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _postName, value);
            }
        }
        public String DrainageArea
        {
            get
            {
                return NIStrings.GetStringFromDouble(_drainageArea, NIEvaluations.GetDesiredTolerance(_drainageArea, Resource.DesiredCapacity));
            }
            // An empty string clears the area to NaN. Any other text is parsed, and when the parse
            // Flag is not true the old value is kept and no change is raised, so unparseable input
            // is ignored rather than clearing the field.
            set
            {
                if (value == string.Empty)
                    this.RaiseAndSetIfChanged(ref _drainageArea, double.NaN);
                else
                {
                    NITypes.LogicDouble logicDouble = NIEvaluations.GetLogicDouble(value);
                    if (logicDouble.Flag == true)
                        this.RaiseAndSetIfChanged(ref _drainageArea, logicDouble.Value);
                }
            }
        }
        public String R
        {
            get
            {
                return NIStrings.GetStringFromDouble(_r, NIEvaluations.GetDesiredTolerance(_r, Resource.DesiredCapacity));
            }
            // Same empty-or-parse rules as DrainageArea.
            set
            {
                if (value == string.Empty)
                    this.RaiseAndSetIfChanged(ref _r, double.NaN);
                else
                {
                    NITypes.LogicDouble logicDouble = NIEvaluations.GetLogicDouble(value);
                    if (logicDouble.Flag == true)
                        this.RaiseAndSetIfChanged(ref _r, logicDouble.Value);
                }
            }
        }
        /// <summary>
        /// Raw correlation, NaN when unknown, for code that needs the number rather than the
        /// formatted text.
        /// </summary>
        public double GetR { get => _r; }
        public int CommonObservationPeriod
        {
            get
            {
                return _commonObservationPeriod;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _commonObservationPeriod, value);
            }
        }
        public int ExtraPeriod
        {
            get
            {
                return _extraPeriod;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _extraPeriod, value);
            }
        }
        public string RegressionEquation { get => _regressionEquation; set => this.RaiseAndSetIfChanged(ref _regressionEquation, value); }

        /// <summary>
        /// Builds "y = &lt;a&gt;x + &lt;b&gt;" with each coefficient formatted at its own
        /// tolerance. Only when both coefficients are NaN does it fall back to the template; if
        /// just one is NaN, that NaN goes to the formatter like any other number.
        /// </summary>
        public void SetRegressionEquation(double a, double b)
        {
            if (double.IsNaN(a) && double.IsNaN(b))
                RegressionEquation = "y = ax + b";
            else
                RegressionEquation = "y = " +
                    NIStrings.GetStringFromDouble(a,
                    NIEvaluations.GetDesiredTolerance(a, Resource.DesiredCapacity)) + "x + " +
                    NIStrings.GetStringFromDouble(b,
                    NIEvaluations.GetDesiredTolerance(b, Resource.DesiredCapacity));
        }
        public string FontWeight { get => _fontWeight; set => this.RaiseAndSetIfChanged(ref _fontWeight, value); } 
    }
    public class ProlongDataActionViewModel : ViewModelBase
    {
        /// <summary>
        /// Threshold in percent for the ErrorPercent brush; the constructor replaces this default
        /// with its argument.
        /// </summary>
        private double _maxRelativeError = 50;
        /// <summary>
        /// Rows start selected for prolongation; the constructor clears this for years that already
        /// have an observed target value.
        /// </summary>
        private bool _prolongSelected = true;
        private int _year;
        private bool _autoAnalogPostDetect = true;
        private string _fontWeight = string.Empty;
        private Guid _analogPostId = Guid.Empty;
        private string _analogPostCode = string.Empty;
        private double _analogValue = double.NaN;
        private double _targetValue = double.NaN;
        private double _prolongedValue = double.NaN;
        /// <summary>
        /// _errorAbs and _errorPercent are public fields. Assigning them directly skips change
        /// notification, and for _errorPercent it also skips the brush update done by the
        /// ErrorPercent setter.
        /// </summary>
        public double _errorAbs = double.NaN;
        public double _errorPercent = double.NaN;
        private global::Avalonia.Media.SolidColorBrush _cellColorErrorPercentForeground = new global::Avalonia.Media.SolidColorBrush(global::Avalonia.Media.Colors.Black, 1);

        public bool ProlongSelected { get => _prolongSelected; set => this.RaiseAndSetIfChanged(ref _prolongSelected, value); }
        public int Year { get => _year; set => this.RaiseAndSetIfChanged(ref _year, value); }
        public bool AutoAnalogPostDetect
        {
            get => _autoAnalogPostDetect;
            // The weight is reassigned on every set, even when the flag did not change: empty for
            // automatic analog choice, "Bold" for a manually chosen analog.
            set
            {
                this.RaiseAndSetIfChanged(ref _autoAnalogPostDetect, value);

                if (_autoAnalogPostDetect) FontWeight = string.Empty;
                else FontWeight = "Bold";
            }
        }
        public string FontWeight { get => _fontWeight; set => this.RaiseAndSetIfChanged(ref _fontWeight, value); }
        public Guid AnalogPostId { get => _analogPostId; set => this.RaiseAndSetIfChanged(ref _analogPostId, value); }
        public string AnalogPostCode { get => _analogPostCode; set => this.RaiseAndSetIfChanged(ref _analogPostCode, value); }
        public string AnalogValue
        {
            get
            {
                return NIStrings.GetStringFromDouble(_analogValue, NIEvaluations.GetDesiredTolerance(_analogValue, Resource.DesiredCapacity));
            }
            set
            {
                if (value == string.Empty)
                    this.RaiseAndSetIfChanged(ref _analogValue, double.NaN);
                else
                {
                    NITypes.LogicDouble logicDouble = NIEvaluations.GetLogicDouble(value);
                    if (logicDouble.Flag == true)
                        this.RaiseAndSetIfChanged(ref _analogValue, logicDouble.Value);
                }
            }
        }
        /// <summary>
        /// The Get... properties skip formatting, so callers see the stored double, NaN included,
        /// rather than display text.
        /// </summary>
        public double GetAnalogValue { get => _analogValue; }
        public string TargetValue
        {
            get
            {
                return NIStrings.GetStringFromDouble(_targetValue, NIEvaluations.GetDesiredTolerance(_targetValue, Resource.DesiredCapacity));
            }
            set
            {
                if (value == string.Empty)
                    this.RaiseAndSetIfChanged(ref _targetValue, double.NaN);
                else
                {
                    NITypes.LogicDouble logicDouble = NIEvaluations.GetLogicDouble(value);
                    if (logicDouble.Flag == true)
                        this.RaiseAndSetIfChanged(ref _targetValue, logicDouble.Value);
                }
            }
        }
        public double GetTargetValue { get => _targetValue; }
        public string ProlongedValue
        {
            get
            {
                return NIStrings.GetStringFromDouble(_prolongedValue, NIEvaluations.GetDesiredTolerance(_prolongedValue, Resource.DesiredCapacity));
            }
            set
            {
                if (value == string.Empty)
                    this.RaiseAndSetIfChanged(ref _prolongedValue, double.NaN);
                else
                {
                    NITypes.LogicDouble logicDouble = NIEvaluations.GetLogicDouble(value);
                    if (logicDouble.Flag == true)
                        this.RaiseAndSetIfChanged(ref _prolongedValue, logicDouble.Value);
                }
            }
        }
        public double GetProlongedValue { get => _prolongedValue; }
        public string ErrorAbs
        {
            get
            {
                return NIStrings.GetStringFromDouble(_errorAbs, NIEvaluations.GetDesiredTolerance(_errorAbs, Resource.DesiredCapacity));
            }
            set
            {
                if (value == string.Empty)
                    this.RaiseAndSetIfChanged(ref _errorAbs, double.NaN);
                else
                {
                    NITypes.LogicDouble logicDouble = NIEvaluations.GetLogicDouble(value);
                    if (logicDouble.Flag == true)
                        this.RaiseAndSetIfChanged(ref _errorAbs, logicDouble.Value);
                }
            }
        }
        public double GetErrorAbs { get => _errorAbs; }
        public string ErrorPercent
        {
            get
            {
                return NIStrings.GetStringFromDouble(_errorPercent, NIEvaluations.GetDesiredTolerance(_errorPercent, Resource.DesiredCapacity));
            }
            // Unlike the other numeric setters, this one also recolours the cell. Empty text
            // resets the brush to black, and an accepted value is compared against
            // _maxRelativeError.
            set
            {
                if (value == string.Empty)
                {
                    this.RaiseAndSetIfChanged(ref _errorPercent, double.NaN);
                    CellColorErrorPercentForeground = new global::Avalonia.Media.SolidColorBrush(global::Avalonia.Media.Colors.Black, 1);
                }
                else
                {
                    NITypes.LogicDouble logicDouble = NIEvaluations.GetLogicDouble(value);
                    if (logicDouble.Flag == true)
                    {
                        this.RaiseAndSetIfChanged(ref _errorPercent, logicDouble.Value);

                        // The limit is inclusive: with a limit of 50, a value of 50 stays black
                        // and 50.1 turns red. A NaN accepted by the parser fails the comparison
                        // and turns red. A rejected parse changes neither the value nor the
                        // colour.
                        if (_errorPercent <= _maxRelativeError)
                            CellColorErrorPercentForeground = new global::Avalonia.Media.SolidColorBrush(global::Avalonia.Media.Colors.Black, 1);
                        else CellColorErrorPercentForeground = new global::Avalonia.Media.SolidColorBrush(global::Avalonia.Media.Colors.Red, 1);
                    }
                }
            }
        }
        public global::Avalonia.Media.SolidColorBrush CellColorErrorPercentForeground { get => _cellColorErrorPercentForeground; set => this.RaiseAndSetIfChanged(ref _cellColorErrorPercentForeground, value); }

        /// <summary>
        /// The parameter Year shadows the property, hence this.Year for the assignment; inside the
        /// loop, Year means the parameter.
        /// </summary>
        public ProlongDataActionViewModel(int Year, HydroPost TargetPost, int DataTypeIndex, double MaxRelativeError)
        {
            this.Year = Year;

            // Stored before any ErrorPercent assignment can happen, because that setter reads it
            // for the colour.
            _maxRelativeError = MaxRelativeError;
            _targetValue = double.NaN;

            // Only the first series whose year matches is inspected. An observed value deselects
            // the row and returns; a NaN value breaks out with the row still selected. With no
            // matching year, the target stays NaN and the row stays selected. Example: for year
            // 1985 with a 1985 series holding 12.3 at DataTypeIndex, TargetValue is 12.3 and
            // ProlongSelected is false.
            foreach (HydroDataSerie hydroDataSerie in TargetPost.ObservedData)
            {
                if (Year == hydroDataSerie.Year)
                {
                    _targetValue = hydroDataSerie.GetSpecifiedValue(DataTypeIndex);
                    if (double.IsNaN(_targetValue))
                        break;
                    else
                    {
                        ProlongSelected = false;
                        return;
                    }
                }
            }
        }
    }
}
