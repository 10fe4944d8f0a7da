/*
 * Exposes one day's twelve monthly values as editable text for data binding, using ReactiveUI
 * change notifications. Each month is stored twice: a double holding the last successfully parsed
 * number, with NaN meaning empty, and a string holding what was last typed or shown. The public
 * InEditByUser flag decides which one a getter returns. While it is true, the raw typed text is
 * echoed back; otherwise the double is reformatted with a tolerance derived from
 * Resource.DesiredCapacity, and that text replaces the stored string. All twelve properties repeat
 * the same pattern, so a change to one has to be made to every month.
 */
using Zenravo.Common;
using Zenravo.Common.DataTypes;
using Zenravo.Common.StringHandle;
using ReactiveUI;

namespace Zenravo.HydroMaster.Avalonia.ViewModels;

public class QDayViewModel : ViewModelBase
{
    /// <summary>
    /// This is a plain field, not a notifying property, so changing it raises nothing. Each QMonth
    /// getter switches between echoing typed text and reformatting the number only when it is next
    /// read.
    /// </summary>
    public bool InEditByUser = false;

    private int _day;
    public int Day
    {
        get => _day;
        // Notifies only when the new int differs from the stored day.
        set => this.RaiseAndSetIfChanged(ref _day, value);
    }
    /// <summary>
    /// Parsed value for month 01. NaN stands for no value, both at start and after the text is
    /// cleared.
    /// </summary>
    private double _qMonth_01 = double.NaN;
    /// <summary>
    /// Last text typed into or shown for month 01. The setter fills it with raw input, and the
    /// getter overwrites it with formatted text whenever editing is off.
    /// </summary>
    private string _qMonth_01Temp = string.Empty;
    public string QMonth_01
    {
        get
        { 
                 
            // While editing, the typed text comes back unchanged, even if it did not parse, so the
            // binding does not replace what is being typed with text rebuilt from the double.
            if ( InEditByUser )  
            {
                return _qMonth_01Temp;
            }
            // Outside editing, the text is rebuilt from the double on every read and cached back
            // into the temp field, which discards any rejected text left over from editing.
            _qMonth_01Temp = Strings.GetStringFromDouble(_qMonth_01, Evaluations.GetDesiredTolerance(_qMonth_01, Resource.DesiredCapacity));
            return _qMonth_01Temp;
        }

        set
        {
            // Stored before any check, so even text that fails to parse is what the getter returns
            // while InEditByUser is true.
            _qMonth_01Temp = value;

            // Empty text clears the value to NaN. RaiseAndSetIfChanged compares values with the
            // default equality comparer, and double.Equals treats NaN as equal to NaN, so clearing
            // a month that is already empty raises no notification.
            if (value == string.Empty)
            {
                this.RaiseAndSetIfChanged(ref _qMonth_01, double.NaN);
                return;
            }

            LogicDouble TmpLogicDouble;
            TmpLogicDouble = Evaluations.GetLogicDouble(value);

            // Only a successful parse changes the number. Example: _qMonth_01 holds 5 and abc is
            // typed; if GetLogicDouble rejects it, 5 is kept, nothing is raised, and once
            // InEditByUser is false the getter shows 5 again.
            if (TmpLogicDouble.Flag) 
            {
                // RaiseAndSetIfChanged takes the property name from its caller, so this change is
                // announced as QMonth_01. When copying the block, only the ref field needs
                // changing.
                this.RaiseAndSetIfChanged(ref _qMonth_01, TmpLogicDouble.Value);
            }
        }
    }

    private double _qMonth_02 = double.NaN;
    private string _qMonth_02Temp = string.Empty;
    public string QMonth_02
    {
        get
        { 
                 
            if ( InEditByUser )  
            {
                return _qMonth_02Temp;
            }
            _qMonth_02Temp = Strings.GetStringFromDouble(_qMonth_02, Evaluations.GetDesiredTolerance(_qMonth_02, Resource.DesiredCapacity));
            return _qMonth_02Temp;
        }

        set
        {
            _qMonth_02Temp = value;

            // A null value is not equal to string.Empty, so it skips this branch and goes straight
            // to GetLogicDouble. Only the exact empty string counts as cleared.
            if (value == string.Empty)
            {
                this.RaiseAndSetIfChanged(ref _qMonth_02, double.NaN);
                return;
            }

            LogicDouble TmpLogicDouble;
            TmpLogicDouble = Evaluations.GetLogicDouble(value);

            if (TmpLogicDouble.Flag) 
            {
                // Retyping text that parses to the number already stored raises no notification,
                // because the comparison is made on the double, not on the text.
                this.RaiseAndSetIfChanged(ref _qMonth_02, TmpLogicDouble.Value);
            }
        }
    }

    private double _qMonth_03 = double.NaN;
    private string _qMonth_03Temp = string.Empty;
    public string QMonth_03
    {
        get
        { 
                 
            if ( InEditByUser )  
            {
                return _qMonth_03Temp;
            }
            // Reading has a side effect: it writes _qMonth_03Temp, so with editing off the cache
            // always matches the last formatted read.
            _qMonth_03Temp = Strings.GetStringFromDouble(_qMonth_03, Evaluations.GetDesiredTolerance(_qMonth_03, Resource.DesiredCapacity));
            return _qMonth_03Temp;
        }

        set
        {
            // Whitespace or any other non-empty text does not clear the month. It goes to
            // GetLogicDouble and is stored only if that call sets Flag.
            _qMonth_03Temp = value;

            if (value == string.Empty)
            {
                this.RaiseAndSetIfChanged(ref _qMonth_03, double.NaN);
                return;
            }

            LogicDouble TmpLogicDouble;
            TmpLogicDouble = Evaluations.GetLogicDouble(value);

            if (TmpLogicDouble.Flag) 
            {
                this.RaiseAndSetIfChanged(ref _qMonth_03, TmpLogicDouble.Value);
            }
        }
    }

    /// <summary>
    /// Each month keeps its own pair of fields, so a failed parse in one month never touches
    /// another.
    /// </summary>
    private double _qMonth_04 = double.NaN;
    private string _qMonth_04Temp = string.Empty;
    public string QMonth_04
    {
        get
        { 
                 
            if ( InEditByUser )  
            {
                return _qMonth_04Temp;
            }
            _qMonth_04Temp = Strings.GetStringFromDouble(_qMonth_04, Evaluations.GetDesiredTolerance(_qMonth_04, Resource.DesiredCapacity));
            return _qMonth_04Temp;
        }

        set
        {
            _qMonth_04Temp = value;

            if (value == string.Empty)
            {
                this.RaiseAndSetIfChanged(ref _qMonth_04, double.NaN);
                return;
            }

            LogicDouble TmpLogicDouble;
            TmpLogicDouble = Evaluations.GetLogicDouble(value);

            // If parsing fails, the old number stays and no PropertyChanged is raised for
            // QMonth_04.
            if (TmpLogicDouble.Flag) 
            {
                this.RaiseAndSetIfChanged(ref _qMonth_04, TmpLogicDouble.Value);
            }
        }
    }

    private double _qMonth_05 = double.NaN;
    private string _qMonth_05Temp = string.Empty;
    public string QMonth_05
    {
        get
        { 
                 
            if ( InEditByUser )  
            {
                // When editing starts, this returns the text cached by the last non-editing read
                // until the setter first runs.
                return _qMonth_05Temp;
            }
            _qMonth_05Temp = Strings.GetStringFromDouble(_qMonth_05, Evaluations.GetDesiredTolerance(_qMonth_05, Resource.DesiredCapacity));
            return _qMonth_05Temp;
        }

        set
        {
            _qMonth_05Temp = value;

            if (value == string.Empty)
            {
                this.RaiseAndSetIfChanged(ref _qMonth_05, double.NaN);
                return;
            }

            LogicDouble TmpLogicDouble;
            TmpLogicDouble = Evaluations.GetLogicDouble(value);

            if (TmpLogicDouble.Flag) 
            {
                this.RaiseAndSetIfChanged(ref _qMonth_05, TmpLogicDouble.Value);
            }
        }
    }

    private double _qMonth_06 = double.NaN;
    private string _qMonth_06Temp = string.Empty;
    public string QMonth_06
    {
        get
        { 
                 
            if ( InEditByUser )  
            {
                return _qMonth_06Temp;
            }
            _qMonth_06Temp = Strings.GetStringFromDouble(_qMonth_06, Evaluations.GetDesiredTolerance(_qMonth_06, Resource.DesiredCapacity));
            return _qMonth_06Temp;
        }

        set
        {
            // The temp string changes silently; only a change to the double is announced.
            _qMonth_06Temp = value;

            if (value == string.Empty)
            {
                this.RaiseAndSetIfChanged(ref _qMonth_06, double.NaN);
                return;
            }

            LogicDouble TmpLogicDouble;
            TmpLogicDouble = Evaluations.GetLogicDouble(value);

            if (TmpLogicDouble.Flag) 
            {
                this.RaiseAndSetIfChanged(ref _qMonth_06, TmpLogicDouble.Value);
            }
        }
    }

    private double _qMonth_07 = double.NaN;
    private string _qMonth_07Temp = string.Empty;
    public string QMonth_07
    {
        get
        { 
                 
            if ( InEditByUser )  
            {
                return _qMonth_07Temp;
            }
            _qMonth_07Temp = Strings.GetStringFromDouble(_qMonth_07, Evaluations.GetDesiredTolerance(_qMonth_07, Resource.DesiredCapacity));
            return _qMonth_07Temp;
        }

        set
        {
            _qMonth_07Temp = value;

            if (value == string.Empty)
            {
                // Clearing goes through RaiseAndSetIfChanged like a parsed value, so listeners see
                // a change to empty the same way they see a change to a new number.
                this.RaiseAndSetIfChanged(ref _qMonth_07, double.NaN);
                return;
            }

            LogicDouble TmpLogicDouble;
            TmpLogicDouble = Evaluations.GetLogicDouble(value);

            if (TmpLogicDouble.Flag) 
            {
                this.RaiseAndSetIfChanged(ref _qMonth_07, TmpLogicDouble.Value);
            }
        }
    }

    private double _qMonth_08 = double.NaN;
    private string _qMonth_08Temp = string.Empty;
    public string QMonth_08
    {
        get
        { 
                 
            if ( InEditByUser )  
            {
                return _qMonth_08Temp;
            }
            _qMonth_08Temp = Strings.GetStringFromDouble(_qMonth_08, Evaluations.GetDesiredTolerance(_qMonth_08, Resource.DesiredCapacity));
            return _qMonth_08Temp;
        }

        set
        {
            _qMonth_08Temp = value;

            if (value == string.Empty)
            {
                this.RaiseAndSetIfChanged(ref _qMonth_08, double.NaN);
                return;
            }

            LogicDouble TmpLogicDouble;
            TmpLogicDouble = Evaluations.GetLogicDouble(value);

            // This class applies no range check of its own; any value GetLogicDouble accepts is
            // stored.
            if (TmpLogicDouble.Flag) 
            {
                this.RaiseAndSetIfChanged(ref _qMonth_08, TmpLogicDouble.Value);
            }
        }
    }

    private double _qMonth_09 = double.NaN;
    private string _qMonth_09Temp = string.Empty;
    public string QMonth_09
    {
        get
        { 
                 
            if ( InEditByUser )  
            {
                return _qMonth_09Temp;
            }
            _qMonth_09Temp = Strings.GetStringFromDouble(_qMonth_09, Evaluations.GetDesiredTolerance(_qMonth_09, Resource.DesiredCapacity));
            return _qMonth_09Temp;
        }

        set
        {
            _qMonth_09Temp = value;

            if (value == string.Empty)
            {
                this.RaiseAndSetIfChanged(ref _qMonth_09, double.NaN);
                return;
            }

            LogicDouble TmpLogicDouble;
            TmpLogicDouble = Evaluations.GetLogicDouble(value);

            if (TmpLogicDouble.Flag) 
            {
                // The stored double is the only value that survives editing; the temp text is
                // rebuilt from it on the next read with editing off.
                this.RaiseAndSetIfChanged(ref _qMonth_09, TmpLogicDouble.Value);
            }
        }
    }

    private double _qMonth_10 = double.NaN;
    private string _qMonth_10Temp = string.Empty;
    public string QMonth_10
    {
        get
        { 
                 
            if ( InEditByUser )  
            {
                return _qMonth_10Temp;
            }
            _qMonth_10Temp = Strings.GetStringFromDouble(_qMonth_10, Evaluations.GetDesiredTolerance(_qMonth_10, Resource.DesiredCapacity));
            return _qMonth_10Temp;
        }

        set
        {
            _qMonth_10Temp = value;

            if (value == string.Empty)
            {
                this.RaiseAndSetIfChanged(ref _qMonth_10, double.NaN);
                return;
            }

            LogicDouble TmpLogicDouble;
            TmpLogicDouble = Evaluations.GetLogicDouble(value);

            if (TmpLogicDouble.Flag) 
            {
                this.RaiseAndSetIfChanged(ref _qMonth_10, TmpLogicDouble.Value);
            }
        }
    }

    private double _qMonth_11 = double.NaN;
    private string _qMonth_11Temp = string.Empty;
    public string QMonth_11
    {
        get
        { 
                 
            if ( InEditByUser )  
            {
                return _qMonth_11Temp;
            }
            _qMonth_11Temp = Strings.GetStringFromDouble(_qMonth_11, Evaluations.GetDesiredTolerance(_qMonth_11, Resource.DesiredCapacity));
            return _qMonth_11Temp;
        }

        set
        {
            _qMonth_11Temp = value;

            if (value == string.Empty)
            {
                this.RaiseAndSetIfChanged(ref _qMonth_11, double.NaN);
                return;
            }

            LogicDouble TmpLogicDouble;
            TmpLogicDouble = Evaluations.GetLogicDouble(value);

            if (TmpLogicDouble.Flag) 
            {
                this.RaiseAndSetIfChanged(ref _qMonth_11, TmpLogicDouble.Value);
            }
        }
    }

    private double _qMonth_12 = double.NaN;
    private string _qMonth_12Temp = string.Empty;
    /// <summary>
    /// The months are twelve separate properties with no indexer over them, so code that works
    /// through all months must name each one.
    /// </summary>
    public string QMonth_12
    {
        get
        { 
                 
            if ( InEditByUser )  
            {
                return _qMonth_12Temp;
            }
            _qMonth_12Temp = Strings.GetStringFromDouble(_qMonth_12, Evaluations.GetDesiredTolerance(_qMonth_12, Resource.DesiredCapacity));
            return _qMonth_12Temp;
        }

        set
        {
            _qMonth_12Temp = value;

            if (value == string.Empty)
            {
                this.RaiseAndSetIfChanged(ref _qMonth_12, double.NaN);
                return;
            }

            LogicDouble TmpLogicDouble;
            TmpLogicDouble = Evaluations.GetLogicDouble(value);

            // As in every month, a rejected parse leaves _qMonth_12 untouched and raises nothing,
            // while _qMonth_12Temp already holds the rejected text.
            if (TmpLogicDouble.Flag) 
            {
                this.RaiseAndSetIfChanged(ref _qMonth_12, TmpLogicDouble.Value);
            }
        }
    }
}
