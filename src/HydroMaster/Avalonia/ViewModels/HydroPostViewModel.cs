/*
 * Holds one hydrological post as an editable row for the Avalonia UI. The constructor copies a
 * HydroPost record into typed backing fields, the public string properties let bound controls read
 * and write those fields, and GetHydroPost builds a new HydroPost from them. Each double is kept
 * twice, as a parsed number and as the raw text last typed, and the shared InEditByUser flag
 * decides which of the two a getter returns. Unset numbers are NaN or -1, and unset dates are
 * DateManipulator.FakeDate. Dates are never parsed from text here: they change only through the
 * Set and Restore methods, while the OpenDate, CloseDate and ReopeningDate strings just hold text.
 */
using Zenravo.Common;
using Zenravo.Common.DataTypes;
using Zenravo.Common.StringHandle;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Reactive;

namespace Zenravo.HydroMaster.Avalonia.ViewModels
{
    /// <summary>
    /// Основной класс для вывода информации по гидрологическим постам.
    /// </summary>
    public class HydroPostViewModel : ViewModelBase
    {
        /// <summary>
        /// Идентификатор поста.
        /// </summary>
        private Guid _id;

        /// <summary>
        /// Флаг выбора поста для переноса/удаления из таблицы.
        /// </summary>
        private bool _selected;

        /// <summary>
        /// Код гидрологического поста.
        /// </summary>
        private string _code = string.Empty;

        /// <summary>
        /// Код гидрологического поста (до изменения).
        /// </summary>
        private string _previousCode = string.Empty;

        /// <summary>
        /// Название гидрологического поста.
        /// </summary>
        private string _postName = string.Empty;

        /// <summary>
        /// Код владельца поста.
        /// </summary>
        private string _ownerCode = string.Empty;

        /// <summary>
        /// Заранее установленное расстояние от устья в километрах.
        /// </summary>
        private double _mouthDistance = double.NaN;

        /// <summary>
        /// Временное хранение введенного расстояния от устья в километрах.
        /// </summary>
        private string _mouthDistanceTemp = string.Empty;

        /// <summary>
        /// Расстояние от истока реки в километрах.
        /// </summary>
        private double _sourceDistance = double.NaN;

        /// <summary>
        /// Временное хранение введенного расстояния от истока реки в километрах.
        /// </summary>
        private string _sourceDistanceTemp = string.Empty;

        /// <summary>
        /// Устаревший код.
        /// </summary>
        private int _unknownCode = -1;

        /// <summary>
        /// Широта в градусах.
        /// </summary>
        private double _latitude = double.NaN;

        /// <summary>
        /// Временное хранение введенной широты в градусах.
        /// </summary>
        private string _latitudeTemp = string.Empty;

        /// <summary>
        /// Долгота в градусах.
        /// </summary>
        private double _longitude = double.NaN;

        /// <summary>
        /// Временное хранение введенной долготы в градусах.
        /// </summary>
        private string _longitudeTemp = string.Empty;

        /// <summary>
        /// Код территории.
        /// </summary>
        private string _territoryCode = string.Empty;

        /// <summary>
        /// Код природной зоны.
        /// </summary>
        private string _landscapeZoneCode = string.Empty;

        /// <summary>
        /// Площадь водосбора в км^2.
        /// </summary>
        private double _drainageArea = double.NaN;

        /// <summary>
        /// Временное хранение введенной Площади водосбора в км^2.
        /// </summary>
        private string _drainageAreaTemp = string.Empty;

        /// <summary>
        /// Отметка "0" водомерного поста.
        /// </summary>
        private double _nullHeight = double.NaN;

        /// <summary>
        /// Временное хранение введенной Отметки "0" водомерного поста.
        /// </summary>
        private string _nullHeightTemp = string.Empty;

        /// <summary>
        /// Код системы высот.
        /// </summary>
        private int _heightSystemCode = -1;

        /// <summary>
        /// Административный код.
        /// </summary>
        private int _admCode = -1;

        /// <summary>
        /// Код бассейна.
        /// </summary>
        private int _UGMSCode = -1;

        /// <summary>
        /// Дата открытия поста.
        /// </summary>
        private DateTime _openDate = DateManipulator.FakeDate;

        /// <summary>
        /// Введенная дата открытия поста.
        /// </summary>
        private string _openDateTemp = string.Empty;

        /// <summary>
        /// Дата закрытия поста.
        /// </summary>
        private DateTime _closeDate = DateManipulator.FakeDate;

        /// <summary>
        /// Введенная дата закрытия поста.
        /// </summary>
        private string _closeDateTemp = string.Empty;

        /// <summary>
        /// Дата возобновления данных наблюдений на посту.
        /// </summary>
        private DateTime _reopeningDate = DateManipulator.FakeDate;

        /// <summary>
        /// Введенная дата возобновления данных наблюдений на посту.
        /// </summary>
        private string _reopeningDateTemp = string.Empty;

        /// <summary>
        /// Код категории поста. Кодификатор не встречен.
        /// </summary>
        private string _categoryCode = string.Empty;

        /// <summary>
        /// Код типа поста. Кодификатор не встречен.
        /// </summary>
        private string _typeCode = string.Empty;

        /// <summary>
        /// Код отдела.
        /// </summary>
        private string _departmentCode = string.Empty;

        /// <summary>
        /// Название отдела.
        /// </summary>
        private string _departmentName = string.Empty;

        /// <summary>
        /// Средняя высота водосбора.
        /// </summary>
        private double _averageWatershedHeight = double.NaN;

        /// <summary>
        /// Временное хранение введенного значения средней высоты водосбора.
        /// </summary>
        private string _averageWatershedHeightTemp = string.Empty;

        /// <summary>
        /// Средний уклон водосбора.
        /// </summary>
        private double _averageWatershedSlope = double.NaN;

        /// <summary>
        /// Временное хранение введенного значения среднего уклона водосбора.
        /// </summary>
        private string _averageWatershedSlopeTemp = string.Empty;

        /// <summary>
        /// Густота речной сети.
        /// </summary>
        private double _riverBedNetworkDensity = double.NaN;

        /// <summary>
        /// Временное хранение введенного значения густоты речной сети.
        /// </summary>
        private string _riverBedNetworkDensityTemp = string.Empty;

        /// <summary>
        /// Процент площади водосбора, занятой озерами и искусственными водоемами.
        /// </summary>
        private double _lakeDensity = double.NaN;

        /// <summary>
        /// Временное хранение введенного процента площади водосбора, занятой озерами и искусственными водоемами.
        /// </summary>
        private string _lakeDensityTemp = string.Empty;

        /// <summary>
        ///  Процент площади водосбора, занятой болотами.
        /// </summary>
        private double _wetlandDensity = double.NaN;

        /// <summary>
        /// Временное хранение введенного процента площади водосбора, занятой болотами.
        /// </summary>
        private string _wetlandDensityTemp = string.Empty;

        /// <summary>
        /// Процент площади водосбора, занятой лесом.
        /// </summary>
        private double _forestDensity = double.NaN;

        /// <summary>
        /// Временное хранение введенного процента площади водосбора, занятой лесом.
        /// </summary>
        private string _forestDensityTemp = string.Empty;

        /// <summary>
        /// Процент площади водосбора, занятого пашней.
        /// </summary>
        private double _arableDensity = double.NaN;

        /// <summary>
        /// Временное хранение введенного процента площади водосбора, занятого пашней.
        /// </summary>
        private string _arableDensityTemp = string.Empty;

        /// <summary>
        /// Процент площади водосбора, занятой ледниками.
        /// </summary>
        private double _glaciationDensity = double.NaN;

        /// <summary>
        /// Временное хранение введенного процента площади водосбора, занятой ледниками.
        /// </summary>
        private string _glaciationDensityTemp = string.Empty;

        /// <summary>
        /// Распаханность - процент распаханных земель в общей площади бассейна.
        /// </summary>
        private double _drainLandArea = double.NaN;

        /// <summary>
        /// Временное хранение введенной расаханности - процента распаханных земель в общей площади бассейна.
        /// </summary>
        private string _drainLandAreaTemp = string.Empty;

        /// <summary>
        /// Процент распаханных земель водосбора, занятых лесом.
        /// </summary>
        private double _drainForestArea = double.NaN;

        /// <summary>
        /// Временное хранение введенного процента распаханных земель водосбора, занятых лесом.
        /// </summary>
        private string _drainForestAreaTemp = string.Empty;

        /// <summary>
        /// Процент площади водосбора, занятой тундрой.
        /// </summary>
        private double _tundraDensity = double.NaN;

        /// <summary>
        /// Временное хранение введенного процент площади водосбора, занятой тундрой.
        /// </summary>
        private string _tundraDensityTemp = string.Empty;

        /// <summary>
        /// Наиболее вероятный год распашки - начиная с этого года происходит освоение целинных и залежных земель 
        /// которое наиболее интенсивно отражается на стоке талых и дождевых вод.
        /// </summary>
        private int _arableDetectYear = -1;

        /// <summary>
        /// Средний уклон реки.
        /// </summary>
        private double _averageRiverSlope = double.NaN;

        /// <summary>
        /// Временное хранение введенного значения среднего уклона реки.
        /// </summary>
        private string _averageRiverSlopeTemp = string.Empty;

        /// <summary>
        /// Средневзвешенный уклон реки.
        /// </summary>
        private double _weightedRiverSlope = double.NaN;

        /// <summary>
        /// Временное хранение введенного значения средневзвешенного уклон реки.
        /// </summary>
        private string _weightedRiverSlopeTemp = string.Empty;

        /// <summary>
        /// Не знаем, что это.
        /// </summary>
        private double _unknownData1 = double.NaN;

        /// <summary>
        /// Временное хранение введенных данных Неизвестного свойства.
        /// </summary>
        private string _unknownData1Temp = string.Empty;

        /// <summary>
        /// Не знаем, что это.
        /// </summary>
        private double _unknownData2 = double.NaN;

        /// <summary>
        /// Временное хранение введенных данных Неизвестного свойства.
        /// </summary>
        private string _unknownData2Temp = string.Empty;
        /// <summary>
        /// RaiseAndSetIfChanged raises a change notification only when a different Guid is
        /// assigned. GetHydroPost passes the stored value to the HydroPost constructor, so the
        /// rebuilt record keeps the same identity.
        /// </summary>
        public Guid Id
        {
            get => _id;
            set => this.RaiseAndSetIfChanged(ref _id, value);
        }
        /// <summary>
        /// The constructor copies this flag from the record and GetHydroPost copies it back, so the
        /// row's mark for moving or deleting survives when the record is rebuilt.
        /// </summary>
        public bool Selected
        {
            get => _selected;
            set => this.RaiseAndSetIfChanged(ref _selected, value);
        }
        /// <summary>
        /// Returns the code stored by the last SavePreviousCode call, or an empty string if that
        /// method was never called. Reading it changes neither Code nor the saved value.
        /// </summary>
        public string GetPreviousCode()
        {
            return _previousCode;
        }
        /// <summary>
        /// Assigns through the Code property rather than the field, so bound views are notified of
        /// the restored value. Example: Code is "A", SavePreviousCode runs, the user types "B", and
        /// RestorePreviousCode puts "A" back and raises the Code notification.
        /// </summary>
        public void RestorePreviousCode()
        {
            Code = _previousCode;
        }
        /// <summary>
        /// Writes the field directly and raises no notification. It must run before an edit begins,
        /// because each later call overwrites the saved code with whatever Code holds at that
        /// moment.
        /// </summary>
        public void SavePreviousCode()
        {
            _previousCode = _code;
        }
        /// <summary>
        /// A plain string with no parsing or trimming. The value is stored as given, returned
        /// unchanged and copied as is by GetHydroPost.
        /// </summary>
        public string Code
        {
            get { return _code; }
            set => this.RaiseAndSetIfChanged(ref _code, value);
        }
        /// <summary>
        /// Stored and returned exactly as given, with no length or emptiness check. Assigning the
        /// same text again raises no notification.
        /// </summary>
        public string PostName
        {
            get { return _postName; }
            set => this.RaiseAndSetIfChanged(ref _postName, value);
        }
        /// <summary>
        /// Like Code and PostName, this is a plain string that RaiseAndSetIfChanged stores without
        /// conversion.
        /// </summary>
        public string OwnerCode
        {
            get { return _ownerCode; }
            set => this.RaiseAndSetIfChanged(ref _ownerCode, value);
        }
        /// <summary>
        /// Switches every double-backed getter between the raw typed text and a freshly formatted
        /// value. Because it is a public field, toggling it raises no notification, and views show
        /// the other form only when they read the property again. It has no effect on any setter,
        /// on the integer properties or on the date properties.
        /// </summary>
        public bool InEditByUser;
        /// <summary>
        /// Text view of _mouthDistance. The getter and setter pair below is repeated for every
        /// double-valued property in this class, so its rules apply to all of them.
        /// </summary>
        public string MouthDistance
        {
            get
            {
                // While the user edits, the getter returns the text exactly as typed, even if that
                // text failed to parse, so a bound text box gets back what was entered rather than
                // a reformatted number.
                if (InEditByUser)
                {
                    return _mouthDistanceTemp;
                }
                else
                {
                    // Outside editing, the buffer is overwritten with the stored number, formatted
                    // to a tolerance that Evaluations.GetDesiredTolerance computes from the value
                    // itself and Resource.DesiredCapacity. This read therefore discards any
                    // rejected text left in the buffer. The buffer is also what the getter returns
                    // once editing starts again.
                    _mouthDistanceTemp = Strings.GetStringFromDouble(_mouthDistance, Evaluations.GetDesiredTolerance(_mouthDistance, Resource.DesiredCapacity));
                    return _mouthDistanceTemp;
                }
            }
            set
            {
                // The typed text is kept before any check, so it is held even when parsing fails
                // below.
                _mouthDistanceTemp = value;
                // An empty string clears the number to NaN, the same marker the field starts with,
                // and returns before the parser sees the text.
                if (value == string.Empty)
                {
                    this.RaiseAndSetIfChanged(ref _mouthDistance, double.NaN);
                    return;
                }
                // Example: with 5 stored, text that GetLogicDouble rejects leaves Flag false.
                // _mouthDistance then stays 5, the buffer keeps the text, no notification is
                // raised, and GetHydroPost would still write 5.
                LogicDouble logicDouble = Evaluations.GetLogicDouble(value);
                if (logicDouble.Flag)
                {
                    // RaiseAndSetIfChanged takes the notification name from the calling property,
                    // MouthDistance, and raises it only when the parsed number differs from the
                    // stored one.
                    this.RaiseAndSetIfChanged(ref _mouthDistance, logicDouble.Value);
                }
            }
        }
        /// <summary>
        /// Same text-and-number pair as MouthDistance, backed by _sourceDistance and
        /// _sourceDistanceTemp. No check ties this value to MouthDistance.
        /// </summary>
        public string SourceDistance
        {
            get
            {
                if (InEditByUser)
                {
                    return _sourceDistanceTemp;
                }
                else
                {
                    // Each read outside editing reformats the stored distance. After a rejected
                    // entry, turning InEditByUser off and reading again shows the last accepted
                    // number.
                    _sourceDistanceTemp = Strings.GetStringFromDouble(_sourceDistance, Evaluations.GetDesiredTolerance(_sourceDistance, Resource.DesiredCapacity));
                    return _sourceDistanceTemp;
                }
            }
            set
            {
                // The buffer is replaced on every assignment, including the constructor's. The raw
                // text therefore reflects only the most recent write.
                _sourceDistanceTemp = value;
                if (value == string.Empty)
                {
                    // An emptied field stores NaN. GetHydroPost passes that NaN on as the
                    // distance.
                    this.RaiseAndSetIfChanged(ref _sourceDistance, double.NaN);
                    return;
                }
                LogicDouble logicDouble = Evaluations.GetLogicDouble(value);
                if (logicDouble.Flag)
                {
                    this.RaiseAndSetIfChanged(ref _sourceDistance, logicDouble.Value);
                }
            }
        }
        /// <summary>
        /// Integer properties keep no text buffer. The getter always formats the stored integer, so
        /// rejected text disappears at the next read whatever InEditByUser holds.
        /// </summary>
        public string UnknownCode
        {
            get
            {
                return Strings.GetStringFromInteger(_unknownCode, true);
            }
            set
            {
                // The parser runs even on empty input. Its result is then replaced for an empty
                // string, so an empty box stores -1, the value the field starts with.
                LogicInteger logicInteger = Evaluations.GetLogicInteger(value);
                if (value == string.Empty) logicInteger = new LogicInteger(true, -1);
                // If parsing fails, the old integer stays and no notification is raised. Example:
                // with 3 stored, rejected text keeps 3, and the next read shows 3 again.
                if (logicInteger.Flag)
                {
                    this.RaiseAndSetIfChanged(ref _unknownCode, logicInteger.Value);
                }
            }
        }
        /// <summary>
        /// Degrees of latitude, kept as text plus a double in the same way as MouthDistance. No
        /// range check is applied: any number GetLogicDouble accepts is stored.
        /// </summary>
        public string Latitude
        {
            get
            {
                if (InEditByUser)
                {
                    return _latitudeTemp;
                }
                else
                {
                    // The tolerance is recomputed from the current value on every read, so the
                    // buffer always matches the stored latitude whenever editing is off.
                    _latitudeTemp = Strings.GetStringFromDouble(_latitude, Evaluations.GetDesiredTolerance(_latitude, Resource.DesiredCapacity));
                    return _latitudeTemp;
                }
            }
            set
            {
                // Storing the text first lets the edit-mode getter echo a partly typed coordinate
                // that does not yet parse.
                _latitudeTemp = value;
                if (value == string.Empty)
                {
                    this.RaiseAndSetIfChanged(ref _latitude, double.NaN);
                    return;
                }
                // A rejected entry leaves the previous latitude in _latitude, and that number is
                // what GetHydroPost writes.
                LogicDouble logicDouble = Evaluations.GetLogicDouble(value);
                if (logicDouble.Flag)
                {
                    this.RaiseAndSetIfChanged(ref _latitude, logicDouble.Value);
                }
            }
        }
        /// <summary>
        /// Degrees of longitude, handled exactly as Latitude. No bounds or sign convention is
        /// enforced here.
        /// </summary>
        public string Longitude
        {
            get
            {
                if (InEditByUser)
                {
                    return _longitudeTemp;
                }
                else
                {
                    // This assignment is the only place the buffer is rebuilt from the number.
                    // Setting InEditByUser to false and reading the property resyncs the displayed
                    // text.
                    _longitudeTemp = Strings.GetStringFromDouble(_longitude, Evaluations.GetDesiredTolerance(_longitude, Resource.DesiredCapacity));
                    return _longitudeTemp;
                }
            }
            set
            {
                // Unlike the integer properties, the rejected text survives here until the next
                // non-editing read.
                _longitudeTemp = value;
                if (value == string.Empty)
                {
                    this.RaiseAndSetIfChanged(ref _longitude, double.NaN);
                    return;
                }
                // Only a Flag of true updates _longitude. The number and the text can therefore
                // differ while editing.
                LogicDouble logicDouble = Evaluations.GetLogicDouble(value);
                if (logicDouble.Flag)
                {
                    this.RaiseAndSetIfChanged(ref _longitude, logicDouble.Value);
                }
            }
        }
        /// <summary>
        /// Stored as given with no lookup or validation against any code list.
        /// </summary>
        public string TerritoryCode
        {
            get { return _territoryCode; }
            set => this.RaiseAndSetIfChanged(ref _territoryCode, value);
        }
        /// <summary>
        /// Plain string, copied to and from the record without conversion.
        /// </summary>
        public string LandscapeZoneCode
        {
            get { return _landscapeZoneCode; }
            set => this.RaiseAndSetIfChanged(ref _landscapeZoneCode, value);
        }
        /// <summary>
        /// Watershed area in square kilometres, using the double pattern described on
        /// MouthDistance. Zero or negative numbers are accepted like any others.
        /// </summary>
        public string DrainageArea
        {
            get
            {
                if (InEditByUser)
                {
                    return _drainageAreaTemp;
                }
                else
                {
                    // GetStringFromDouble receives the tolerance computed for this specific value,
                    // unlike the constructor, which calls it with the value alone.
                    _drainageAreaTemp = Strings.GetStringFromDouble(_drainageArea, Evaluations.GetDesiredTolerance(_drainageArea, Resource.DesiredCapacity));
                    return _drainageAreaTemp;
                }
            }
            set
            {
                // Any text, valid or not, is kept for the edit-mode getter.
                _drainageAreaTemp = value;
                if (value == string.Empty)
                {
                    // Clearing the box stores NaN rather than zero, so an empty area is kept apart
                    // from an area of 0.
                    this.RaiseAndSetIfChanged(ref _drainageArea, double.NaN);
                    return;
                }
                LogicDouble logicDouble = Evaluations.GetLogicDouble(value);
                if (logicDouble.Flag)
                {
                    this.RaiseAndSetIfChanged(ref _drainageArea, logicDouble.Value);
                }
            }
        }
        /// <summary>
        /// Gauge zero mark, using the same text-and-double handling. The height system it refers to
        /// is held separately in HeightSystemCode, and no check links the two.
        /// </summary>
        public string NullHeight
        {
            get
            {
                if (InEditByUser)
                {
                    return _nullHeightTemp;
                }
                else
                {
                    // Outside editing, the displayed mark is rebuilt from the stored double on
                    // each read.
                    _nullHeightTemp = Strings.GetStringFromDouble(_nullHeight, Evaluations.GetDesiredTolerance(_nullHeight, Resource.DesiredCapacity));
                    return _nullHeightTemp;
                }
            }
            set
            {
                // Typed text is held before the emptiness check and before parsing.
                _nullHeightTemp = value;
                if (value == string.Empty)
                {
                    this.RaiseAndSetIfChanged(ref _nullHeight, double.NaN);
                    return;
                }
                // When the parser rejects the text, the previous height stays in _nullHeight.
                LogicDouble logicDouble = Evaluations.GetLogicDouble(value);
                if (logicDouble.Flag)
                {
                    this.RaiseAndSetIfChanged(ref _nullHeight, logicDouble.Value);
                }
            }
        }
        /// <summary>
        /// Integer code with -1 meaning unset. The getter formats the stored number each time, with
        /// no buffer.
        /// </summary>
        public string HeightSystemCode
        {
            get { return Strings.GetStringFromInteger(_heightSystemCode, true); }
            set
            {
                // An empty string maps to -1, and any other text that does not parse leaves the
                // code unchanged.
                LogicInteger logicInteger = Evaluations.GetLogicInteger(value);
                if (value == string.Empty) logicInteger = new LogicInteger(true, -1);
                if (logicInteger.Flag)
                {
                    this.RaiseAndSetIfChanged(ref _heightSystemCode, logicInteger.Value);
                }
            }
        }
        /// <summary>
        /// Same integer handling as HeightSystemCode: an empty entry stores -1, and rejected text
        /// keeps the old value.
        /// </summary>
        public string AdmCode
        {
            get { return Strings.GetStringFromInteger(_admCode, true); }
            set
            {
                // The parse result is computed first and then overridden for empty input, so the
                // order of these two lines decides that empty text never counts as a failure.
                LogicInteger logicInteger = Evaluations.GetLogicInteger(value);
                if (value == string.Empty) logicInteger = new LogicInteger(true, -1);
                if (logicInteger.Flag)
                {
                    this.RaiseAndSetIfChanged(ref _admCode, logicInteger.Value);
                }
            }
        }
        /// <summary>
        /// Integer code handled like AdmCode. Its backing field _UGMSCode starts at -1.
        /// </summary>
        public string UGMSCode
        {
            get { return Strings.GetStringFromInteger(_UGMSCode, true); }
            set
            {
                // With 7 stored, an empty entry changes the field to -1 and raises the UGMSCode
                // notification, while rejected text leaves 7.
                LogicInteger logicInteger = Evaluations.GetLogicInteger(value);
                if (value == string.Empty) logicInteger = new LogicInteger(true, -1);
                if (logicInteger.Flag)
                {
                    this.RaiseAndSetIfChanged(ref _UGMSCode, logicInteger.Value);
                }
            }
        }
        /// <summary>
        /// Only holds text. Neither accessor parses or raises a notification, and assigning here
        /// leaves _openDate unchanged, so GetHydroPost ignores typed text until SetOpenDate is
        /// called with a DateTime.
        /// </summary>
        public string OpenDate
        {
            get
            {
                return _openDateTemp;
            }
            set
            {
                _openDateTemp = value;
            }
        }
        /// <summary>
        /// Sets both the text and the stored date. This is the only way, besides the Restore
        /// method, that _openDate changes.
        /// </summary>
        public void SetOpenDate(DateTime date)
        {
            // The buffer is written before the notification, so a view that rereads OpenDate on
            // the event gets the new text.
            _openDateTemp = DateManipulator.GetYearAndMonthAndDayFromDate(date);
            // The notification carries the OpenDate name and fires only if the date differs from
            // the stored one. Setting an unchanged date updates the text silently.
            this.RaiseAndSetIfChanged(ref _openDate, date, nameof(OpenDate));
        }
        /// <summary>
        /// Rebuilds the text from the stored date, discarding anything typed, and then forces views
        /// to reread it.
        /// </summary>
        public void RestoreOpenDate()
        {
            _openDateTemp = DateManipulator.GetYearAndMonthAndDayFromDate(_openDate);
            // The current date is saved so it can be written back after the temporary FakeDate.
            DateTime goodOpenDate = _openDate;
            // Setting FakeDate and then the saved date makes two real changes, so two OpenDate
            // notifications fire even though the date ends where it started. If the stored date
            // already equals FakeDate, neither call changes the field and no notification fires.
            this.RaiseAndSetIfChanged(ref _openDate, DateManipulator.FakeDate, nameof(OpenDate));
            this.RaiseAndSetIfChanged(ref _openDate, goodOpenDate, nameof(OpenDate));
        }
        /// <summary>
        /// Text-only holder for the closing date. Writing here neither parses nor changes
        /// _closeDate.
        /// </summary>
        public string CloseDate
        {
            get
            {
                return _closeDateTemp;
            }
            set
            {
                _closeDateTemp = value;
            }
        }
        /// <summary>
        /// Like SetOpenDate: the text is set first, then _closeDate, with the notification named
        /// CloseDate.
        /// </summary>
        public void SetCloseDate(DateTime date)
        {
            _closeDateTemp = DateManipulator.GetYearAndMonthAndDayFromDate(date);
            this.RaiseAndSetIfChanged(ref _closeDate, date, nameof(CloseDate));
        }
        /// <summary>
        /// Resets the text to the stored closing date and forces a refresh through the two-step
        /// change below.
        /// </summary>
        public void RestoreCloseDate()
        {
            _closeDateTemp = DateManipulator.GetYearAndMonthAndDayFromDate(_closeDate);
            // The saved value is restored after the temporary FakeDate, so _closeDate is unchanged
            // when this method returns.
            DateTime goodCloseDate = _closeDate;
            // The first change raises CloseDate unless the stored date is already FakeDate, and
            // the second raises it again as the field returns to the saved date.
            this.RaiseAndSetIfChanged(ref _closeDate, DateManipulator.FakeDate, nameof(CloseDate));
            this.RaiseAndSetIfChanged(ref _closeDate, goodCloseDate, nameof(CloseDate));
        }
        /// <summary>
        /// Text-only holder for the reopening date. Its text is not written to the record.
        /// </summary>
        public string ReopeningDate
        {
            get
            {
                return _reopeningDateTemp;
            }
            set
            {
                _reopeningDateTemp = value;
            }
        }
        /// <summary>
        /// Sets the text and the stored reopening date together. It is called from the constructor
        /// with the record's date.
        /// </summary>
        public void SetReopeningDate(DateTime date)
        {
            _reopeningDateTemp = DateManipulator.GetYearAndMonthAndDayFromDate(date);
            this.RaiseAndSetIfChanged(ref _reopeningDate, date, nameof(ReopeningDate));
        }
        /// <summary>
        /// Same restore sequence as RestoreOpenDate, applied to _reopeningDate and named
        /// ReopeningDate.
        /// </summary>
        public void RestoreReopeningDate()
        {
            _reopeningDateTemp = DateManipulator.GetYearAndMonthAndDayFromDate(_reopeningDate);
            DateTime goodReopeningDate = _reopeningDate;
            // The temporary FakeDate gives RaiseAndSetIfChanged a real change to report, so the
            // view rereads the rebuilt text.
            this.RaiseAndSetIfChanged(ref _reopeningDate, DateManipulator.FakeDate, nameof(ReopeningDate));
            this.RaiseAndSetIfChanged(ref _reopeningDate, goodReopeningDate, nameof(ReopeningDate));
        }
        /// <summary>
        /// Stored as a plain string with no check against a code list.
        /// </summary>
        public string CategoryCode
        {
            get { return _categoryCode; }
            set => this.RaiseAndSetIfChanged(ref _categoryCode, value);
        }
        /// <summary>
        /// Plain string, copied from and back to the record unchanged.
        /// </summary>
        public string TypeCode
        {
            get { return _typeCode; }
            set => this.RaiseAndSetIfChanged(ref _typeCode, value);
        }
        /// <summary>
        /// The department code and name below are independent strings, and nothing here keeps them
        /// consistent.
        /// </summary>
        public string DepartmentCode
        {
            get { return _departmentCode; }
            set => this.RaiseAndSetIfChanged(ref _departmentCode, value);
        }
        /// <summary>
        /// Stored as given and raises a notification only on a different value.
        /// </summary>
        public string DepartmentName
        {
            get { return _departmentName; }
            set => this.RaiseAndSetIfChanged(ref _departmentName, value);
        }
        /// <summary>
        /// Average watershed height, using the same text-and-double pattern as MouthDistance.
        /// </summary>
        public string AverageWatershedHeight
        {
            get
            {
                if (InEditByUser)
                {
                    return _averageWatershedHeightTemp;
                }
                else
                {
                    // The shown height is rebuilt from the stored double on each non-editing read.
                    _averageWatershedHeightTemp = Strings.GetStringFromDouble(_averageWatershedHeight, Evaluations.GetDesiredTolerance(_averageWatershedHeight, Resource.DesiredCapacity));
                    return _averageWatershedHeightTemp;
                }
            }
            set
            {
                // The raw text is kept even if it does not parse.
                _averageWatershedHeightTemp = value;
                if (value == string.Empty)
                {
                    this.RaiseAndSetIfChanged(ref _averageWatershedHeight, double.NaN);
                    return;
                }
                LogicDouble logicDouble = Evaluations.GetLogicDouble(value);
                if (logicDouble.Flag)
                {
                    // Only parsed text reaches the field, and GetHydroPost reads the field, not
                    // the text.
                    this.RaiseAndSetIfChanged(ref _averageWatershedHeight, logicDouble.Value);
                }
            }
        }
        /// <summary>
        /// Average watershed slope, handled as described on MouthDistance.
        /// </summary>
        public string AverageWatershedSlope
        {
            get
            {
                if (InEditByUser)
                {
                    return _averageWatershedSlopeTemp;
                }
                else
                {
                    // The tolerance comes from the slope value itself, so each value is formatted
                    // on its own terms.
                    _averageWatershedSlopeTemp = Strings.GetStringFromDouble(_averageWatershedSlope, Evaluations.GetDesiredTolerance(_averageWatershedSlope, Resource.DesiredCapacity));
                    return _averageWatershedSlopeTemp;
                }
            }
            set
            {
                // Holding the text here lets a partly typed slope be shown back while InEditByUser
                // is true.
                _averageWatershedSlopeTemp = value;
                if (value == string.Empty)
                {
                    this.RaiseAndSetIfChanged(ref _averageWatershedSlope, double.NaN);
                    return;
                }
                // A failed parse leaves the last accepted slope in place and raises nothing.
                LogicDouble logicDouble = Evaluations.GetLogicDouble(value);
                if (logicDouble.Flag)
                {
                    this.RaiseAndSetIfChanged(ref _averageWatershedSlope, logicDouble.Value);
                }
            }
        }
        /// <summary>
        /// River network density, stored as a double with its typed text alongside.
        /// </summary>
        public string RiverBedNetworkDensity
        {
            get
            {
                if (InEditByUser)
                {
                    return _riverBedNetworkDensityTemp;
                }
                else
                {
                    // Reading outside editing replaces the buffer with formatted text derived from
                    // the stored number.
                    _riverBedNetworkDensityTemp = Strings.GetStringFromDouble(_riverBedNetworkDensity, Evaluations.GetDesiredTolerance(_riverBedNetworkDensity, Resource.DesiredCapacity));
                    return _riverBedNetworkDensityTemp;
                }
            }
            set
            {
                _riverBedNetworkDensityTemp = value;
                if (value == string.Empty)
                {
                    // An emptied entry stores NaN, and the same NaN is returned again on the next
                    // clear without a second notification, since the value is unchanged.
                    this.RaiseAndSetIfChanged(ref _riverBedNetworkDensity, double.NaN);
                    return;
                }
                LogicDouble logicDouble = Evaluations.GetLogicDouble(value);
                if (logicDouble.Flag)
                {
                    this.RaiseAndSetIfChanged(ref _riverBedNetworkDensity, logicDouble.Value);
                }
            }
        }
        /// <summary>
        /// Lake and reservoir share of the watershed in percent. No check keeps it between 0 and
        /// 100, and no check keeps the land-cover percentages summing to 100 or less.
        /// </summary>
        public string LakeDensity
        {
            get
            {
                if (InEditByUser)
                {
                    return _lakeDensityTemp;
                }
                else
                {
                    // Formatting uses the tolerance for this value, recomputed on each read.
                    _lakeDensityTemp = Strings.GetStringFromDouble(_lakeDensity, Evaluations.GetDesiredTolerance(_lakeDensity, Resource.DesiredCapacity));
                    return _lakeDensityTemp;
                }
            }
            set
            {
                _lakeDensityTemp = value;
                if (value == string.Empty)
                {
                    this.RaiseAndSetIfChanged(ref _lakeDensity, double.NaN);
                    return;
                }
                LogicDouble logicDouble = Evaluations.GetLogicDouble(value);
                // With 12 stored, rejected text keeps 12 while the buffer keeps what was typed.
                if (logicDouble.Flag)
                {
                    this.RaiseAndSetIfChanged(ref _lakeDensity, logicDouble.Value);
                }
            }
        }
        /// <summary>
        /// Wetland share in percent, stored on its own and independent of the other density
        /// properties.
        /// </summary>
        public string WetlandDensity
        {
            get
            {
                if (InEditByUser)
                {
                    return _wetlandDensityTemp;
                }
                else
                {
                    // While not editing, this line keeps the buffer equal to the formatted stored
                    // value.
                    _wetlandDensityTemp = Strings.GetStringFromDouble(_wetlandDensity, Evaluations.GetDesiredTolerance(_wetlandDensity, Resource.DesiredCapacity));
                    return _wetlandDensityTemp;
                }
            }
            set
            {
                // The text is recorded before the checks, so rejected input still appears while
                // editing.
                _wetlandDensityTemp = value;
                if (value == string.Empty)
                {
                    this.RaiseAndSetIfChanged(ref _wetlandDensity, double.NaN);
                    return;
                }
                LogicDouble logicDouble = Evaluations.GetLogicDouble(value);
                if (logicDouble.Flag)
                {
                    this.RaiseAndSetIfChanged(ref _wetlandDensity, logicDouble.Value);
                }
            }
        }
        /// <summary>
        /// Forest share in percent, using the same parse-or-keep rule as the other doubles.
        /// </summary>
        public string ForestDensity
        {
            get
            {
                if (InEditByUser)
                {
                    return _forestDensityTemp;
                }
                else
                {
                    // Each read outside editing overwrites whatever text the user left.
                    _forestDensityTemp = Strings.GetStringFromDouble(_forestDensity, Evaluations.GetDesiredTolerance(_forestDensity, Resource.DesiredCapacity));
                    return _forestDensityTemp;
                }
            }
            set
            {
                _forestDensityTemp = value;
                if (value == string.Empty)
                {
                    this.RaiseAndSetIfChanged(ref _forestDensity, double.NaN);
                    return;
                }
                // Only a successful parse replaces _forestDensity.
                LogicDouble logicDouble = Evaluations.GetLogicDouble(value);
                if (logicDouble.Flag)
                {
                    this.RaiseAndSetIfChanged(ref _forestDensity, logicDouble.Value);
                }
            }
        }
        /// <summary>
        /// Arable share in percent. This value and DrainLandArea are kept separately, and neither
        /// updates the other.
        /// </summary>
        public string ArableDensity
        {
            get
            {
                if (InEditByUser)
                {
                    return _arableDensityTemp;
                }
                else
                {
                    // Formatted from the stored double each time editing is off.
                    _arableDensityTemp = Strings.GetStringFromDouble(_arableDensity, Evaluations.GetDesiredTolerance(_arableDensity, Resource.DesiredCapacity));
                    return _arableDensityTemp;
                }
            }
            set
            {
                _arableDensityTemp = value;
                // Clearing the text stores NaN instead of 0.
                if (value == string.Empty)
                {
                    this.RaiseAndSetIfChanged(ref _arableDensity, double.NaN);
                    return;
                }
                LogicDouble logicDouble = Evaluations.GetLogicDouble(value);
                if (logicDouble.Flag)
                {
                    this.RaiseAndSetIfChanged(ref _arableDensity, logicDouble.Value);
                }
            }
        }
        /// <summary>
        /// Glacier share in percent, using the double pattern described on MouthDistance.
        /// </summary>
        public string GlaciationDensity
        {
            get
            {
                if (InEditByUser)
                {
                    return _glaciationDensityTemp;
                }
                else
                {
                    // The buffer is rebuilt here, not in the setter, so the displayed precision is
                    // set at read time.
                    _glaciationDensityTemp = Strings.GetStringFromDouble(_glaciationDensity, Evaluations.GetDesiredTolerance(_glaciationDensity, Resource.DesiredCapacity));
                    return _glaciationDensityTemp;
                }
            }
            set
            {
                _glaciationDensityTemp = value;
                if (value == string.Empty)
                {
                    this.RaiseAndSetIfChanged(ref _glaciationDensity, double.NaN);
                    return;
                }
                // A rejected value leaves the glacier share unchanged and raises no notification.
                LogicDouble logicDouble = Evaluations.GetLogicDouble(value);
                if (logicDouble.Flag)
                {
                    this.RaiseAndSetIfChanged(ref _glaciationDensity, logicDouble.Value);
                }
            }
        }
        /// <summary>
        /// Ploughed share of the basin in percent, held as text plus a double.
        /// </summary>
        public string DrainLandArea
        {
            get
            {
                if (InEditByUser)
                {
                    return _drainLandAreaTemp;
                }
                else
                {
                    // Outside editing, the text shown always comes from the stored number.
                    _drainLandAreaTemp = Strings.GetStringFromDouble(_drainLandArea, Evaluations.GetDesiredTolerance(_drainLandArea, Resource.DesiredCapacity));
                    return _drainLandAreaTemp;
                }
            }
            set
            {
                // Typed text is held for echoing back while InEditByUser is true.
                _drainLandAreaTemp = value;
                if (value == string.Empty)
                {
                    this.RaiseAndSetIfChanged(ref _drainLandArea, double.NaN);
                    return;
                }
                LogicDouble logicDouble = Evaluations.GetLogicDouble(value);
                if (logicDouble.Flag)
                {
                    this.RaiseAndSetIfChanged(ref _drainLandArea, logicDouble.Value);
                }
            }
        }
        /// <summary>
        /// Forest share of ploughed land in percent, parsed like the other doubles.
        /// </summary>
        public string DrainForestArea
        {
            get
            {
                if (InEditByUser)
                {
                    return _drainForestAreaTemp;
                }
                else
                {
                    // Reformatting on read replaces any unparsed text once editing ends.
                    _drainForestAreaTemp = Strings.GetStringFromDouble(_drainForestArea, Evaluations.GetDesiredTolerance(_drainForestArea, Resource.DesiredCapacity));
                    return _drainForestAreaTemp;
                }
            }
            set
            {
                _drainForestAreaTemp = value;
                if (value == string.Empty)
                {
                    this.RaiseAndSetIfChanged(ref _drainForestArea, double.NaN);
                    return;
                }
                // Parse failures keep the previous value, and GetHydroPost writes that value.
                LogicDouble logicDouble = Evaluations.GetLogicDouble(value);
                if (logicDouble.Flag)
                {
                    this.RaiseAndSetIfChanged(ref _drainForestArea, logicDouble.Value);
                }
            }
        }
        /// <summary>
        /// Tundra share in percent. It is stored independently of the other land-cover shares.
        /// </summary>
        public string TundraDensity
        {
            get
            {
                if (InEditByUser)
                {
                    return _tundraDensityTemp;
                }
                else
                {
                    // The formatted text is derived from the stored double and its own tolerance.
                    _tundraDensityTemp = Strings.GetStringFromDouble(_tundraDensity, Evaluations.GetDesiredTolerance(_tundraDensity, Resource.DesiredCapacity));
                    return _tundraDensityTemp;
                }
            }
            set
            {
                _tundraDensityTemp = value;
                if (value == string.Empty)
                {
                    // An empty entry stores NaN and returns without calling the parser.
                    this.RaiseAndSetIfChanged(ref _tundraDensity, double.NaN);
                    return;
                }
                LogicDouble logicDouble = Evaluations.GetLogicDouble(value);
                if (logicDouble.Flag)
                {
                    this.RaiseAndSetIfChanged(ref _tundraDensity, logicDouble.Value);
                }
            }
        }
        /// <summary>
        /// Year as an integer, with -1 meaning unset. No range check is applied to the year.
        /// </summary>
        public string ArableDetectYear
        {
            get { return Strings.GetStringFromInteger(_arableDetectYear, true); }
            set
            {
                // An empty entry becomes -1. Other text that fails to parse leaves the year as it
                // was, and the getter then shows the stored year again.
                LogicInteger logicInteger = Evaluations.GetLogicInteger(value);
                if (value == string.Empty) logicInteger = new LogicInteger(true, -1);
                if (logicInteger.Flag)
                {
                    this.RaiseAndSetIfChanged(ref _arableDetectYear, logicInteger.Value);
                }
            }
        }
        /// <summary>
        /// Average river slope, held as text plus a double like MouthDistance.
        /// </summary>
        public string AverageRiverSlope
        {
            get
            {
                if (InEditByUser)
                {
                    return _averageRiverSlopeTemp;
                }
                else
                {
                    // Reading outside editing refreshes the buffer from the stored slope.
                    _averageRiverSlopeTemp = Strings.GetStringFromDouble(_averageRiverSlope, Evaluations.GetDesiredTolerance(_averageRiverSlope, Resource.DesiredCapacity));
                    return _averageRiverSlopeTemp;
                }
            }
            set
            {
                _averageRiverSlopeTemp = value;
                if (value == string.Empty)
                {
                    this.RaiseAndSetIfChanged(ref _averageRiverSlope, double.NaN);
                    return;
                }
                // Only accepted numbers update _averageRiverSlope.
                LogicDouble logicDouble = Evaluations.GetLogicDouble(value);
                if (logicDouble.Flag)
                {
                    this.RaiseAndSetIfChanged(ref _averageRiverSlope, logicDouble.Value);
                }
            }
        }
        /// <summary>
        /// Weighted river slope. It is not computed from AverageRiverSlope, and each is entered on
        /// its own.
        /// </summary>
        public string WeightedRiverSlope
        {
            get
            {
                if (InEditByUser)
                {
                    return _weightedRiverSlopeTemp;
                }
                else
                {
                    // The shown value is the stored double, formatted to its own tolerance.
                    _weightedRiverSlopeTemp = Strings.GetStringFromDouble(_weightedRiverSlope, Evaluations.GetDesiredTolerance(_weightedRiverSlope, Resource.DesiredCapacity));
                    return _weightedRiverSlopeTemp;
                }
            }
            set
            {
                // Text is kept first, so an invalid entry stays visible while editing.
                _weightedRiverSlopeTemp = value;
                if (value == string.Empty)
                {
                    this.RaiseAndSetIfChanged(ref _weightedRiverSlope, double.NaN);
                    return;
                }
                LogicDouble logicDouble = Evaluations.GetLogicDouble(value);
                if (logicDouble.Flag)
                {
                    this.RaiseAndSetIfChanged(ref _weightedRiverSlope, logicDouble.Value);
                }
            }
        }
        /// <summary>
        /// Double-valued property handled by the same text-and-number pattern as the others.
        /// </summary>
        public string UnknownData1
        {
            get
            {
                if (InEditByUser)
                {
                    return _unknownData1Temp;
                }
                else
                {
                    // Non-editing reads rebuild the buffer from the stored number.
                    _unknownData1Temp = Strings.GetStringFromDouble(_unknownData1, Evaluations.GetDesiredTolerance(_unknownData1, Resource.DesiredCapacity));
                    return _unknownData1Temp;
                }
            }
            set
            {
                // The raw text is held regardless of whether it parses.
                _unknownData1Temp = value;
                if (value == string.Empty)
                {
                    this.RaiseAndSetIfChanged(ref _unknownData1, double.NaN);
                    return;
                }
                LogicDouble logicDouble = Evaluations.GetLogicDouble(value);
                if (logicDouble.Flag)
                {
                    this.RaiseAndSetIfChanged(ref _unknownData1, logicDouble.Value);
                }
            }
        }
        /// <summary>
        /// Second double-valued property with the same handling as UnknownData1.
        /// </summary>
        public string UnknownData2
        {
            get
            {
                if (InEditByUser)
                {
                    return _unknownData2Temp;
                }
                else
                {
                    // The buffer tracks the stored number whenever editing is off.
                    _unknownData2Temp = Strings.GetStringFromDouble(_unknownData2, Evaluations.GetDesiredTolerance(_unknownData2, Resource.DesiredCapacity));
                    return _unknownData2Temp;
                }
            }
            set
            {
                _unknownData2Temp = value;
                if (value == string.Empty)
                {
                    this.RaiseAndSetIfChanged(ref _unknownData2, double.NaN);
                    return;
                }
                // A rejected entry leaves _unknownData2 unchanged.
                LogicDouble logicDouble = Evaluations.GetLogicDouble(value);
                if (logicDouble.Flag)
                {
                    this.RaiseAndSetIfChanged(ref _unknownData2, logicDouble.Value);
                }
            }
        }

        /// <summary>
        /// Количество записей по данному посту.
        /// </summary>
        private int _observedDataRecordCount;
        /// <summary>
        /// Holds an int directly, with no text conversion. GetHydroPost does not read it.
        /// </summary>
        public int ObservedDataRecordCount
        {
            get { return _observedDataRecordCount; }
            // Set from the given record at construction, or kept from the row that a Properties
            // edit replaces. It is not written back by GetHydroPost.
            set => this.RaiseAndSetIfChanged(ref _observedDataRecordCount, value);
        }

        /// <summary>
        /// Конструктор при создании нового объекта.
        /// </summary>
        /// <param name="GivenPost">HydroPost объект кэширования.</param>
        public HydroPostViewModel(HydroPost GivenPost)
        {
            // Setters ignore this flag, so clearing it here only means that the first reads show
            // formatted values rather than buffered text.
            InEditByUser = false;
            // GivenPost must not be null, because its members are read here with no check.
            Id = GivenPost.GetId;
            Selected = GivenPost.Selected;
            Code = GivenPost.Code;
            PostName = GivenPost.PostName;
            OwnerCode = GivenPost.OwnerCode;
            // Each number is turned into text and then passed through the same setter a user would
            // use, so GetLogicDouble parses it back. Text the parser rejects would leave the NaN
            // default in place.
            MouthDistance = Strings.GetStringFromDouble(GivenPost.MouthDistance);
            SourceDistance = Strings.GetStringFromDouble(GivenPost.SourceDistance);
            Latitude = Strings.GetStringFromDouble(GivenPost.Latitude);
            Longitude = Strings.GetStringFromDouble(GivenPost.Longitude);
            TerritoryCode = GivenPost.TerritoryCode;
            LandscapeZoneCode = GivenPost.LandscapeZoneCode;
            DrainageArea = Strings.GetStringFromDouble(GivenPost.DrainageArea);
            NullHeight = Strings.GetStringFromDouble(GivenPost.NullHeight);
            // Integers take the same round trip through the text setter. A rejected string would
            // leave the -1 default.
            HeightSystemCode = Strings.GetStringFromInteger(GivenPost.HeightSystemCode, true);
            // Dates skip text parsing: each Set call stores the DateTime and builds its text
            // together.
            SetOpenDate(GivenPost.OpenDate);
            SetCloseDate(GivenPost.CloseDate);
            SetReopeningDate(GivenPost.ReopeningDate);
            AdmCode = Strings.GetStringFromInteger(GivenPost.AdmCode, true);
            UGMSCode = Strings.GetStringFromInteger(GivenPost.UGMSCode, true);
            CategoryCode = GivenPost.CategoryCode;
            TypeCode = GivenPost.TypeCode;
            DepartmentCode = GivenPost.DepartmentCode;
            DepartmentName = GivenPost.DepartmentName;
            AverageWatershedHeight = Strings.GetStringFromDouble(GivenPost.AverageWatershedHeight);
            AverageWatershedSlope = Strings.GetStringFromDouble(GivenPost.AverageWatershedSlope);
            RiverBedNetworkDensity = Strings.GetStringFromDouble(GivenPost.RiverBedNetworkDensity);
            LakeDensity = Strings.GetStringFromDouble(GivenPost.LakeDensity);
            WetlandDensity = Strings.GetStringFromDouble(GivenPost.WetlandDensity);
            ForestDensity = Strings.GetStringFromDouble(GivenPost.ForestDensity);
            ArableDensity = Strings.GetStringFromDouble(GivenPost.ArableDensity);
            GlaciationDensity = Strings.GetStringFromDouble(GivenPost.GlaciationDensity);
            DrainLandArea = Strings.GetStringFromDouble(GivenPost.DrainLandArea);
            DrainForestArea = Strings.GetStringFromDouble(GivenPost.DrainForestArea);
            TundraDensity = Strings.GetStringFromDouble(GivenPost.TundraDensity);
            ArableDetectYear = Strings.GetStringFromInteger(GivenPost.ArableDetectYear, true);
            AverageRiverSlope = Strings.GetStringFromDouble(GivenPost.AverageRiverSlope);
            WeightedRiverSlope = Strings.GetStringFromDouble(GivenPost.WeightedRiverSlope);
            // UnknownCode is assigned near the end, but the order does not matter because each
            // setter touches only its own fields.
            UnknownCode = Strings.GetStringFromInteger(GivenPost.UnknownCode, true);
            UnknownData1 = Strings.GetStringFromDouble(GivenPost.UnknownData1);
            UnknownData2 = Strings.GetStringFromDouble(GivenPost.UnknownData2);
            // A record with no observed-data list counts as having zero records.
            if (GivenPost.ObservedData != null)
            {
                ObservedDataRecordCount = GivenPost.ObservedData.Count;
            }
            else
            {
                ObservedDataRecordCount = 0;
            }
        }

        /// <summary>
        /// Получение объекта класса HydroPost на основе текущего объекта ViewModel
        /// и ранее кэшированного объекта.
        /// </summary>
        /// <param name="GivenPost">HydroPost объект кэширования.</param>
        /// <returns>Объект готовый к кэшированию в данных из окна ввода.</returns>
        public HydroPost GetHydroPost(HydroPost GivenPost)
        {
            // The record is built from the backing fields, not the text buffers. Text that failed
            // to parse is lost, and each number is its last accepted value, NaN or -1. Dates come
            // from the stored DateTime fields, so text typed into the date properties without a
            // Set call is not included.
            HydroPost hydroPost = new HydroPost(_id)
            {
                AdmCode = _admCode,
                ArableDensity = _arableDensity,
                ArableDetectYear = _arableDetectYear,
                AverageRiverSlope = _averageRiverSlope,
                AverageWatershedHeight = _averageWatershedHeight,
                AverageWatershedSlope = _averageWatershedSlope,
                CategoryCode = _categoryCode,
                CloseDate = _closeDate,
                Code = _code,
                DepartmentCode = _departmentCode,
                DepartmentName = _departmentName,
                DrainageArea = _drainageArea,
                DrainForestArea = _drainForestArea,
                DrainLandArea = _drainLandArea,
                ForestDensity = _forestDensity,
                GlaciationDensity = _glaciationDensity,
                HeightSystemCode = _heightSystemCode,
                LakeDensity = _lakeDensity,
                LandscapeZoneCode = _landscapeZoneCode,
                Latitude = _latitude,
                Longitude = _longitude,
                MouthDistance = _mouthDistance,
                NullHeight = _nullHeight,
                OpenDate = _openDate,
                OwnerCode = _ownerCode,
                PostName = _postName,
                ReopeningDate = _reopeningDate,
                RiverBedNetworkDensity = _riverBedNetworkDensity,
                Selected = _selected,
                SourceDistance = _sourceDistance,
                TerritoryCode = _territoryCode,
                TundraDensity = _tundraDensity,
                TypeCode = _typeCode,
                UGMSCode = _UGMSCode,
                UnknownCode = _unknownCode,
                UnknownData1 = _unknownData1,
                UnknownData2 = _unknownData2,
                WeightedRiverSlope = _weightedRiverSlope,
                WetlandDensity = _wetlandDensity
            };
            // With no earlier record, the new post gets empty series lists. Otherwise the lists
            // that GivenPost holds are assigned to it, so editing the post's properties keeps its
            // observed and prolonged data.
            if (GivenPost == null)
            {
                hydroPost.ObservedData = new List<HydroDataSerie>();
                hydroPost.ProlongedData = new List<HydroDataSerieProlonged>();
            }
            else
            {
                hydroPost.ObservedData = GivenPost.ObservedData;
                hydroPost.ProlongedData = GivenPost.ProlongedData;
            }
            // The returned post carries none of the text buffers, ObservedDataRecordCount,
            // InEditByUser or the saved previous code.
            return hydroPost;
        }
    }
}
