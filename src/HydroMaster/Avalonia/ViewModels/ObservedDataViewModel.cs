/*
 * Wraps one year of hydrological observations for editing in an Avalonia grid, using ReactiveUI
 * change notification. The constructor reads each value out of a HydroDataSerie and pushes it
 * through the same string setters the grid uses, so loading and editing share one parse path.
 * GetHydroDataSerie goes the other way and rebuilds a serie from the parsed backing fields only.
 * Each numeric column keeps a parsed double plus a cached text copy, and InEditByUser decides
 * which of the two the getters hand out. Some setters cascade: changing a value re-sends its note
 * and date text, and changing a date or duration re-runs a flood-duration colour check.
 */
using ReactiveUI;
using System;
using Zenravo.Common.DataTypes;
using Avalonia.Media;
using static Zenravo.Common.Evaluations;
using static Zenravo.Common.StringHandle.Strings;
using Zenravo.Common;
using System.Windows.Input;

namespace Zenravo.HydroMaster.Avalonia.ViewModels
{
    /// <summary>
    /// Keeps no field for the serie it was built from. After construction, all state lives in the
    /// private fields below, and changes leave this class only through GetHydroDataSerie.
    /// </summary>
    public class ObservedDataViewModel: ViewModelBase
    {
        #region СВОЙСТВА

        /// <summary>
        /// Public switch read by every numeric getter. While true, a getter returns the raw text
        /// last given to its setter, so half-typed or unparseable input is echoed back unchanged.
        /// While false, every read overwrites that cached text with the formatted double, which
        /// discards any input that failed to parse. The constructor sets it to false, so loading
        /// always shows formatted values.
        /// </summary>
        public bool InEditByUser;
        /// <summary>
        /// Snapshot of Year taken by SavePreviousYear and written back by RestorePreviousYear.
        /// Example: saved 1985, then Year typed as 1895, then Restore sets Year to 1985 again and
        /// notifies the change.
        /// </summary>
        private int _previousYearValue;
        public int GetPreviousYear() { return this._previousYearValue; }
        /// <summary>
        /// Goes through the Year property rather than the field, so bound views are notified when
        /// the restored year differs from the current one.
        /// </summary>
        public void RestorePreviousYear() { this.Year = this._previousYearValue; }
        public void SavePreviousYear() { this._previousYearValue = this._year; }

        //Календарный год Q-наблюдения
        private int _year;
        /// <summary>
        /// Plain integer with no parsing. Assigning it never touches _previousYearValue; the
        /// snapshot only moves when SavePreviousYear is called.
        /// </summary>
        public int Year
        {
            get { return _year; }
            set { this.RaiseAndSetIfChanged(ref _year, value); }
        }

        //Среднегодовой расход воды
        private double _qYearAverage = double.NaN;
        /// <summary>
        /// A NaN double marks an empty cell, and the Temp string caches the text last shown or
        /// typed. This double-plus-text pairing repeats for every numeric column below.
        /// </summary>
        private string _qYearAverageTemp = string.Empty;
        public string QYearAverage
        {
            get
            {
                // While the user is editing, the cached text is returned as is, so typing is not
                // interrupted by reformatting.
                if (InEditByUser) { return _qYearAverageTemp; }
                // The precision passed to GetStringFromDouble is derived from the value itself and
                // Resource.DesiredCapacity. The result is both returned and cached, so reading the
                // getter changes the text a later edit session starts from.
                _qYearAverageTemp = GetStringFromDouble(_qYearAverage, GetDesiredTolerance(_qYearAverage, Resource.DesiredCapacity));
                return _qYearAverageTemp;
            }
            set
            {
                // The raw text is cached before any parsing, so it survives a failed parse and is
                // what the getter returns while InEditByUser is true.
                _qYearAverageTemp = value;
                // Empty text means no value and stores NaN. Because double.NaN.Equals(NaN) is
                // true, clearing a cell that is already empty raises no notification. This setter
                // uses else instead of an early return, so the note refresh below also runs when
                // the cell is cleared.
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _qYearAverage, double.NaN); }
                else
                {
                    LogicDouble logicResult = GetLogicDouble(value);
                    // When the parse fails, Flag is false and the previous double stays. Invalid
                    // input therefore never overwrites a good number; only the Temp text holds it.
                    if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _qYearAverage, logicResult.Value); }
                }
                // The note's getter depends on whether this value is NaN, so the note must be
                // re-announced whenever the value changes. Passing the empty string first forces
                // the note to -1; writing back the saved note then makes RaiseAndSetIfChanged see
                // a second real change. Example: note 2 becomes -1, then 2 again, and the note
                // column is notified. If the note is already -1, the first step changes nothing.
                // The round trip keeps the note only if GetLogicInteger accepts the text
                // GetStringFromInteger produced; otherwise the note stays at -1.
                int note_Temp = this._qYearAverage_Note;
                this.QYearAverage_Note = string.Empty;
                this.QYearAverage_Note = note_Temp.GetStringFromInteger(true);
            }
        }

        /// <summary>
        /// Starts at 0 from default(int), while an emptied note is stored as -1. The two are
        /// different states in the exported serie.
        /// </summary>
        private int _qYearAverage_Note = default(int);
        public string QYearAverage_Note
        {
            get
            {
                // A note is hidden while its value is empty, whatever integer is stored. The
                // stored note therefore survives clearing and retyping the value.
                if (double.IsNaN(this._qYearAverage)) { return string.Empty; }
                return this._qYearAverage_Note.GetStringFromInteger(true);
            }
            set
            {
                LogicInteger logicResult = GetLogicInteger(value);
                // Empty text is turned into a successful -1 after parsing, overriding whatever
                // GetLogicInteger returned for it. Any other text that fails to parse leaves the
                // stored note unchanged.
                if (value == string.Empty) { logicResult = new LogicInteger(true, -1); }
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _qYearAverage_Note, logicResult.Value); }
            }
        }


        //Январь
        private double _qMonth_01 = double.NaN; 
        private string _qMonth_01Temp = string.Empty;
        public string QMonth_01
        {
            get
            {
                if (InEditByUser) { return _qMonth_01Temp; }
                _qMonth_01Temp = GetStringFromDouble(_qMonth_01, GetDesiredTolerance(_qMonth_01, Resource.DesiredCapacity));
                return _qMonth_01Temp;
            }
            set
            {
                _qMonth_01Temp = value;
                // Month columns have no dependent note or date, so an empty entry can return right
                // after storing NaN.
                if (value == string.Empty) {this.RaiseAndSetIfChanged(ref _qMonth_01, double.NaN);  return;}
                LogicDouble logicResult =GetLogicDouble(value);
                // With no explicit name, RaiseAndSetIfChanged reports the caller, QMonth_01, which
                // is the text property. Bindings therefore re-read the getter, which reformats the
                // parsed double when not editing.
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _qMonth_01, logicResult.Value); }
            }
        }
        //Февраль
        private double _qMonth_02 = double.NaN;
        private string _qMonth_02Temp = string.Empty;
        public string QMonth_02
        {
            get
            {
                if (InEditByUser) { return _qMonth_02Temp; }
                _qMonth_02Temp = GetStringFromDouble(_qMonth_02, GetDesiredTolerance(_qMonth_02, Resource.DesiredCapacity));
                return _qMonth_02Temp;
            }
            set
            {
                _qMonth_02Temp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _qMonth_02, double.NaN); return; }
                LogicDouble logicResult = GetLogicDouble(value);
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _qMonth_02, logicResult.Value); }
            }
        }
        //Март
        private double _qMonth_03 = double.NaN;
        private string _qMonth_03Temp = string.Empty;
        public string QMonth_03
        {
            get
            {
                if (InEditByUser) { return _qMonth_03Temp; }
                _qMonth_03Temp = GetStringFromDouble(_qMonth_03, GetDesiredTolerance(_qMonth_03, Resource.DesiredCapacity));
                return _qMonth_03Temp;
            }
            set
            {
                _qMonth_03Temp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _qMonth_03, double.NaN); return; }
                LogicDouble logicResult = GetLogicDouble(value);
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _qMonth_03, logicResult.Value); }
            }
        }
        //Апрель
        private double _qMonth_04 = double.NaN;
        private string _qMonth_04Temp = string.Empty;
        public string QMonth_04
        {
            get
            {
                if (InEditByUser) { return _qMonth_04Temp; }
                _qMonth_04Temp = GetStringFromDouble(_qMonth_04, GetDesiredTolerance(_qMonth_04, Resource.DesiredCapacity));
                return _qMonth_04Temp;
            }
            set
            {
                _qMonth_04Temp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _qMonth_04, double.NaN); return; }
                LogicDouble logicResult = GetLogicDouble(value);
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _qMonth_04, logicResult.Value); }
            }
        }
        //Май
        private double _qMonth_05 = double.NaN;
        private string _qMonth_05Temp = string.Empty;
        public string QMonth_05
        {
            get
            {
                if (InEditByUser) { return _qMonth_05Temp; }
                _qMonth_05Temp = GetStringFromDouble(_qMonth_05, GetDesiredTolerance(_qMonth_05, Resource.DesiredCapacity));
                return _qMonth_05Temp;
            }
            set
            {
                _qMonth_05Temp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _qMonth_05, double.NaN); return; }
                LogicDouble logicResult = GetLogicDouble(value);
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _qMonth_05, logicResult.Value); }
            }
        }
        //Июнь
        private double _qMonth_06 = double.NaN;
        private string _qMonth_06Temp = string.Empty;
        public string QMonth_06
        {
            get
            {
                if (InEditByUser) { return _qMonth_06Temp; }
                _qMonth_06Temp = GetStringFromDouble(_qMonth_06, GetDesiredTolerance(_qMonth_06, Resource.DesiredCapacity));
                return _qMonth_06Temp;
            }
            set
            {
                _qMonth_06Temp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _qMonth_06, double.NaN); return; }
                LogicDouble logicResult = GetLogicDouble(value);
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _qMonth_06, logicResult.Value); }
            }
        }
        //Июль
        private double _qMonth_07 = double.NaN;
        private string _qMonth_07Temp = string.Empty;
        public string QMonth_07
        {
            get
            {
                if (InEditByUser) { return _qMonth_07Temp; }
                _qMonth_07Temp = GetStringFromDouble(_qMonth_07, GetDesiredTolerance(_qMonth_07, Resource.DesiredCapacity));
                return _qMonth_07Temp;
            }
            set
            {
                _qMonth_07Temp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _qMonth_07, double.NaN); return; }
                LogicDouble logicResult = GetLogicDouble(value);
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _qMonth_07, logicResult.Value); }
            }
        }
        //Август
        private double _qMonth_08 = double.NaN;
        private string _qMonth_08Temp = string.Empty;
        public string QMonth_08
        {
            get
            {
                if (InEditByUser) { return _qMonth_08Temp; }
                _qMonth_08Temp = GetStringFromDouble(_qMonth_08, GetDesiredTolerance(_qMonth_08, Resource.DesiredCapacity));
                return _qMonth_08Temp;
            }
            set
            {
                _qMonth_08Temp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _qMonth_08, double.NaN); return; }
                LogicDouble logicResult = GetLogicDouble(value);
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _qMonth_08, logicResult.Value); }
            }
        }
        //Сентябрь
        private double _qMonth_09 = double.NaN;
        private string _qMonth_09Temp = string.Empty;
        public string QMonth_09
        {
            get
            {
                if (InEditByUser) { return _qMonth_09Temp; }
                _qMonth_09Temp = GetStringFromDouble(_qMonth_09, GetDesiredTolerance(_qMonth_09, Resource.DesiredCapacity));
                return _qMonth_09Temp;
            }
            set
            {
                _qMonth_09Temp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _qMonth_09, double.NaN); return; }
                LogicDouble logicResult = GetLogicDouble(value);
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _qMonth_09, logicResult.Value); }
            }
        }
        //Октябрь
        private double _qMonth_10 = double.NaN;
        private string _qMonth_10Temp = string.Empty;
        public string QMonth_10
        {
            get
            {
                if (InEditByUser) { return _qMonth_10Temp; }
                _qMonth_10Temp = GetStringFromDouble(_qMonth_10, GetDesiredTolerance(_qMonth_10, Resource.DesiredCapacity));
                return _qMonth_10Temp;
            }
            set
            {
                _qMonth_10Temp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _qMonth_10, double.NaN); return; }
                LogicDouble logicResult = GetLogicDouble(value);
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _qMonth_10, logicResult.Value); }
            }
        }
        /// <summary>
        /// Ноябрь
        /// </summary>
        private double _qMonth_11 = double.NaN;
        private string _qMonth_11Temp = string.Empty;
        public string QMonth_11
        {
            get
            {
                if (InEditByUser) { return _qMonth_11Temp; }
                _qMonth_11Temp = GetStringFromDouble(_qMonth_11, GetDesiredTolerance(_qMonth_11, Resource.DesiredCapacity));
                return _qMonth_11Temp;
            }
            set
            {
                _qMonth_11Temp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _qMonth_11, double.NaN); return; }
                LogicDouble logicResult = GetLogicDouble(value);
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _qMonth_11, logicResult.Value); }
            }
        }
        /// <summary>
        /// Декабрь
        /// </summary>
        private double _qMonth_12 = double.NaN;
        private string _qMonth_12Temp = string.Empty;
        public string QMonth_12
        {
            get
            {
                if (InEditByUser) { return _qMonth_12Temp; }
                _qMonth_12Temp = GetStringFromDouble(_qMonth_12, GetDesiredTolerance(_qMonth_12, Resource.DesiredCapacity));
                return _qMonth_12Temp;
            }
            set
            {
                _qMonth_12Temp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _qMonth_12, double.NaN); return; }
                LogicDouble logicResult = GetLogicDouble(value);
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _qMonth_12, logicResult.Value); }
            }
        }
        //Наибольший среднемодольный расход воды
        private double _qMomentYearMax = double.NaN;
        private string _qMomentYearMaxTemp = string.Empty;
        public string QMomentYearMax
        {
            get
            {
                if (InEditByUser) { return _qMomentYearMaxTemp; }
                // Same formatting rule as every numeric getter. The cached text refreshed here is
                // what SetQ*_Date-style checks and the note getter logic indirectly depend on
                // through InEditByUser.
                this._qMomentYearMaxTemp = GetStringFromDouble(_qMomentYearMax, GetDesiredTolerance(_qMomentYearMax, Resource.DesiredCapacity));
                return _qMomentYearMaxTemp;
            }
            set
            {
                _qMomentYearMaxTemp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _qMomentYearMax, double.NaN); }
                else
                {
                    LogicDouble logicResult = GetLogicDouble(value);
                    if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _qMomentYearMax, logicResult.Value); }
                }
                // Same value-and-note pairing as QYearAverage. The note is re-sent after every
                // assignment, even one that failed to parse, because its visibility follows
                // whether this value is NaN.
                int note_Temp = this._qMomentYearMax_Note;
                this.QMomentYearMax_Note = string.Empty;
                this.QMomentYearMax_Note = note_Temp.GetStringFromInteger(true);
            }
        }

        private int _qMomentYearMax_Note = default(int);
        public string QMomentYearMax_Note
        {
            get
            {
                // Returns empty while QMomentYearMax is NaN, so the note cell looks blank even
                // though the integer is kept and exported.
                if (double.IsNaN(this._qMomentYearMax)) { return string.Empty; }
                return this._qMomentYearMax_Note.GetStringFromInteger(true);
            }
            set
            {
                LogicInteger logicResult = GetLogicInteger(value);
                if (value == string.Empty) { logicResult = new LogicInteger(true, -1); }
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _qMomentYearMax_Note, logicResult.Value); }
            }
        }


        //Дата весеннего половодья
        private double _qSpringFloodMomentMax = double.NaN;
        private string _qSpringFloodMomentMaxTemp = string.Empty;
        /// <summary>
        /// Value with a date attached instead of a note. Its setter keeps the date text consistent
        /// with whether the value is empty.
        /// </summary>
        public string QSpringFloodMomentMax
        {
            get
            {
                if (InEditByUser) { return _qSpringFloodMomentMaxTemp; }
                this._qSpringFloodMomentMaxTemp = GetStringFromDouble(_qSpringFloodMomentMax, GetDesiredTolerance(_qSpringFloodMomentMax, Resource.DesiredCapacity));
                return _qSpringFloodMomentMaxTemp;
            }
            set
            {
                _qSpringFloodMomentMaxTemp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _qSpringFloodMomentMax, double.NaN); }
                else
                {
                    LogicDouble logicResult = GetLogicDouble(value);
                    if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _qSpringFloodMomentMax, logicResult.Value); }
                }
                // The date text is blank whenever this value's text is blank, so the date is
                // re-sent after any change to the value. Setting FakeDate first and then the saved
                // date makes the DateTime change twice, which forces a notification for
                // QSpringFloodMomentMax_Date carrying newly built text. If the saved date is
                // already FakeDate, neither call changes the field, but the text is still rebuilt.
                DateTime date_Temp = this._qSpringFloodMomentMax_Date;
                this.SetQSpringFloodMomentMax_Date(DateManipulator.FakeDate);
                this.SetQSpringFloodMomentMax_Date(date_Temp); //обновление формата даты
            }
        }

        /// <summary>
        /// DateManipulator.FakeDate is the no-date marker. Every date field starts with it, and the
        /// duration checks treat a date whose year matches it as missing.
        /// </summary>
        private DateTime _qSpringFloodMomentMax_Date = DateManipulator.FakeDate;
        private string _qSpringFloodMomentMax_DateTemp = string.Empty;
        /// <summary>
        /// This string property only caches display text. Its setter never parses, so typing into
        /// it does not change the DateTime field; only SetQSpringFloodMomentMax_Date changes the
        /// DateTime, and that method also rewrites this text.
        /// </summary>
        public string QSpringFloodMomentMax_Date
        {
            get { return this._qSpringFloodMomentMax_DateTemp; }
            set { this._qSpringFloodMomentMax_DateTemp = value; }
        }
        /// <summary>
        /// Reads the QSpringFloodMomentMax getter, so the emptiness test follows InEditByUser.
        /// While editing, it tests the raw typed text; otherwise, it tests the formatted number.
        /// Empty text blanks the date display, but the DateTime is still stored and still exported.
        /// </summary>
        public void SetQSpringFloodMomentMax_Date(DateTime date)
        {
            if (string.IsNullOrEmpty(this.QSpringFloodMomentMax)) { this._qSpringFloodMomentMax_DateTemp = string.Empty; }
            else { this._qSpringFloodMomentMax_DateTemp = DateManipulator.GetYearAndMonthAndDayFromDate(date); }
            // The explicit property name is required here. Without it, RaiseAndSetIfChanged would
            // report the caller, SetQSpringFloodMomentMax_Date, which is a method and not a
            // property.
            this.RaiseAndSetIfChanged(ref _qSpringFloodMomentMax_Date, date, nameof(QSpringFloodMomentMax_Date));
        }
        /// <summary>
        /// Rebuilds the display text from the stored DateTime without the emptiness check of the
        /// Set method, so the date appears even when the value cell is empty. Typed date text that
        /// was never applied is replaced.
        /// </summary>
        public void RestoreQSpringFloodMomentMax_Date()
        {
            this._qSpringFloodMomentMax_DateTemp = DateManipulator.GetYearAndMonthAndDayFromDate(this._qSpringFloodMomentMax_Date);
            this.RaiseAndSetIfChanged(ref _qSpringFloodMomentMax_Date, this._qSpringFloodMomentMax_Date);
        }

        //Входящие переменные для вычисления максимального расхода воды за весеннее половодье
        private double _qSpringFloodMaxAveragePerDay = double.NaN;
        private string _qSpringFloodMaxAveragePerDayTemp = string.Empty;
        public string QSpringFloodMaxAveragePerDay
        {
            get
            {
                if (InEditByUser) { return _qSpringFloodMaxAveragePerDayTemp; }
                this._qSpringFloodMaxAveragePerDayTemp = GetStringFromDouble(_qSpringFloodMaxAveragePerDay, GetDesiredTolerance(_qSpringFloodMaxAveragePerDay, Resource.DesiredCapacity));
                return _qSpringFloodMaxAveragePerDayTemp;
            }
            set
            {
                _qSpringFloodMaxAveragePerDayTemp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _qSpringFloodMaxAveragePerDay, double.NaN); }
                else
                {
                    LogicDouble logicResult = GetLogicDouble(value);
                    if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _qSpringFloodMaxAveragePerDay, logicResult.Value); }
                }
                // Same twofold date refresh as QSpringFloodMomentMax. Without it, the date column
                // would keep stale text after the value is cleared or filled.
                DateTime date_Temp = this._qSpringFloodMaxAveragePerDay_Date;
                this.SetQSpringFloodMaxAveragePerDay_Date(DateManipulator.FakeDate);
                this.SetQSpringFloodMaxAveragePerDay_Date(date_Temp); //обновление формата даты
            }
        }

        private DateTime _qSpringFloodMaxAveragePerDay_Date = DateManipulator.FakeDate;
        private string _qSpringFloodMaxAveragePerDay_DateTemp = string.Empty;
        public string QSpringFloodMaxAveragePerDay_Date
        {
            get { return this._qSpringFloodMaxAveragePerDay_DateTemp; }
            set { this._qSpringFloodMaxAveragePerDay_DateTemp = value; }
        }
        public void SetQSpringFloodMaxAveragePerDay_Date(DateTime date)
        {
            // The emptiness check reads QSpringFloodMaxAveragePerDay, the value this date belongs
            // to. During construction, the value is loaded first so this check sees it.
            if (string.IsNullOrEmpty(this.QSpringFloodMaxAveragePerDay)) { this._qSpringFloodMaxAveragePerDay_DateTemp = string.Empty; }
            else { this._qSpringFloodMaxAveragePerDay_DateTemp = DateManipulator.GetYearAndMonthAndDayFromDate(date); }
            this.RaiseAndSetIfChanged(ref _qSpringFloodMaxAveragePerDay_Date, date, nameof(QSpringFloodMaxAveragePerDay_Date));
        }
        public void RestoreQSpringFloodMaxAveragePerDay_Date()
        {
            this._qSpringFloodMaxAveragePerDay_DateTemp = DateManipulator.GetYearAndMonthAndDayFromDate(this._qSpringFloodMaxAveragePerDay_Date);
            this.RaiseAndSetIfChanged(ref _qSpringFloodMaxAveragePerDay_Date, this._qSpringFloodMaxAveragePerDay_Date);
        }

        private double _springFloodRunoffDepth = double.NaN;
        private string _springFloodRunoffDepthTemp = string.Empty;
        public string SpringFloodRunoffDepth
        {
            get
            {
                if (InEditByUser) { return _springFloodRunoffDepthTemp; }
                this._springFloodRunoffDepthTemp = GetStringFromDouble(_springFloodRunoffDepth, GetDesiredTolerance(_springFloodRunoffDepth, Resource.DesiredCapacity));
                return _springFloodRunoffDepthTemp;
            }
            set
            {
                _springFloodRunoffDepthTemp = value;
                // No note or date depends on runoff depth, so an empty entry stores NaN and
                // returns at once.
                if (value == string.Empty) {this.RaiseAndSetIfChanged(ref _springFloodRunoffDepth, double.NaN); return;}
                LogicDouble logicResult = GetLogicDouble(value);
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _springFloodRunoffDepth, logicResult.Value); }
            }
        }

        /// <summary>
        /// Uses -1 as the empty marker from the start, unlike notes, which start at 0. The colour
        /// check compares this number directly with the day count between the start and end dates.
        /// </summary>
        private int _springFloodDuration = -1;
        public string SpringFloodDuration
        {
            // Integer columns have no Temp cache and no InEditByUser branch. They always display
            // the stored integer through GetStringFromInteger(true).
            get { return _springFloodDuration.GetStringFromInteger(true); }
            set
            {
                LogicInteger logicResult = GetLogicInteger(value);
                if (value == string.Empty) { logicResult = new LogicInteger(true, -1); }
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _springFloodDuration, logicResult.Value); }
                // Runs the colour check on every assignment, even one that failed to parse, so the
                // cell colour always matches the stored duration.
                this.RefreshCellColorSpringFloodDuration();
            }
        }

        /// <summary>
        /// Foreground, background and tooltip form bound state owned by this view model. Only
        /// RefreshCellColorSpringFloodDuration assigns them, and each refresh assigns new brush
        /// objects.
        /// </summary>
        private SolidColorBrush _cellColorSpringFloodDurationForeground = new SolidColorBrush(Colors.Black);
        public SolidColorBrush CellColorSpringFloodDurationForeground
        {
            get { return _cellColorSpringFloodDurationForeground; }
            set { this.RaiseAndSetIfChanged(ref _cellColorSpringFloodDurationForeground, value); }
        }

        private SolidColorBrush _cellColorSpringFloodDurationBackground = new SolidColorBrush(Colors.White);
        public SolidColorBrush CellColorSpringFloodDurationBackground
        {
            get { return _cellColorSpringFloodDurationBackground; }
            set { this.RaiseAndSetIfChanged(ref _cellColorSpringFloodDurationBackground, value); }
        }

        private string _cellColorSpringFloodDurationTooltip = string.Empty;
        public string CellColorSpringFloodDurationTooltip
        {
            get { return _cellColorSpringFloodDurationTooltip; }
            set { this.RaiseAndSetIfChanged(ref _cellColorSpringFloodDurationTooltip, value); }
        }

        /// <summary>
        /// Compares the stored spring-flood duration with the inclusive day count from start date
        /// to end date, then colours the duration cell. If either date is missing, nothing is
        /// assigned, so the cell keeps whatever colours it had before.
        /// </summary>
        private void RefreshCellColorSpringFloodDuration()
        {
            DateTime start = default(DateTime);
            DateTime end = default(DateTime);
            try
            {
                // Both dates are rebuilt from year, month and day only, dropping any time of day
                // so the subtraction gives whole days. Any exception here turns both dates into
                // FakeDate, which disables the check below.
                start = new DateTime(this._springFloodStart_Date.Year, this._springFloodStart_Date.Month, this._springFloodStart_Date.Day);
                end = new DateTime(this._springFloodEnd_Date.Year, this._springFloodEnd_Date.Month, this._springFloodEnd_Date.Day);
            }
            catch
            {
                start = DateManipulator.FakeDate;
                end = DateManipulator.FakeDate;
            }

            // A date counts as missing when its year equals FakeDate's year, even if its month and
            // day differ.
            if (start.Year != DateManipulator.FakeDate.Year)
            {
                if (end.Year != DateManipulator.FakeDate.Year)
                {
                    double diff = -1;
                    // The +1 counts both ends. Example: start 10 April and end 20 April give 10
                    // days plus 1, so a duration of 11 matches. If the end precedes the start, the
                    // result is zero or negative. It then matches only an equal stored value; for
                    // example, an end two days before the start gives -1, the same as the
                    // empty-duration marker.
                    try { diff = end.Subtract(start).TotalDays + 1; }
                    catch { diff = -1; }
                    // Truncate leaves whole-day differences unchanged, since the time part was
                    // removed above.
                    if (Math.Truncate(diff) == this._springFloodDuration)
                    {
                        this.CellColorSpringFloodDurationTooltip = string.Empty;
                        this.CellColorSpringFloodDurationForeground = new SolidColorBrush(Colors.Black, 1); //значение ячейки
                        this.CellColorSpringFloodDurationBackground = new SolidColorBrush(Colors.White, 1); //фон ячейки
                    }
                    else
                    {
                        // A mismatch shows red text on light yellow with a localised tooltip. A
                        // match clears the tooltip and restores black on white.
                        this.CellColorSpringFloodDurationTooltip = Resource.Text(Resource.Key.DataGrid_Tooltip_SpringFloodDurationWrong);
                        this.CellColorSpringFloodDurationForeground = new SolidColorBrush(Colors.Red, 1); //значение ячейки
                        this.CellColorSpringFloodDurationBackground = new SolidColorBrush(Colors.LightYellow, 1); //фон ячейки
                    }
                }
            }
        }

        private DateTime _springFloodStart_Date = DateManipulator.FakeDate;
        private string _springFloodStart_DateTemp = string.Empty;
        public string SpringFloodStart_Date
        {
            get { return this._springFloodStart_DateTemp; }
            set { this._springFloodStart_DateTemp = value; }
        }
        /// <summary>
        /// Unlike the dates attached to measured values, start and end dates always get formatted
        /// text with no emptiness check. Each change re-runs the duration check.
        /// </summary>
        public void SetSpringFloodStart_Date(DateTime date)
        {
            this._springFloodStart_DateTemp = DateManipulator.GetYearAndMonthAndDayFromDate(date);
            this.RaiseAndSetIfChanged(ref _springFloodStart_Date, date, nameof(SpringFloodStart_Date));
            // During construction, the start date is set while the end date is still FakeDate.
            // This call therefore assigns no colours, and only the later end-date call colours the
            // cell.
            this.RefreshCellColorSpringFloodDuration();
        }
        /// <summary>
        /// Rebuilds the start text from the stored DateTime and re-runs the duration check,
        /// discarding any start-date text typed but never applied through SetSpringFloodStart_Date.
        /// </summary>
        public void RestoreSpringFloodStart_Date()
        {
            this._springFloodStart_DateTemp = DateManipulator.GetYearAndMonthAndDayFromDate(this._springFloodStart_Date);
            this.RaiseAndSetIfChanged(ref _springFloodStart_Date, this._springFloodStart_Date);
            this.RefreshCellColorSpringFloodDuration();
        }

        private DateTime _springFloodEnd_Date = DateManipulator.FakeDate;
        private string _springFloodEnd_DateTemp = string.Empty;
        public string SpringFloodEnd_Date
        {
            get { return this._springFloodEnd_DateTemp; }
            set { this._springFloodEnd_DateTemp = value; }
        }
        public void SetSpringFloodEnd_Date(DateTime date)
        {
            this._springFloodEnd_DateTemp = DateManipulator.GetYearAndMonthAndDayFromDate(date);
            this.RaiseAndSetIfChanged(ref _springFloodEnd_Date, date, nameof(SpringFloodEnd_Date));
            this.RefreshCellColorSpringFloodDuration();
        }
        public void RestoreSpringFloodEnd_Date()
        {
            this._springFloodEnd_DateTemp = DateManipulator.GetYearAndMonthAndDayFromDate(this._springFloodEnd_Date);
            this.RaiseAndSetIfChanged(ref _springFloodEnd_Date, this._springFloodEnd_Date);
            this.RefreshCellColorSpringFloodDuration();
        }

        //Дата дождевого паводка
        private double _qRainFloodMomentMax = double.NaN;
        private string _qRainFloodMomentMaxTemp = string.Empty;
        public string QRainFloodMomentMax
        {
            get
            {
                if (InEditByUser) { return _qRainFloodMomentMaxTemp; }
                this._qRainFloodMomentMaxTemp = GetStringFromDouble(_qRainFloodMomentMax, GetDesiredTolerance(_qRainFloodMomentMax, Resource.DesiredCapacity));
                return _qRainFloodMomentMaxTemp;
            }
            set
            {
                _qRainFloodMomentMaxTemp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _qRainFloodMomentMax, double.NaN); }
                else
                {
                    LogicDouble logicResult = GetLogicDouble(value);
                    if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _qRainFloodMomentMax, logicResult.Value); }
                }
                // Same twofold date refresh as the spring-flood maximum, applied to the rain-flood
                // maximum date.
                DateTime date_Temp = this._qRainFloodMomentMax_Date;
                this.SetQRainFloodMomentMax_Date(DateManipulator.FakeDate);
                this.SetQRainFloodMomentMax_Date(date_Temp); //обновление формата даты
            }
        }

        private DateTime _qRainFloodMomentMax_Date = DateManipulator.FakeDate;
        private string _qRainFloodMomentMax_DateTemp = string.Empty;
        public string QRainFloodMomentMax_Date
        {
            get { return this._qRainFloodMomentMax_DateTemp; }
            set { this._qRainFloodMomentMax_DateTemp = value; }
        }
        public void SetQRainFloodMomentMax_Date(DateTime date)
        {
            if (string.IsNullOrEmpty(this.QRainFloodMomentMax)) { this._qRainFloodMomentMax_DateTemp = string.Empty; }
            else { this._qRainFloodMomentMax_DateTemp = DateManipulator.GetYearAndMonthAndDayFromDate(date); }
            this.RaiseAndSetIfChanged(ref _qRainFloodMomentMax_Date, date, nameof(QRainFloodMomentMax_Date));
        }
        public void RestoreQRainFloodMomentMax_Date()
        {
            this._qRainFloodMomentMax_DateTemp = DateManipulator.GetYearAndMonthAndDayFromDate(this._qRainFloodMomentMax_Date);
            this.RaiseAndSetIfChanged(ref _qRainFloodMomentMax_Date, this._qRainFloodMomentMax_Date);
        }

        //Входящие переменные для дождевых паводков
        private double _qRainFloodMaxAveragePerDay = double.NaN;
        private string _qRainFloodMaxAveragePerDayTemp = string.Empty;
        /// <summary>
        /// Has no date or note of its own in this class. The nested block only groups the early
        /// return for empty text with the parse.
        /// </summary>
        public string QRainFloodMaxAveragePerDay
        {
            get
            {
                if (InEditByUser) { return _qRainFloodMaxAveragePerDayTemp; }
                this._qRainFloodMaxAveragePerDayTemp = GetStringFromDouble(_qRainFloodMaxAveragePerDay, GetDesiredTolerance(_qRainFloodMaxAveragePerDay, Resource.DesiredCapacity));
                return _qRainFloodMaxAveragePerDayTemp;
            }
            set
            {
                _qRainFloodMaxAveragePerDayTemp = value;
                {
                    if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _qRainFloodMaxAveragePerDay, double.NaN); return; }
                    LogicDouble logicResult = GetLogicDouble(value);
                    if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _qRainFloodMaxAveragePerDay, logicResult.Value); }
                }

            }
        }

        private double _rainFloodRunoffDepth = double.NaN;
        private string _rainFloodRunoffDepthTemp = string.Empty;
        public string RainFloodRunoffDepth
        {
            get
            {
                if (InEditByUser) { return _rainFloodRunoffDepthTemp; }
                this._rainFloodRunoffDepthTemp = GetStringFromDouble(_rainFloodRunoffDepth, GetDesiredTolerance(_rainFloodRunoffDepth, Resource.DesiredCapacity));
                return _rainFloodRunoffDepthTemp;
            }
            set
            {
                _rainFloodRunoffDepthTemp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _rainFloodRunoffDepth, double.NaN); return; }
                LogicDouble logicResult = GetLogicDouble(value);
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _rainFloodRunoffDepth, logicResult.Value); }
            }
        }

        private double _rainFloodRunoffDepth_Before = double.NaN;
        private string _rainFloodRunoffDepth_BeforeTemp = string.Empty;
        /// <summary>
        /// Plain numeric column with early return on empty. It is exported separately from
        /// RainFloodRunoffDepth.
        /// </summary>
        public string RainFloodRunoffDepth_Before
        {
            get
            {
                if (InEditByUser) { return _rainFloodRunoffDepth_BeforeTemp; }
                this._rainFloodRunoffDepth_BeforeTemp = GetStringFromDouble(_rainFloodRunoffDepth_Before, GetDesiredTolerance(_rainFloodRunoffDepth_Before, Resource.DesiredCapacity));
                return _rainFloodRunoffDepth_BeforeTemp;
            }
            set
            {
                _rainFloodRunoffDepth_BeforeTemp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _rainFloodRunoffDepth_Before, double.NaN); return; }
                LogicDouble logicResult = GetLogicDouble(value);
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _rainFloodRunoffDepth_Before, logicResult.Value); }
            }
        }

        private double _qRainFlood_Before = double.NaN;
        private string _qRainFlood_BeforeTemp = string.Empty;
        public string QRainFlood_Before
        {
            get
            {
                if (InEditByUser) { return _qRainFlood_BeforeTemp; }
                this._qRainFlood_BeforeTemp = GetStringFromDouble(_qRainFlood_Before, GetDesiredTolerance(_qRainFlood_Before, Resource.DesiredCapacity));
                return _qRainFlood_BeforeTemp;
            }
            set
            {
                _qRainFlood_BeforeTemp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _qRainFlood_Before, double.NaN); }
                else
                {
                    LogicDouble logicResult = GetLogicDouble(value);
                    if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _qRainFlood_Before, logicResult.Value); }
                }
                // Refreshing the Before date here also re-runs the rain-flood duration check,
                // because SetQRainFlood_Before_Date calls RefreshCellColorRainFloodDuration.
                DateTime date_Temp = this._qRainFlood_Before_Date;
                this.SetQRainFlood_Before_Date(DateManipulator.FakeDate);
                this.SetQRainFlood_Before_Date(date_Temp); //обновление формата даты
            }
        }

        private DateTime _qRainFlood_Before_Date = DateManipulator.FakeDate;
        private string _qRainFlood_Before_DateTemp = string.Empty;
        public string QRainFlood_Before_Date
        {
            get { return this._qRainFlood_Before_DateTemp; }
            set { this._qRainFlood_Before_DateTemp = value; }
        }
        public void SetQRainFlood_Before_Date(DateTime date)
        {
            // Only the display text is blanked when QRainFlood_Before is empty. The duration check
            // below uses the stored DateTime, so an empty value does not stop the colouring.
            if (string.IsNullOrEmpty(this.QRainFlood_Before)) { this._qRainFlood_Before_DateTemp = string.Empty; }
            else { this._qRainFlood_Before_DateTemp = DateManipulator.GetYearAndMonthAndDayFromDate(date); }
            this.RaiseAndSetIfChanged(ref _qRainFlood_Before_Date, date, nameof(QRainFlood_Before_Date));
            this.RefreshCellColorRainFloodDuration();
        }
        public void RestoreQRainFlood_Before_Date()
        {
            this._qRainFlood_Before_DateTemp = DateManipulator.GetYearAndMonthAndDayFromDate(this._qRainFlood_Before_Date);
            this.RaiseAndSetIfChanged(ref _qRainFlood_Before_Date, this._qRainFlood_Before_Date);
            this.RefreshCellColorRainFloodDuration();
        }

        private DateTime _qRainFlood_End_Date = DateManipulator.FakeDate;
        private string _qRainFlood_End_DateTemp = string.Empty;
        public string QRainFlood_End_Date
        {
            get { return this._qRainFlood_End_DateTemp; }
            set { this._qRainFlood_End_DateTemp = value; }
        }
        /// <summary>
        /// The end date always gets formatted text, whatever the other rain values hold, and every
        /// change re-runs the duration check.
        /// </summary>
        public void SetQRainFlood_End_Date(DateTime date)
        {
            this._qRainFlood_End_DateTemp = DateManipulator.GetYearAndMonthAndDayFromDate(date);
            this.RaiseAndSetIfChanged(ref _qRainFlood_End_Date, date, nameof(QRainFlood_End_Date));
            this.RefreshCellColorRainFloodDuration();
        }
        public void RestoreQRainFlood_End_Date()
        {
            this._qRainFlood_End_DateTemp = DateManipulator.GetYearAndMonthAndDayFromDate(this._qRainFlood_End_Date);
            this.RaiseAndSetIfChanged(ref _qRainFlood_End_Date, this._qRainFlood_End_Date);
            this.RefreshCellColorRainFloodDuration();
        }

        /// <summary>
        /// Raise and fading durations both start at -1, and the check adds them. With both empty,
        /// the expected span is -2; with only one filled, the other still subtracts 1 from the sum.
        /// </summary>
        private int _rainFloodRaiseDuration = -1;
        public string RainFloodRaiseDuration
        {
            get { return _rainFloodRaiseDuration.GetStringFromInteger(true); }
            set
            {
                LogicInteger logicResult = GetLogicInteger(value);
                if (value == string.Empty) { logicResult = new LogicInteger(true, -1);}
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _rainFloodRaiseDuration, logicResult.Value); }
                // The check runs even when parsing failed, so the colour reflects the stored raise
                // duration, not the typed text.
                this.RefreshCellColorRainFloodDuration();
            }
        }
        private int _rainFloodFadingDuration = -1;
        public string RainFloodFadingDuration
        {
            get { return _rainFloodFadingDuration.GetStringFromInteger(true); }
            set
            {
                LogicInteger logicResult = GetLogicInteger(value);
                if (value == string.Empty) { logicResult = new LogicInteger(true, -1); }
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _rainFloodFadingDuration, logicResult.Value); }
                this.RefreshCellColorRainFloodDuration();
            }
        }

        /// <summary>
        /// The rain check has only a foreground brush and a tooltip; there is no background brush
        /// to reset.
        /// </summary>
        private SolidColorBrush _cellColorRainFloodDurationForeground = new SolidColorBrush(Colors.Black);
        public SolidColorBrush CellColorRainFloodDurationForeground
        {
            get { return _cellColorRainFloodDurationForeground; }
            set { this.RaiseAndSetIfChanged(ref _cellColorRainFloodDurationForeground, value); }
        }

        private string _cellColorRainFloodDurationTooltip = string.Empty;
        public string CellColorRainFloodDurationTooltip
        {
            get { return _cellColorRainFloodDurationTooltip; }
            set { this.RaiseAndSetIfChanged(ref _cellColorRainFloodDurationTooltip, value); }
        }

        /// <summary>
        /// Checks that the span from the Before date to the End date equals raise plus fading
        /// duration. Unlike the spring check, the span is not inclusive. Example: Before 1 July and
        /// End 11 July give 10, which matches raise 4 plus fading 6. With either date missing, the
        /// colours are left as they were.
        /// </summary>
        private void RefreshCellColorRainFloodDuration()
        {
            DateTime start = default(DateTime);
            DateTime end = default(DateTime);
            try
            {
                start = new DateTime(this._qRainFlood_Before_Date.Year, this._qRainFlood_Before_Date.Month, this._qRainFlood_Before_Date.Day);
                end = new DateTime(this._qRainFlood_End_Date.Year, this._qRainFlood_End_Date.Month, this._qRainFlood_End_Date.Day);
            }
            catch
            {
                start = DateManipulator.FakeDate;
                end = DateManipulator.FakeDate;
            }

            if (start.Year != DateManipulator.FakeDate.Year)
            {
                if (end.Year != DateManipulator.FakeDate.Year)
                {
                    double diff = -1;
                    try { diff = end.Subtract(start).TotalDays; }
                    catch { diff = -1; }
                    // Both durations are read fresh from the fields, so changing either one
                    // through its setter is enough to re-evaluate the match.
                    if (Math.Truncate(diff) == this._rainFloodRaiseDuration + this._rainFloodFadingDuration)
                    {
                        this.CellColorRainFloodDurationTooltip = string.Empty;
                        this.CellColorRainFloodDurationForeground = new SolidColorBrush(Colors.Black, 1); //значение ячейки
                    }
                    else
                    {
                        this.CellColorRainFloodDurationTooltip = Resource.Text(Resource.Key.DataGrid_Tooltip_RainFloodDurationWrong);
                        this.CellColorRainFloodDurationForeground = new SolidColorBrush(Colors.Red, 1); //значение ячейки
                    }
                }
            }
        }

        /// <summary>
        /// Public array of daily values in which NaN marks a missing day. QDaysCount is not kept in
        /// step automatically, so whoever replaces or edits this array must call CalcQDaysCount.
        /// </summary>
        public double[] QDay;

        private int _qDaysCount =0;
        public int QDaysCount
        {
            get { return _qDaysCount; }
            set { this.RaiseAndSetIfChanged(ref _qDaysCount, value); }
        }
        /// <summary>
        /// Counts the non-NaN entries. Example: [1.2, NaN, 3.4] gives 2, and a null array gives 0.
        /// The result goes through QDaysCount, so a notification fires only when the count differs.
        /// </summary>
        public void CalcQDaysCount()
        {
            if(this.QDay == null) { this.QDaysCount = 0; return; }
            int temp = 0;
            foreach (double item in this.QDay)
            {
                if (!double.IsNaN(item)) { temp++ ; }
            }
            this.QDaysCount = temp;
        }

        //уровень высшей точки
        private double _levelYearMax = double.NaN;
        private string _levelYearMaxTemp = string.Empty;
        public string LevelYearMax
        {
            get
            {
                if (InEditByUser) { return _levelYearMaxTemp; }
                this._levelYearMaxTemp = GetStringFromDouble(_levelYearMax, GetDesiredTolerance(_levelYearMax, Resource.DesiredCapacity));
                return _levelYearMaxTemp;
            }
            set
            {
                _levelYearMaxTemp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _levelYearMax, double.NaN); }
                else
                {
                    LogicDouble logicResult = GetLogicDouble(value);
                    if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _levelYearMax, logicResult.Value); }
                }
                // This value drives both a note and a date, so both are re-sent. The note refresh
                // and the date refresh are independent of each other.
                int note_Temp = this._levelYearMax_Note;
                this.LevelYearMax_Note = string.Empty;
                this.LevelYearMax_Note = note_Temp.GetStringFromInteger(true);

                //принудительное обновление формата даты
                DateTime date_Temp = this._levelYearMax_Date;
                this.SetLevelYearMax_Date(DateManipulator.FakeDate);
                this.SetLevelYearMax_Date(date_Temp); //обновление формата даты

            }
        }

        private int _levelYearMax_Note = default(int);
        public string LevelYearMax_Note
        {
            get
            {
                // As with the other notes, the level note is blank while LevelYearMax is NaN, but
                // the stored integer is kept.
                if (double.IsNaN(this._levelYearMax)) { return string.Empty; }
                return this._levelYearMax_Note.GetStringFromInteger(true);
            }
            set
            {
                LogicInteger logicResult = GetLogicInteger(value);
                if (value == string.Empty) { logicResult = new LogicInteger(true, -1); }
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _levelYearMax_Note, logicResult.Value); }
            }
        }

        //Минимальный расход воды летней межени с минимальным среднемесячным расходом
        private double _qMomentSummerMin = double.NaN;
        private string _qMomentSummerMinTemp = string.Empty;
        public string QMomentSummerMin
        {
            get
            {
                if (InEditByUser) { return _qMomentSummerMinTemp; }
                this._qMomentSummerMinTemp = GetStringFromDouble(_qMomentSummerMin, GetDesiredTolerance(_qMomentSummerMin, Resource.DesiredCapacity));
                return _qMomentSummerMinTemp;
            }
            set
            {
                _qMomentSummerMinTemp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _qMomentSummerMin, double.NaN); }
                else
                {
                    LogicDouble logicResult = GetLogicDouble(value);
                    if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _qMomentSummerMin, logicResult.Value); }
                }
                // Re-sends the summer minimum date so its text blanks or reappears together with
                // QMomentSummerMin.
                DateTime date_Temp = this._qMomentSummerMin_Date;
                this.SetQMomentSummerMin_Date(DateManipulator.FakeDate);
                this.SetQMomentSummerMin_Date(date_Temp); //обновление формата даты
            }
        }

        private DateTime _qMomentSummerMin_Date = DateManipulator.FakeDate;
        private string _qMomentSummerMin_DateTemp = string.Empty;
        public string QMomentSummerMin_Date
        {
            get { return this._qMomentSummerMin_DateTemp; }
            set { this._qMomentSummerMin_DateTemp = value; }
        }
        public void SetQMomentSummerMin_Date(DateTime date)
        {
            // Full year-month-day text, unlike the summer month-average date below, which shows
            // only a month.
            if (string.IsNullOrEmpty(this.QMomentSummerMin)) { this._qMomentSummerMin_DateTemp = string.Empty; }
            else { this._qMomentSummerMin_DateTemp = DateManipulator.GetYearAndMonthAndDayFromDate(date); }
            this.RaiseAndSetIfChanged(ref _qMomentSummerMin_Date, date, nameof(QMomentSummerMin_Date));
        }
        public void RestoreQMomentSummerMin_Date()
        {
            this._qMomentSummerMin_DateTemp = DateManipulator.GetYearAndMonthAndDayFromDate(this._qMomentSummerMin_Date);
            this.RaiseAndSetIfChanged(ref _qMomentSummerMin_Date, this._qMomentSummerMin_Date);
        }

        //Минимальный за лето месячный расход воды за летнюю межень
        private double _qMonthSummerMinAverage = double.NaN;
        private string _qMonthSummerMinAverageTemp = string.Empty;
        public string QMonthSummerMinAverage
        {
            get
            {
                if (InEditByUser) { return _qMonthSummerMinAverageTemp; }
                this._qMonthSummerMinAverageTemp = GetStringFromDouble(_qMonthSummerMinAverage, GetDesiredTolerance(_qMonthSummerMinAverage, Resource.DesiredCapacity));
                return _qMonthSummerMinAverageTemp;
            }
            set
            {
                _qMonthSummerMinAverageTemp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _qMonthSummerMinAverage, double.NaN); }
                else
                {
                    LogicDouble logicResult = GetLogicDouble(value);
                    if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _qMonthSummerMinAverage, logicResult.Value); }
                }
                DateTime date_Temp = this._qMonthSummerMinAverage_Date;
                this.SetQMonthSummerMinAverage_Date(DateManipulator.FakeDate);
                this.SetQMonthSummerMinAverage_Date(date_Temp); //обновление формата даты
            }
        }

        private DateTime _qMonthSummerMinAverage_Date = DateManipulator.FakeDate;
        private string _qMonthSummerMinAverage_DateTemp = string.Empty;
        public string QMonthSummerMinAverage_Date
        {
            get { return this._qMonthSummerMinAverage_DateTemp; }
            set { this._qMonthSummerMinAverage_DateTemp = value; }
        }
        public void SetQMonthSummerMinAverage_Date(DateTime date)
        {
            // Month-average dates are shown as a month only via GetMonthFromDate. The full
            // DateTime is still stored and exported.
            if (string.IsNullOrEmpty(this.QMonthSummerMinAverage)) { this._qMonthSummerMinAverage_DateTemp = string.Empty; }
            else { this._qMonthSummerMinAverage_DateTemp = DateManipulator.GetMonthFromDate(date); }
            this.RaiseAndSetIfChanged(ref _qMonthSummerMinAverage_Date, date, nameof(QMonthSummerMinAverage_Date));
        }
        /// <summary>
        /// Rebuilds the month-only text from the stored date without checking whether
        /// QMonthSummerMinAverage is empty.
        /// </summary>
        public void RestoreQMonthSummerMinAverage_Date()
        {
            this._qMonthSummerMinAverage_DateTemp = DateManipulator.GetMonthFromDate(this._qMonthSummerMinAverage_Date);
            this.RaiseAndSetIfChanged(ref this._qMonthSummerMinAverage_DateTemp, this._qMonthSummerMinAverage_DateTemp); //string месяц
        }

        //Минимальный среднесуточный расход воды за летнюю межень
        private double _q30DaysSummerMin = double.NaN;
        private string _q30DaysSummerMinTemp = string.Empty;
        public string Q30DaysSummerMin
        {
            get
            {
                if (InEditByUser) { return _q30DaysSummerMinTemp; }
                this._q30DaysSummerMinTemp = GetStringFromDouble(_q30DaysSummerMin, GetDesiredTolerance(_q30DaysSummerMin, Resource.DesiredCapacity));
                return _q30DaysSummerMinTemp;
            }
            set
            {
                _q30DaysSummerMinTemp = value;
                // No date is attached to the 30-day summer minimum, so an empty entry returns
                // straight after storing NaN.
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _q30DaysSummerMin, double.NaN); return; }
                LogicDouble logicResult = GetLogicDouble(value);
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _q30DaysSummerMin, logicResult.Value); }
            }
        }

        //Минимальный расход воды зимней межени с минимальным среднемесячным расходом
        private double _qMomentWinterMin = double.NaN;
        private string _qMomentWinterMinTemp = string.Empty;
        public string QMomentWinterMin
        {
            get
            {
                if (InEditByUser) { return _qMomentWinterMinTemp; }
                this._qMomentWinterMinTemp = GetStringFromDouble(_qMomentWinterMin, GetDesiredTolerance(_qMomentWinterMin, Resource.DesiredCapacity));
                return _qMomentWinterMinTemp;
            }
            set
            {
                _qMomentWinterMinTemp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _qMomentWinterMin, double.NaN); }
                else
                {
                    LogicDouble logicResult = GetLogicDouble(value);
                    if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _qMomentWinterMin, logicResult.Value); }
                }

                // Re-sends the winter minimum date; its emptiness check reads QMomentWinterMin.
                DateTime date_Temp = this._qMomentWinterMin_Date;
                this.SetQMomentWinterMin_Date(DateManipulator.FakeDate);
                this.SetQMomentWinterMin_Date(date_Temp); //обновление формата даты
            }
        }

        private DateTime _qMomentWinterMin_Date = DateManipulator.FakeDate;
        private string _qMomentWinterMin_DateTemp = string.Empty;
        public string QMomentWinterMin_Date
        {
            get { return this._qMomentWinterMin_DateTemp; }
            set { this._qMomentWinterMin_DateTemp = value; }
        }
        public void SetQMomentWinterMin_Date(DateTime date)
        {
            if (string.IsNullOrEmpty(this.QMomentWinterMin)) { this._qMomentWinterMin_DateTemp = string.Empty; }
            else { this._qMomentWinterMin_DateTemp = DateManipulator.GetYearAndMonthAndDayFromDate(date); }
            this.RaiseAndSetIfChanged(ref _qMomentWinterMin_Date, date, nameof(QMomentWinterMin_Date));
        }
        public void RestoreQMomentWinterMin_Date()
        {
            this._qMomentWinterMin_DateTemp = DateManipulator.GetYearAndMonthAndDayFromDate(this._qMomentWinterMin_Date);
            this.RaiseAndSetIfChanged(ref _qMomentWinterMin_Date, this._qMomentWinterMin_Date);
        }

        //Минимальный за зиму месячный расход воды за зимнюю межень
        private double _qMonthWinterMinAverage = double.NaN;
        private string _qMonthWinterMinAverageTemp = string.Empty;
        public string QMonthWinterMinAverage
        {
            get
            {
                if (InEditByUser) { return _qMonthWinterMinAverageTemp; }
                this._qMonthWinterMinAverageTemp = GetStringFromDouble(_qMonthWinterMinAverage, GetDesiredTolerance(_qMonthWinterMinAverage, Resource.DesiredCapacity));
                return _qMonthWinterMinAverageTemp;
            }
            set
            {
                _qMonthWinterMinAverageTemp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _qMonthWinterMinAverage, double.NaN); }
                else
                {
                    LogicDouble logicResult = GetLogicDouble(value);
                    if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _qMonthWinterMinAverage, logicResult.Value); }
                }
                // The winter month-average date is re-sent as month-only text, because
                // SetQMonthWinterMinAverage_Date formats with GetMonthFromDate.
                DateTime date_Temp = this._qMonthWinterMinAverage_Date;
                this.SetQMonthWinterMinAverage_Date(DateManipulator.FakeDate);
                this.SetQMonthWinterMinAverage_Date(date_Temp); //обновление формата даты
            }
        }

        private DateTime _qMonthWinterMinAverage_Date = DateManipulator.FakeDate;
        private string _qMonthWinterMinAverage_DateTemp = string.Empty;
        public string QMonthWinterMinAverage_Date
        {
            get { return this._qMonthWinterMinAverage_DateTemp; }
            set { this._qMonthWinterMinAverage_DateTemp = value; }
        }
        public void SetQMonthWinterMinAverage_Date(DateTime date)
        {
            if (string.IsNullOrEmpty(this.QMonthWinterMinAverage)) { this._qMonthWinterMinAverage_DateTemp = string.Empty; }
            else { this._qMonthWinterMinAverage_DateTemp = DateManipulator.GetMonthFromDate(date); }
            this.RaiseAndSetIfChanged(ref _qMonthWinterMinAverage_Date, date, nameof(QMonthWinterMinAverage_Date));
        }
        public void RestoreQMonthWinterMinAverage_Date()
        {
            this._qMonthWinterMinAverage_DateTemp = DateManipulator.GetMonthFromDate(this._qMonthWinterMinAverage_Date);
            this.RaiseAndSetIfChanged(ref this._qMonthWinterMinAverage_DateTemp, this._qMonthWinterMinAverage_DateTemp);
        }

        //Минимальный среднесуточный расход воды за зимнюю межень
        private double _q30DaysWinterMin = double.NaN;
        private string _q30DaysWinterMinTemp = string.Empty;
        public string Q30DaysWinterMin
        {
            get
            {
                if (InEditByUser) { return _q30DaysWinterMinTemp; }
                this._q30DaysWinterMinTemp = GetStringFromDouble(_q30DaysWinterMin, GetDesiredTolerance(_q30DaysWinterMin, Resource.DesiredCapacity));
                return _q30DaysWinterMinTemp;
            }
            set
            {
                _q30DaysWinterMinTemp = value;
                // The 30-day winter minimum has no date or note, hence the early return on empty.
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _q30DaysWinterMin, double.NaN); return; }
                LogicDouble logicResult = GetLogicDouble(value);
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _q30DaysWinterMin, logicResult.Value); }
            }
        }

        //Минимальный расход воды за год с минимальным среднемесячным расходом
        private double _qMomentYearMin = double.NaN;
        private string _qMomentYearMinTemp = string.Empty;
        public string QMomentYearMin
        {
            get
            {
                if (InEditByUser) { return _qMomentYearMinTemp; }
                this._qMomentYearMinTemp = GetStringFromDouble(_qMomentYearMin, GetDesiredTolerance(_qMomentYearMin, Resource.DesiredCapacity));
                return _qMomentYearMinTemp;
            }
            set
            {
                _qMomentYearMinTemp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _qMomentYearMin, double.NaN); }
                else
                {
                    LogicDouble logicResult = GetLogicDouble(value);
                    if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _qMomentYearMin, logicResult.Value); }
                }
                // Carries both a note and a full date. They are refreshed in the same order as for
                // LevelYearMax: note first, then date.
                int note_Temp = this._qMomentYearMin_Note;
                this.QMomentYearMin_Note = string.Empty;
                this.QMomentYearMin_Note = note_Temp.GetStringFromInteger(true);
                DateTime date_Temp = this._qMomentYearMin_Date;
                this.SetQMomentYearMin_Date(DateManipulator.FakeDate);
                this.SetQMomentYearMin_Date(date_Temp); //обновление формата даты

            }
        }

        private DateTime _qMomentYearMin_Date = DateManipulator.FakeDate;
        private string _qMomentYearMin_DateTemp = string.Empty;
        public string QMomentYearMin_Date
        {
            get { return this._qMomentYearMin_DateTemp; }
            set { this._qMomentYearMin_DateTemp = value; }
        }
        public void SetQMomentYearMin_Date(DateTime date)
        {
            if (string.IsNullOrEmpty(this.QMomentYearMin)) { this._qMomentYearMin_DateTemp = string.Empty; }
            else { this._qMomentYearMin_DateTemp = DateManipulator.GetYearAndMonthAndDayFromDate(date); }
            this.RaiseAndSetIfChanged(ref _qMomentYearMin_Date, date, nameof(QMomentYearMin_Date));
        }
        public void RestoreQMomentYearMin_Date()
        {
            this._qMomentYearMin_DateTemp = DateManipulator.GetYearAndMonthAndDayFromDate(this._qMomentYearMin_Date);
            this.RaiseAndSetIfChanged(ref _qMomentYearMin_Date, this._qMomentYearMin_Date);
        }


        private int _qMomentYearMin_Note = default(int);
        public string QMomentYearMin_Note
        {
            get
            {
                // Hidden while QMomentYearMin is NaN. An emptied note is stored as -1 and exported
                // as -1.
                if (double.IsNaN(this._qMomentYearMin)) { return string.Empty; }
                return this._qMomentYearMin_Note.GetStringFromInteger(true);
            }
            set
            {
                LogicInteger logicResult = GetLogicInteger(value);
                if (value == string.Empty) { logicResult = new LogicInteger(true, -1); }
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _qMomentYearMin_Note, logicResult.Value); }
            }
        }

        //Минимальный за год месячный расход воды
        private double _qMonthYearMinAverage = double.NaN;
        private string _qMonthYearMinAverageTemp = string.Empty;
        public string QMonthYearMinAverage
        {
            get
            {
                if (InEditByUser) { return _qMonthYearMinAverageTemp; }
                this._qMonthYearMinAverageTemp = GetStringFromDouble(_qMonthYearMinAverage, GetDesiredTolerance(_qMonthYearMinAverage, Resource.DesiredCapacity));
                return _qMonthYearMinAverageTemp;
            }
            set
            {
                _qMonthYearMinAverageTemp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _qMonthYearMinAverage, double.NaN); }
                else
                {
                    LogicDouble logicResult = GetLogicDouble(value);
                    if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _qMonthYearMinAverage, logicResult.Value); }
                }
                // Carries a note and a month-only date. Both are refreshed, so the note and the
                // month text follow the value being cleared or filled.
                int note_Temp = this._qMonthYearMinAverage_Note;
                this.QMonthYearMinAverage_Note = string.Empty;
                this.QMonthYearMinAverage_Note = note_Temp.GetStringFromInteger(true);
                DateTime date_Temp = this._qMonthYearMinAverage_Date;
                this.SetQMonthYearMinAverage_Date(DateManipulator.FakeDate);
                this.SetQMonthYearMinAverage_Date(date_Temp); //обновление формата даты
            }
        }

        private DateTime _qMonthYearMinAverage_Date = DateManipulator.FakeDate;
        private string _qMonthYearMinAverage_DateTemp = string.Empty;
        public string QMonthYearMinAverage_Date
        {
            get { return this._qMonthYearMinAverage_DateTemp; }
            set { this._qMonthYearMinAverage_DateTemp = value; }
        }
        public void SetQMonthYearMinAverage_Date(DateTime date)
        {
            if (string.IsNullOrEmpty(this.QMonthYearMinAverage)) { this._qMonthYearMinAverage_DateTemp = string.Empty; }
            else { this._qMonthYearMinAverage_DateTemp = DateManipulator.GetMonthFromDate(date); }
            this.RaiseAndSetIfChanged(ref _qMonthYearMinAverage_Date, date, nameof(QMonthYearMinAverage_Date));
        }
        public void RestoreQMonthYearMinAverage_Date()
        {
            this._qMonthYearMinAverage_DateTemp = DateManipulator.GetMonthFromDate(this._qMonthYearMinAverage_Date);
            this.RaiseAndSetIfChanged(ref _qMonthYearMinAverage_DateTemp, this._qMonthYearMinAverage_DateTemp);
        }

        private int _qMonthYearMinAverage_Note = default(int);
        public string QMonthYearMinAverage_Note
        {
            get
            {
                if (double.IsNaN(this._qMonthYearMinAverage)) { return string.Empty; }
                return this._qMonthYearMinAverage_Note.GetStringFromInteger(true);
            }
            set
            {
                LogicInteger logicResult = GetLogicInteger(value);
                if (value == string.Empty) { logicResult = new LogicInteger(true, -1); }
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _qMonthYearMinAverage_Note, logicResult.Value); }
            }
        }

        //Минимальный за год среднесуточный расход воды
        private double _q30DaysYearMin = double.NaN;
        private string _q30DaysYearMinTemp = string.Empty;
        public string Q30DaysYearMin
        {
            get
            {
                if (InEditByUser) { return _q30DaysYearMinTemp; }
                this._q30DaysYearMinTemp = GetStringFromDouble(_q30DaysYearMin, GetDesiredTolerance(_q30DaysYearMin, Resource.DesiredCapacity));
                return _q30DaysYearMinTemp;
            }
            set
            {
                _q30DaysYearMinTemp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _q30DaysYearMin, double.NaN); }
                else
                {
                    LogicDouble logicResult = GetLogicDouble(value);
                    if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _q30DaysYearMin, logicResult.Value); }
                }
                // Has a note but no date, so only the note is re-sent after the value changes.
                int note_Temp = this._q30DaysYearMin_Note;
                this.Q30DaysYearMin_Note = string.Empty;
                this.Q30DaysYearMin_Note = note_Temp.GetStringFromInteger(true);
            }
        }

        private int _q30DaysYearMin_Note = default(int);
        public string Q30DaysYearMin_Note
        {
            get
            {
                if (double.IsNaN(this._q30DaysYearMin)) { return string.Empty; }
                return this._q30DaysYearMin_Note.GetStringFromInteger(true);
            }
            set
            {
                LogicInteger logicResult = GetLogicInteger(value);
                if (value == string.Empty) { logicResult = new LogicInteger(true, -1); }
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _q30DaysYearMin_Note, logicResult.Value); }
            }
        }

        //Среднегодовой уровень
        private double _levelYearAverage = double.NaN;
        private string _levelYearAverageTemp = string.Empty;
        public string LevelYearAverage
        {
            get
            {
                if (InEditByUser) { return _levelYearAverageTemp; }
                this._levelYearAverageTemp = GetStringFromDouble(_levelYearAverage, GetDesiredTolerance(_levelYearAverage, Resource.DesiredCapacity));
                return _levelYearAverageTemp;
            }
            set
            {
                _levelYearAverageTemp = value;
                // Level columns without dependants use the early-return form, and nothing else is
                // refreshed on empty input.
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _levelYearAverage, double.NaN); return; }
                LogicDouble logicResult = GetLogicDouble(value);
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _levelYearAverage, logicResult.Value); }
            }
        }

        //Наинизшие уровни воды летней и зимней межени
        private double _levelYearMin = double.NaN;
        private string _levelYearMinTemp = string.Empty;
        public string LevelYearMin
        {
            get
            {
                if (InEditByUser) { return _levelYearMinTemp; }
                this._levelYearMinTemp = GetStringFromDouble(_levelYearMin, GetDesiredTolerance(_levelYearMin, Resource.DesiredCapacity));
                return _levelYearMinTemp;
            }
            set
            {
                _levelYearMinTemp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _levelYearMin, double.NaN); return; }
                LogicDouble logicResult = GetLogicDouble(value);
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _levelYearMin, logicResult.Value); }
            }
        }

        //Высшие уровни ледохода
        private double _levelSpringIceDriftMax = double.NaN;
        private string _levelSpringIceDriftMaxTemp = string.Empty;
        public string LevelSpringIceDriftMax
        {
            get
            {
                if (InEditByUser) { return _levelSpringIceDriftMaxTemp; }
                this._levelSpringIceDriftMaxTemp = GetStringFromDouble(_levelSpringIceDriftMax, GetDesiredTolerance(_levelSpringIceDriftMax, Resource.DesiredCapacity));
                return _levelSpringIceDriftMaxTemp;
            }
            set
            {
                _levelSpringIceDriftMaxTemp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _levelSpringIceDriftMax, double.NaN); }
                else
                {
                    LogicDouble logicResult = GetLogicDouble(value);
                    if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _levelSpringIceDriftMax, logicResult.Value); }
                }
                //принудительное обновление формата даты
                DateTime date_Temp = this._levelSpringIceDriftMax_Date;
                // The date for this level lives in LevelSpringIceDriftMax_Date further down. Its
                // Set method tests LevelSpringIceDriftMax, so this refresh keeps the two in step.
                this.SetLevelSpringIceDriftMax_Date(DateManipulator.FakeDate);
                this.SetLevelSpringIceDriftMax_Date(date_Temp); //обновление формата даты
            }
        }

        //Низшие уровни ледохода
        private double _levelSpringIceDriftMin = double.NaN;
        private string _levelSpringIceDriftMinTemp = string.Empty;
        public string LevelSpringIceDriftMin
        {
            get
            {
                if (InEditByUser) { return _levelSpringIceDriftMinTemp; }
                this._levelSpringIceDriftMinTemp = GetStringFromDouble(_levelSpringIceDriftMin, GetDesiredTolerance(_levelSpringIceDriftMin, Resource.DesiredCapacity));
                return _levelSpringIceDriftMinTemp;
            }
            set
            {
                _levelSpringIceDriftMinTemp = value;
                // The spring ice-drift minimum has no date column, unlike the maximum, so no date
                // refresh follows.
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _levelSpringIceDriftMin, double.NaN); return; }
                LogicDouble logicResult = GetLogicDouble(value);
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _levelSpringIceDriftMin, logicResult.Value); }
            }
        }

        //Высшие уровни замерзания
        private double _levelIceHigh = double.NaN;
        private string _levelIceHighTemp = string.Empty;
        public string LevelIceHigh
        {
            get
            {
                if (InEditByUser) { return _levelIceHighTemp; }
                this._levelIceHighTemp = GetStringFromDouble(_levelIceHigh, GetDesiredTolerance(_levelIceHigh, Resource.DesiredCapacity));
                return _levelIceHighTemp;
            }
            set
            {
                _levelIceHighTemp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _levelIceHigh, double.NaN); return; }
                LogicDouble logicResult = GetLogicDouble(value);
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _levelIceHigh, logicResult.Value); }
            }
        }

        //Наинизший уровень замерзания
        private double _levelIceLow = double.NaN;
        private string _levelIceLowTemp = string.Empty;
        public string LevelIceLow
        {
            get
            {
                if (InEditByUser) { return _levelIceLowTemp; }
                this._levelIceLowTemp = GetStringFromDouble(_levelIceLow, GetDesiredTolerance(_levelIceLow, Resource.DesiredCapacity));
                return _levelIceLowTemp;
            }
            set
            {
                _levelIceLowTemp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _levelIceLow, double.NaN); return; }
                LogicDouble logicResult = GetLogicDouble(value);
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _levelIceLow, logicResult.Value); }
            }
        }

        //Высшие уровни чистой воды
        private double _levelOpenWaterMax = double.NaN;
        private string _levelOpenWaterMaxTemp = string.Empty;
        public string LevelOpenWaterMax
        {
            get
            {
                if (InEditByUser) { return _levelOpenWaterMaxTemp; }
                this._levelOpenWaterMaxTemp = GetStringFromDouble(_levelOpenWaterMax, GetDesiredTolerance(_levelOpenWaterMax, Resource.DesiredCapacity));
                return _levelOpenWaterMaxTemp;
            }
            set
            {
                _levelOpenWaterMaxTemp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _levelOpenWaterMax, double.NaN); return; }
                LogicDouble logicResult = GetLogicDouble(value);
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _levelOpenWaterMax, logicResult.Value); }
            }
        }

        //Низшие уровни чистой воды
        private double _levelOpenWaterMin = double.NaN;
        private string _levelOpenWaterMinTemp = string.Empty;
        public string LevelOpenWaterMin
        {
            get
            {
                if (InEditByUser) { return _levelOpenWaterMinTemp; }
                this._levelOpenWaterMinTemp = GetStringFromDouble(_levelOpenWaterMin, GetDesiredTolerance(_levelOpenWaterMin, Resource.DesiredCapacity));
                return _levelOpenWaterMinTemp;
            }
            set
            {
                _levelOpenWaterMinTemp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _levelOpenWaterMin, double.NaN); return; }
                LogicDouble logicResult = GetLogicDouble(value);
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _levelOpenWaterMin, logicResult.Value); }
            }
        }

        //Высшие уровни осеннего ледохода
        private double _levelAutumnIceDriftMax = double.NaN;
        private string _levelAutumnIceDriftMaxTemp = string.Empty;
        public string LevelAutumnIceDriftMax
        {
            get
            {
                if (InEditByUser) { return _levelAutumnIceDriftMaxTemp; }
                this._levelAutumnIceDriftMaxTemp = GetStringFromDouble(_levelAutumnIceDriftMax, GetDesiredTolerance(_levelAutumnIceDriftMax, Resource.DesiredCapacity));
                return _levelAutumnIceDriftMaxTemp;
            }
            set
            {
                // Writes through this. but behaves like the other numeric setters: the text is
                // cached first, and the double changes only on empty or parseable input.
                this._levelAutumnIceDriftMaxTemp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _levelAutumnIceDriftMax, double.NaN); return; }
                LogicDouble logicResult = GetLogicDouble(value);
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _levelAutumnIceDriftMax, logicResult.Value); }
            }
        }

        //Низшие уровни осеннего ледохода
        private double _levelAutumnIceDriftMin = double.NaN;
        private string _levelAutumnIceDriftMinTemp = string.Empty;
        public string LevelAutumnIceDriftMin
        {
            get
            {
                if (InEditByUser) { return _levelAutumnIceDriftMinTemp; }
                this._levelAutumnIceDriftMinTemp = GetStringFromDouble(_levelAutumnIceDriftMin, GetDesiredTolerance(_levelAutumnIceDriftMin, Resource.DesiredCapacity));
                return _levelAutumnIceDriftMinTemp;
            }
            set
            {
                _levelAutumnIceDriftMinTemp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _levelAutumnIceDriftMin, double.NaN); return; }
                LogicDouble logicResult = GetLogicDouble(value);
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _levelAutumnIceDriftMin, logicResult.Value); }
            }
        }

        //Высшие уровни ледостава
        private double _levelGlaciationMax = double.NaN;
        private string _levelGlaciationMaxTemp = string.Empty;
        public string LevelGlaciationMax
        {
            get
            {
                if (InEditByUser) { return _levelGlaciationMaxTemp; }
                this._levelGlaciationMaxTemp = GetStringFromDouble(_levelGlaciationMax, GetDesiredTolerance(_levelGlaciationMax, Resource.DesiredCapacity));
                return _levelGlaciationMaxTemp;
            }
            set
            {
                _levelGlaciationMaxTemp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _levelGlaciationMax, double.NaN); return; }
                LogicDouble logicResult = GetLogicDouble(value);
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _levelGlaciationMax, logicResult.Value); }
            }
        }

        //Низшие уровни ледостава
        private double _levelGlaciationMin = double.NaN;
        private string _levelGlaciationMinTemp = string.Empty;
        public string LevelGlaciationMin
        {
            get
            {
                if (InEditByUser) { return _levelGlaciationMinTemp; }
                this._levelGlaciationMinTemp = GetStringFromDouble(_levelGlaciationMin, GetDesiredTolerance(_levelGlaciationMin, Resource.DesiredCapacity));
                return _levelGlaciationMinTemp;
            }
            set
            {
                _levelGlaciationMinTemp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _levelGlaciationMin, double.NaN); return; }
                LogicDouble logicResult = GetLogicDouble(value);
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _levelGlaciationMin, logicResult.Value); }
            }
        }

        //Максимальная толщина льда
        private double _iceThicknessMax = double.NaN;
        private string _iceThicknessMaxTemp = string.Empty;
        public string IceThicknessMax
        {
            get
            {
                if (InEditByUser) { return _iceThicknessMaxTemp; }
                this._iceThicknessMaxTemp = GetStringFromDouble(_iceThicknessMax, GetDesiredTolerance(_iceThicknessMax, Resource.DesiredCapacity));
                return _iceThicknessMaxTemp;
            }
            set
            {
                _iceThicknessMaxTemp = value;
                // Ice thickness is a standalone numeric column with no note or date.
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _iceThicknessMax, double.NaN); return; }
                LogicDouble logicResult = GetLogicDouble(value);
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _iceThicknessMax, logicResult.Value); }
            }
        }

        //Дата самого высокого (самого низкого) уровня
        private DateTime _levelYearMax_Date = DateManipulator.FakeDate;
        /// <summary>
        /// Declared apart from LevelYearMax but refreshed from its setter. The emptiness check in
        /// SetLevelYearMax_Date reads LevelYearMax.
        /// </summary>
        private string _levelYearMax_DateTemp = string.Empty;
        public string LevelYearMax_Date
        {
            get { return this._levelYearMax_DateTemp; }
            set { this._levelYearMax_DateTemp = value; }
        }
        public void SetLevelYearMax_Date(DateTime date)
        {
            // A date with an empty level value gets blank text, yet its DateTime is still stored
            // and exported.
            if (string.IsNullOrEmpty(this.LevelYearMax)) { this._levelYearMax_DateTemp = string.Empty; }
            else { this._levelYearMax_DateTemp = DateManipulator.GetYearAndMonthAndDayFromDate(date); }
            this.RaiseAndSetIfChanged(ref _levelYearMax_Date, date, nameof(LevelYearMax_Date));
        }
        /// <summary>
        /// Shows the stored date even if LevelYearMax is empty, because no emptiness check is made
        /// here.
        /// </summary>
        public void RestoreLevelYearMax_Date()
        {
            this._levelYearMax_DateTemp = DateManipulator.GetYearAndMonthAndDayFromDate(this._levelYearMax_Date);
            this.RaiseAndSetIfChanged(ref _levelYearMax_Date, this._levelYearMax_Date);
        }

        //Дата самого высокого (самого низкого) уровня
        private DateTime _levelSpringIceDriftMax_Date = DateManipulator.FakeDate;
        private string _levelSpringIceDriftMax_DateTemp = string.Empty;
        public string LevelSpringIceDriftMax_Date
        {
            get { return this._levelSpringIceDriftMax_DateTemp; }
            set { this._levelSpringIceDriftMax_DateTemp = value; }
        }
        /// <summary>
        /// The spring ice-drift date is blanked when LevelSpringIceDriftMax has no text, following
        /// the same rule as the other value dates.
        /// </summary>
        public void SetLevelSpringIceDriftMax_Date(DateTime date)
        {
            if (string.IsNullOrEmpty(this.LevelSpringIceDriftMax)) { this._levelSpringIceDriftMax_DateTemp = string.Empty; }
            else { this._levelSpringIceDriftMax_DateTemp = DateManipulator.GetYearAndMonthAndDayFromDate(date); }
            this.RaiseAndSetIfChanged(ref _levelSpringIceDriftMax_Date, date, nameof(LevelSpringIceDriftMax_Date));
        }
        public void RestoreLevelSpringIceDriftMax_Date()
        {
            this._levelSpringIceDriftMax_DateTemp = DateManipulator.GetYearAndMonthAndDayFromDate(this._levelSpringIceDriftMax_Date);
            this.RaiseAndSetIfChanged(ref _levelSpringIceDriftMax_Date, this._levelSpringIceDriftMax_Date);
        }

        //Пользовательское значение 1
        private double _userValue1 = double.NaN;
        private string _userValue1Temp = string.Empty;
        /// <summary>
        /// Five free numeric columns with the same text-and-double pairing and no dependants. They
        /// are exported as they are stored.
        /// </summary>
        public string UserValue1
        {
            get
            {
                if (InEditByUser) { return _userValue1Temp; }
                this._userValue1Temp = GetStringFromDouble(_userValue1, GetDesiredTolerance(_userValue1, Resource.DesiredCapacity));
                return _userValue1Temp;
            }
            set
            {
                _userValue1Temp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _userValue1, double.NaN); return; }
                LogicDouble logicResult = GetLogicDouble(value);
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _userValue1, logicResult.Value); }
            }
        }

        //Пользовательское значение 2
        private double _userValue2 = double.NaN;
        private string _userValue2Temp = string.Empty;
        public string UserValue2
        {
            get
            {
                if (InEditByUser) { return _userValue2Temp; }
                this._userValue2Temp = GetStringFromDouble(_userValue2, GetDesiredTolerance(_userValue2, Resource.DesiredCapacity));
                return _userValue2Temp;
            }
            set
            {
                _userValue2Temp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _userValue2, double.NaN); return; }
                LogicDouble logicResult = GetLogicDouble(value);
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _userValue2, logicResult.Value); }
            }
        }

        //Пользовательское значение 3
        private double _userValue3 = double.NaN;
        private string _userValue3Temp = string.Empty;
        public string UserValue3
        {
            get
            {
                if (InEditByUser) { return _userValue3Temp; }
                this._userValue3Temp = GetStringFromDouble(_userValue3, GetDesiredTolerance(_userValue3, Resource.DesiredCapacity));
                return _userValue3Temp;
            }
            set
            {
                _userValue3Temp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _userValue3, double.NaN); return; }
                LogicDouble logicResult = GetLogicDouble(value);
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _userValue3, logicResult.Value); }
            }
        }

        //Пользовательское значение 4
        private double _userValue4 = double.NaN;
        private string _userValue4Temp = string.Empty;
        public string UserValue4
        {
            get
            {
                if (InEditByUser) { return _userValue4Temp; }
                this._userValue4Temp = GetStringFromDouble(_userValue4, GetDesiredTolerance(_userValue4, Resource.DesiredCapacity));
                return _userValue4Temp;
            }
            set
            {
                _userValue4Temp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _userValue4, double.NaN); return; }
                LogicDouble logicResult = GetLogicDouble(value);
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _userValue4, logicResult.Value); }
            }
        }

        //Пользовательское значение 5
        private double _userValue5 = double.NaN;
        private string _userValue5Temp = string.Empty;
        public string UserValue5
        {
            get
            {
                if (InEditByUser) { return _userValue5Temp; }
                this._userValue5Temp = GetStringFromDouble(_userValue5, GetDesiredTolerance(_userValue5, Resource.DesiredCapacity));
                return _userValue5Temp;
            }
            set
            {
                _userValue5Temp = value;
                if (value == string.Empty) { this.RaiseAndSetIfChanged(ref _userValue5, double.NaN); return; }
                LogicDouble logicResult = GetLogicDouble(value);
                if (logicResult.Flag) { this.RaiseAndSetIfChanged(ref _userValue5, logicResult.Value); }
            }
        }

        //Пользовательская строка 1
        private string _userString1 = string.Empty;
        /// <summary>
        /// Free text columns are stored directly, with no parsing and no Temp cache. Whatever the
        /// serie holds, including null, is stored as given.
        /// </summary>
        public string UserString1
        {
            get { return _userString1; }
            set { this.RaiseAndSetIfChanged(ref _userString1, value); }
        }

        //Пользовательская строка 2
        private string _userString2 = string.Empty;
        public string UserString2
        {
            get { return _userString2; }
            set { this.RaiseAndSetIfChanged(ref _userString2, value); }
        }

        //Пользовательская строка 3
        private string _userString3 = string.Empty;
        public string UserString3
        {
            get { return _userString3; }
            set { this.RaiseAndSetIfChanged(ref _userString3, value); }
        }

        #endregion СВОЙСТВА

        #region КОНСТРУКТОРЫ

        /// <summary>
        /// Loads a serie by turning each number into text with GetStringFromDouble and sending it
        /// through the public setters. The stored double is therefore whatever GetLogicDouble
        /// parses back from that text: any rounding in the formatting is kept, and a value whose
        /// text fails to parse stays NaN. Order matters, because date setters test their value's
        /// text. Each value is set before its note and date.
        /// </summary>
        public ObservedDataViewModel(HydroDataSerie GivenSerie)
        {
            // Set first so that every getter read during loading, including the emptiness checks
            // inside the date setters, sees formatted values rather than raw text.
            this.InEditByUser = false;
            // DateGrid основные свойства
            this.Year = GivenSerie.Year;
            // The value setter refreshes the note while it still holds the default 0; the next
            // line then replaces it with the serie's note.
            this.QYearAverage = GetStringFromDouble(GivenSerie.QYearAverage);
            this.QYearAverage_Note = GetStringFromInteger(GivenSerie.QYearAverage_Note, true);
            this.QMonth_01 = GetStringFromDouble(GivenSerie.QMonth_01);
            this.QMonth_02 = GetStringFromDouble(GivenSerie.QMonth_02);
            this.QMonth_03 = GetStringFromDouble(GivenSerie.QMonth_03);
            this.QMonth_04 = GetStringFromDouble(GivenSerie.QMonth_04);
            this.QMonth_05 = GetStringFromDouble(GivenSerie.QMonth_05);
            this.QMonth_06 = GetStringFromDouble(GivenSerie.QMonth_06);
            this.QMonth_07 = GetStringFromDouble(GivenSerie.QMonth_07);
            this.QMonth_08 = GetStringFromDouble(GivenSerie.QMonth_08);
            this.QMonth_09 = GetStringFromDouble(GivenSerie.QMonth_09);
            this.QMonth_10 = GetStringFromDouble(GivenSerie.QMonth_10);
            this.QMonth_11 = GetStringFromDouble(GivenSerie.QMonth_11);
            this.QMonth_12 = GetStringFromDouble(GivenSerie.QMonth_12);

            this.QMomentYearMax = GetStringFromDouble(GivenSerie.QMomentYearMax);
            this.QMomentYearMax_Note = GetStringFromInteger(GivenSerie.QMomentYearMax_Note, true);

            // The value setter re-sends the date while it is still FakeDate. The following Set
            // call stores the real date and formats it, because the value text is now loaded.
            this.QSpringFloodMomentMax = GetStringFromDouble(GivenSerie.QSpringFloodMomentMax);
            this.SetQSpringFloodMomentMax_Date(GivenSerie.QSpringFloodMomentMax_Date);

            this.QSpringFloodMaxAveragePerDay = GetStringFromDouble(GivenSerie.QSpringFloodMaxAveragePerDay);
            this.SetQSpringFloodMaxAveragePerDay_Date(GivenSerie.QSpringFloodMaxAveragePerDay_Date);

            this.SpringFloodRunoffDepth = GetStringFromDouble(GivenSerie.SpringFloodRunoffDepth);
            // Trace of the colour check: the duration setter runs it with both dates at FakeDate,
            // so nothing happens. The start-date call still finds the end at FakeDate. Only the
            // end-date call compares and colours the cell.
            this.SpringFloodDuration = GetStringFromInteger(GivenSerie.SpringFloodDuration, true);
            this.SetSpringFloodStart_Date(GivenSerie.SpringFloodStart_Date);
            this.SetSpringFloodEnd_Date(GivenSerie.SpringFloodEnd_Date);

            this.QRainFloodMomentMax = GetStringFromDouble(GivenSerie.QRainFloodMomentMax);
            this.SetQRainFloodMomentMax_Date(GivenSerie.QRainFloodMomentMax_Date);

            this.QRainFloodMaxAveragePerDay = GetStringFromDouble(GivenSerie.QRainFloodMaxAveragePerDay);

            this.RainFloodRunoffDepth = GetStringFromDouble(GivenSerie.RainFloodRunoffDepth);
            this.RainFloodRunoffDepth_Before = GetStringFromDouble(GivenSerie.RainFloodRunoffDepth_Before);

            // Trace of the rain check: setting the value and the Before date runs it with the End
            // date at FakeDate, doing nothing. After the End date, it compares against -1 plus -1.
            // It then runs again after each duration, so the final colour reflects the loaded
            // raise and fading values.
            this.QRainFlood_Before = GetStringFromDouble(GivenSerie.QRainFlood_Before);
            this.SetQRainFlood_Before_Date(GivenSerie.QRainFlood_Before_Date);
            this.SetQRainFlood_End_Date(GivenSerie.QRainFlood_End_Date);
            this.RainFloodRaiseDuration = GetStringFromInteger(GivenSerie.RainFloodRaiseDuration, true);
            this.RainFloodFadingDuration = GetStringFromInteger(GivenSerie.RainFloodFadingDuration, true);

            this.LevelYearMax = GetStringFromDouble(GivenSerie.LevelYearMax);
            this.LevelYearMax_Note = GetStringFromInteger(GivenSerie.LevelYearMax_Note, true);

            this.QMomentSummerMin = GetStringFromDouble(GivenSerie.QMomentSummerMin);
            this.SetQMomentSummerMin_Date(GivenSerie.QMomentSummerMin_Date);

            this.QMonthSummerMinAverage = GetStringFromDouble(GivenSerie.QMonthSummerMinAverage);
            this.SetQMonthSummerMinAverage_Date(GivenSerie.QMonthSummerMinAverage_Date);

            this.Q30DaysSummerMin = GetStringFromDouble(GivenSerie.Q30DaysSummerMin);

            this.QMomentWinterMin = GetStringFromDouble(GivenSerie.QMomentWinterMin);
            this.SetQMomentWinterMin_Date(GivenSerie.QMomentWinterMin_Date);

            this.QMonthWinterMinAverage = GetStringFromDouble(GivenSerie.QMonthWinterMinAverage);
            this.SetQMonthWinterMinAverage_Date(GivenSerie.QMonthWinterMinAverage_Date);

            this.Q30DaysWinterMin = GetStringFromDouble(GivenSerie.Q30DaysWinterMin);

            this.QMomentYearMin = GetStringFromDouble(GivenSerie.QMomentYearMin);
            this.SetQMomentYearMin_Date(GivenSerie.QMomentYearMin_Date);
            this.QMomentYearMin_Note = GetStringFromInteger(GivenSerie.QMomentYearMin_Note, true);

            this.QMonthYearMinAverage = GetStringFromDouble(GivenSerie.QMonthYearMinAverage);
            this.SetQMonthYearMinAverage_Date(GivenSerie.QMonthYearMinAverage_Date);
            this.QMonthYearMinAverage_Note = GetStringFromInteger(GivenSerie.QMonthYearMinAverage_Note, true);

            this.Q30DaysYearMin = GetStringFromDouble(GivenSerie.Q30DaysYearMin);
            this.Q30DaysYearMin_Note = GetStringFromInteger(GivenSerie.Q30DaysYearMin_Note, true);

            // The daily series is counted immediately. This is the only call to CalcQDaysCount in
            // this class.
            this.QDay = GivenSerie.QDay;
            this.CalcQDaysCount();

            this.LevelYearAverage = GetStringFromDouble(GivenSerie.LevelYearAverage);

            this.LevelYearMin = GetStringFromDouble(GivenSerie.LevelYearMin);

            this.LevelSpringIceDriftMax = GetStringFromDouble(GivenSerie.LevelSpringIceDriftMax);

            this.LevelSpringIceDriftMin = GetStringFromDouble(GivenSerie.LevelSpringIceDriftMin);

            this.LevelIceHigh = GetStringFromDouble(GivenSerie.LevelIceHigh);

            this.LevelIceLow = GetStringFromDouble(GivenSerie.LevelIceLow);

            this.LevelOpenWaterMax = GetStringFromDouble(GivenSerie.LevelOpenWaterMax);

            this.LevelOpenWaterMin = GetStringFromDouble(GivenSerie.LevelOpenWaterMin);

            this.LevelAutumnIceDriftMax = GetStringFromDouble(GivenSerie.LevelAutumnIceDriftMax);

            this.LevelAutumnIceDriftMin = GetStringFromDouble(GivenSerie.LevelAutumnIceDriftMin);

            this.LevelGlaciationMax = GetStringFromDouble(GivenSerie.LevelGlaciationMax);

            this.LevelGlaciationMin = GetStringFromDouble(GivenSerie.LevelGlaciationMin);

            this.IceThicknessMax = GetStringFromDouble(GivenSerie.IceThicknessMax);

            // Placed after LevelYearMax and LevelSpringIceDriftMax so the emptiness checks see
            // loaded values. The setters for those values already ran their date refresh with
            // FakeDate.
            this.SetLevelYearMax_Date(GivenSerie.LevelYearMax_Date);
            this.SetLevelSpringIceDriftMax_Date(GivenSerie.LevelSpringIceDriftMax_Date);

            this.UserValue1 = GetStringFromDouble(GivenSerie.UserValue1);
            this.UserValue2 = GetStringFromDouble(GivenSerie.UserValue2);
            this.UserValue3 = GetStringFromDouble(GivenSerie.UserValue3);
            this.UserValue4 = GetStringFromDouble(GivenSerie.UserValue4);
            this.UserValue5 = GetStringFromDouble(GivenSerie.UserValue5);

            this.UserString1 = GivenSerie.UserString1;
            this.UserString2 = GivenSerie.UserString2;
            this.UserString3 = GivenSerie.UserString3;

            // Taken last, so the first RestorePreviousYear returns to the loaded year.
            this.SavePreviousYear();
        }

        #endregion КОНСТРУКТОРЫ

        #region ФУНКЦИИ


        /// <summary>
        /// Builds a fresh HydroDataSerie from the backing fields on every read, never from the
        /// display text. Text that failed to parse, and date text typed into a _Date string
        /// property, is not included. Empty numbers leave as NaN, emptied notes and durations as
        /// -1, and missing dates as FakeDate.
        /// </summary>
        public HydroDataSerie GetHydroDataSerie
        {
            get
            {
                // Month-only date columns still export their full DateTime. Dates are also
                // exported even when their value is NaN and their display text was blanked.
                // QDaysCount is derived from QDay and is not set here.
                return new HydroDataSerie
                {
                    IceThicknessMax = this._iceThicknessMax,
                    LevelAutumnIceDriftMax = this._levelAutumnIceDriftMax,
                    LevelAutumnIceDriftMin = this._levelAutumnIceDriftMin,
                    LevelGlaciationMax = this._levelGlaciationMax,
                    LevelGlaciationMin = this._levelGlaciationMin,
                    LevelIceHigh = this._levelIceHigh,
                    LevelIceLow = this._levelIceLow,
                    LevelOpenWaterMax = this._levelOpenWaterMax,
                    LevelOpenWaterMin = this._levelOpenWaterMin,
                    LevelSpringIceDriftMax = this._levelSpringIceDriftMax,
                    LevelSpringIceDriftMax_Date = this._levelSpringIceDriftMax_Date,
                    LevelSpringIceDriftMin = this._levelSpringIceDriftMin,
                    LevelYearAverage = this._levelYearAverage,
                    LevelYearMax = this._levelYearMax,
                    LevelYearMax_Date = this._levelYearMax_Date,
                    LevelYearMax_Note = this._levelYearMax_Note,
                    LevelYearMin = this._levelYearMin,
                    Q30DaysSummerMin = this._q30DaysSummerMin,
                    Q30DaysWinterMin = this._q30DaysWinterMin,
                    Q30DaysYearMin = this._q30DaysYearMin,
                    Q30DaysYearMin_Note = this._q30DaysYearMin_Note,
                    QDay = this.QDay,
                    QMomentSummerMin = this._qMomentSummerMin,
                    QMomentSummerMin_Date = this._qMomentSummerMin_Date,
                    QMomentWinterMin = this._qMomentWinterMin,
                    QMomentWinterMin_Date = this._qMomentWinterMin_Date,
                    QMomentYearMax = this._qMomentYearMax,
                    QMomentYearMax_Note = this._qMomentYearMax_Note,
                    QMomentYearMin = this._qMomentYearMin,
                    QMomentYearMin_Date = this._qMomentYearMin_Date,
                    QMomentYearMin_Note = this._qMomentYearMin_Note,
                    QMonthSummerMinAverage = this._qMonthSummerMinAverage,
                    QMonthSummerMinAverage_Date = this._qMonthSummerMinAverage_Date,
                    QMonthWinterMinAverage = this._qMonthWinterMinAverage,
                    QMonthWinterMinAverage_Date = this._qMonthWinterMinAverage_Date,
                    QMonthYearMinAverage = this._qMonthYearMinAverage,
                    QMonthYearMinAverage_Date = this._qMonthYearMinAverage_Date,
                    QMonthYearMinAverage_Note = this._qMonthYearMinAverage_Note,
                    QMonth_01 = this._qMonth_01,
                    QMonth_02 = this._qMonth_02,
                    QMonth_03 = this._qMonth_03,
                    QMonth_04 = this._qMonth_04,
                    QMonth_05 = this._qMonth_05,
                    QMonth_06 = this._qMonth_06,
                    QMonth_07 = this._qMonth_07,
                    QMonth_08 = this._qMonth_08,
                    QMonth_09 = this._qMonth_09,
                    QMonth_10 = this._qMonth_10,
                    QMonth_11 = this._qMonth_11,
                    QMonth_12 = this._qMonth_12,
                    QRainFloodMomentMax = this._qRainFloodMomentMax,
                    QRainFloodMaxAveragePerDay = this._qRainFloodMaxAveragePerDay,
                    QRainFloodMomentMax_Date = this._qRainFloodMomentMax_Date,
                    QRainFlood_Before = this._qRainFlood_Before,
                    QRainFlood_Before_Date = this._qRainFlood_Before_Date,
                    QRainFlood_End_Date = this._qRainFlood_End_Date,
                    QSpringFloodMomentMax = this._qSpringFloodMomentMax,
                    QSpringFloodMaxAveragePerDay = this._qSpringFloodMaxAveragePerDay,
                    QSpringFloodMaxAveragePerDay_Date = this._qSpringFloodMaxAveragePerDay_Date,
                    QSpringFloodMomentMax_Date = this._qSpringFloodMomentMax_Date,
                    QYearAverage = this._qYearAverage,
                    QYearAverage_Note = this._qYearAverage_Note,
                    RainFloodFadingDuration = this._rainFloodFadingDuration,
                    RainFloodRaiseDuration = this._rainFloodRaiseDuration,
                    RainFloodRunoffDepth = this._rainFloodRunoffDepth,
                    RainFloodRunoffDepth_Before = this._rainFloodRunoffDepth_Before,
                    SpringFloodDuration = this._springFloodDuration,
                    SpringFloodEnd_Date = this._springFloodEnd_Date,
                    SpringFloodRunoffDepth = this._springFloodRunoffDepth,
                    SpringFloodStart_Date = this._springFloodStart_Date,
                    UserString1 = this._userString1,
                    UserString2 = this._userString2,
                    UserString3 = this._userString3,
                    UserValue1 = this._userValue1,
                    UserValue2 = this._userValue2,
                    UserValue3 = this._userValue3,
                    UserValue4 = this._userValue4,
                    UserValue5 = this._userValue5,
                    Year = this._year
                };
            }
        }


        #endregion ФУНКЦИИ



    }
}
