/*
 * Edits the properties of one hydrological post in a modal dialog that has four tabs of input
 * boxes and three combo boxes, filled from a HydroPost and the shared lists of rivers and posts.
 * The constructor turns each stored value into text, showing NaN doubles as empty boxes. It also
 * builds parallel code and label lists behind each combo box, so a selected index maps back to a
 * code. Pressing OK runs the field checks in a fixed order and either closes with an OK result or
 * shows the first error in a message box. GetPostProperties re-parses every field through the same
 * getters and returns a new HydroPost with the original id, or null if any check fails.
 */
using System;
using System.Collections.Generic;
using Avalonia.Media;
using Avalonia.Interactivity;
using Avalonia.Controls;
using Avalonia.Layout;
using Zenravo.Common;
using Zenravo.Common.DataTypes;
using Zenravo.Common.StringHandle;
using Zenravo.Common.UIControls;

namespace Zenravo.HydroMaster.Avalonia.Views
{
    /// <summary>
    /// Derives from WindowDLG. The button handlers below set the inherited CloseResult before
    /// closing, so that value records whether OK or Cancel ended the dialog.
    /// </summary>
    internal class Dialog_PostProperties : WindowDLG
    {
        /// <summary>
        /// Width cap for the narrower numeric boxes on the area tab and for source distance. The
        /// 320-wide constant below is also applied to many text boxes, not only to the UGMS combo.
        /// </summary>
        private const double MAX_TEXTBOX_WIDTH = 100.0;
        private const double MAX_UGMS_COMBOBOX_WIDTH = 320.0;
        private const double MAX_HEIGHTSYSTEM_COMBOBOX_WIDTH = 320.0;
        /// <summary>
        /// Created when the field is initialised, unlike the Cancel button, which is a local in the
        /// constructor. The constructor attaches btnOKOnClick to this button.
        /// </summary>
        private SomeButton btnOK = new SomeButton(DialogCloseResult.OK, string.Empty);

        /// <summary>
        /// The constructor assigns the caller's list reference here, so uniqueness checks see the
        /// caller's current contents. The dialog itself never adds to or removes from this list.
        /// </summary>
        private List<HydroPost> _commonPostList = new List<HydroPost>();
        private HydroPost _currentPost = new HydroPost();
        /// <summary>
        /// Position of the edited post inside _commonPostList, found by matching codes. It stays -1
        /// when the code is absent, and then IsPostCodeUnique treats any equal code in the list as
        /// a clash.
        /// </summary>
        private int CurrentPostIndex = -1;
        /// <summary>
        /// RiverCodes and OwnerRiverList are parallel lists: entry i of RiverCodes is the code
        /// behind item i of cbOwnerRivers. Entry 0 is the empty code, paired with the no-owner
        /// label.
        /// </summary>
        private List<string> RiverCodes = new List<string>();
        private List<string> OwnerRiverList = new List<string>();
        /// <summary>
        /// UGMSCodes holds the numeric keys in the same order as the labels in UGMSCodeList and the
        /// items of cbUGMSCode. HeightSystemCodes and HeightSystemList below follow the same rule.
        /// </summary>
        private List<int> UGMSCodes = new List<int>();
        private List<string> UGMSCodeList = new List<string>();
        private List<int> HeightSystemCodes = new List<int>();
        private List<string> HeightSystemList = new List<string>();
        private InputTextBox itbCode;
        private InputTextBox itbPostName;
        private ComboBox cbOwnerRivers;
        private InputTextBox itbMouthDistance;
        private InputTextBox itbSourceDistance;
        private InputTextBox itbLatitude;
        private InputTextBox itbLongitude;
        private InputTextBox itbTerritoryCode;
        private InputTextBox itbLandscapeZoneCode;
        private InputTextBox itbDrainageArea;
        private InputTextBox itbNullHeight;
        private ComboBox cbHeightSystem;
        private InputTextBox itbOpenDate;
        private InputTextBox itbCloseDate;
        private InputTextBox itbReopeningDate;
        private InputTextBox itbAdmCode;
        private ComboBox cbUGMSCode;
        private InputTextBox itbCategoryCode;
        private InputTextBox itbTypeCode;
        private InputTextBox itbDepartmentCode;
        private InputTextBox itbDepartmentName;
        private InputTextBox itbAverageWatershedHeight;
        private InputTextBox itbAverageWatershedSlope;
        private InputTextBox itbRiverBedNetworkDensity;
        private InputTextBox itbLakeDensity;
        private InputTextBox itbWetlandDensity;
        private InputTextBox itbForestDensity;
        private InputTextBox itbArableDensity;
        private InputTextBox itbGlaciationDensity;
        private InputTextBox itbDrainLandArea;
        private InputTextBox itbDrainForestArea;
        private InputTextBox itbTundraDensity;
        private InputTextBox itbArableDetectYear;
        private InputTextBox itbAverageRiverSlope;
        private InputTextBox itbWeightedRiverSlope;
        private TabControl tcPostProperties;

        /// <summary>
        /// Maps the owner combo's selected index back through RiverCodes, and choosing item 0
        /// returns the empty code. With no selection (index -1) it returns the owner code the post
        /// already had. The constructor leaves that state when the owner code matched no listed
        /// river, so such an owner survives the edit untouched.
        /// </summary>
        public string GetRiverOwnerCode
        {
            get
            {
                string code = _currentPost.OwnerCode;
                if (cbOwnerRivers.SelectedIndex >= 0 && cbOwnerRivers.SelectedIndex < RiverCodes.Count)
                {
                    code = RiverCodes[cbOwnerRivers.SelectedIndex];
                }
                return code;
            }
        }
        /// <summary>
        /// Returns the key stored at the same position as the selected item, e.g. selected item 2
        /// gives UGMSCodes[2]. With no selection, or an index past the list, the result is -1.
        /// </summary>
        public int GetUGMSCode
        {
            get
            {
                int code = -1;
                if (cbUGMSCode.SelectedIndex >= 0 && cbUGMSCode.SelectedIndex < UGMSCodes.Count)
                {
                    code = UGMSCodes[cbUGMSCode.SelectedIndex];
                }
                return code;
            }
        }
        /// <summary>
        /// Same index-to-key mapping as GetUGMSCode, over HeightSystemCodes; -1 when nothing usable
        /// is selected.
        /// </summary>
        public int GetHeightSystemCode
        {
            get
            {
                int code = -1;
                if (cbHeightSystem.SelectedIndex >= 0 && cbHeightSystem.SelectedIndex < HeightSystemCodes.Count)
                {
                    code = HeightSystemCodes[cbHeightSystem.SelectedIndex];
                }
                return code;
            }
        }
        /// <summary>
        /// Reading this property has a side effect. When HydroDictionaries.HydroPostCodeIsValid
        /// accepts the text, the form it returns through its out parameter replaces the text in
        /// itbCode. The OK handler, IsPostCodeUnique and GetPostProperties all read it, so any of
        /// them may rewrite the box. On rejection the result carries whatever the out parameter
        /// left in input, flagged false.
        /// </summary>
        public LogicString GetPostCode
        {
            get
            {
                string input = itbCode.GetText;

                LogicString result = new LogicString(false, input);
                if (HydroDictionaries.HydroPostCodeIsValid(input, out input))
                {
                    itbCode.SetText(input);
                    result = new LogicString(true, input);
                }
                else
                {
                    result = new LogicString(false, input);
                }
                return result;
            }
        }
        /// <summary>
        /// False when the code itself is invalid, so it is only meaningful after GetPostCode has
        /// passed, as in the OK handler. Otherwise the normalised code is compared with every post
        /// in _commonPostList except the one at CurrentPostIndex.
        /// </summary>
        private bool IsPostCodeUnique
        {
            get
            {
                bool result = true;
                LogicString tempPostCode = GetPostCode;
                int currentIndex = 0;
                if (tempPostCode.Flag)
                {
                    if (_commonPostList != null)
                    {
                        // The loop does not stop at the first clash, but any clash sets the result
                        // to false for good. Example: while editing the post at index 3 with its
                        // code unchanged, the only match is at index 3, which is skipped, so the
                        // code stays unique.
                        for (currentIndex = 0; currentIndex < _commonPostList.Count; currentIndex++)
                        {
                            if (tempPostCode.Value == _commonPostList[currentIndex].Code && currentIndex != CurrentPostIndex)
                            {
                                result = false;
                            }
                        }
                    }
                }
                else
                {
                    result = false;
                }
                return result;
            }
        }
        public string GetPostName => itbPostName.GetText;
        /// <summary>
        /// An empty box counts as valid and yields -1 as the not-set value. Text of exactly nine
        /// characters is parsed by Evaluations.GetLogicInteger. Text of any other length returns
        /// the default-constructed LogicInteger unchanged, and callers judge that result by its
        /// Flag.
        /// </summary>
        public LogicInteger GetTerritoryCode
        {
            get
            {
                LogicInteger result = new LogicInteger();
                string inputString = itbTerritoryCode.GetText;

                if (inputString == string.Empty)
                {
                    result = new LogicInteger(true, -1);
                }
                else if (inputString.Length == 9)
                {
                    result = Evaluations.GetLogicInteger(inputString);
                }
                return result;
            }
        }
        /// <summary>
        /// Same scheme as GetTerritoryCode with a one-character length. Empty text gives (true,
        /// -1), a single character is parsed, and longer text keeps the default result.
        /// </summary>
        public LogicInteger GetLandscapeZoneCode
        {
            get
            {
                LogicInteger result = new LogicInteger();
                string inputString = itbLandscapeZoneCode.GetText;

                if (inputString == string.Empty)
                {
                    result = new LogicInteger(true, -1);
                }
                else if (inputString.Length == 1)
                {
                    result = Evaluations.GetLogicInteger(inputString);
                }
                return result;
            }
        }
        /// <summary>
        /// Empty text is valid and maps to NaN, the same value the constructor shows as an empty
        /// box. An untouched empty field therefore round-trips: NaN becomes an empty box, which
        /// comes back as (true, NaN). Non-empty text is left to Evaluations.GetLogicDouble, whose
        /// Flag reports whether it parsed.
        /// </summary>
        public LogicDouble GetDoubleValue(string GivenString)
        {
            LogicDouble result = new LogicDouble();
            if (GivenString == string.Empty)
            {
                result = new LogicDouble(true, double.NaN);
            }
            else
            {
                result = Evaluations.GetLogicDouble(GivenString);
            }
            return result;
        }
        /// <summary>
        /// There are three outcomes. Empty text returns DateManipulator.FakeDate, which callers
        /// accept because HasValue is true. Parsed text is returned when its year is from 1800 up
        /// to the current year inclusive, and any other year gives null, which both the OK handler
        /// and GetPostProperties treat as invalid.
        /// </summary>
        public DateTime? GetDateValue(string GivenString)
        {
            DateTime result = DateManipulator.FakeDate;
            if (GivenString != string.Empty)
            {
                result = DateManipulator.GetDateFromYearAndMonthAndDay(GivenString);
                // Only the year is compared with the local clock, so every day of the current year
                // passes. For example, 31 December of this year is accepted, while 1 January of
                // next year returns null.
                DateTime currentDate = DateTime.Now;
                //Гидрологи говорят, даты до 1800 года считать ошибочными.
                if (result.Year < 1800 || result.Year > currentDate.Year)
                {
                    return null;
                }
            }
            return result;
        }
        /// <summary>
        /// Empty means not set and yields (true, -1). A parsed value must lie from 1 to 89
        /// inclusive. Outside that range the number is kept but the flag drops to false, e.g. "90"
        /// gives (false, 90) and "0" gives (false, 0).
        /// </summary>
        public LogicInteger GetAdmCode
        {
            get
            {
                LogicInteger value = new LogicInteger();
                string admCode = itbAdmCode.GetText;
                if (admCode == string.Empty)
                {
                    value = new LogicInteger(true, -1);
                }
                else
                {
                    value = Evaluations.GetLogicInteger(admCode);
                    if (value.Flag)
                    {
                        if (value.Value < 1 || value.Value > 89)
                        {
                            value = new LogicInteger(false, value.Value);
                        }
                    }
                }
                return value;
            }
        }
        /// <summary>
        /// Validates a bare year against the same window GetDateValue applies to full dates. Empty
        /// is (true, -1). A year outside the window keeps its value with a false flag, e.g. "1799"
        /// gives (false, 1799).
        /// </summary>
        public LogicInteger GetArableDetectYear
        {
            get
            {
                LogicInteger result = new LogicInteger();
                string inputString = itbArableDetectYear.GetText;
                if (inputString == string.Empty)
                {
                    result = new LogicInteger(true, -1);
                }
                else
                {
                    result = Evaluations.GetLogicInteger(inputString);
                    if (result.Flag)
                    {
                        DateTime currentDate = DateTime.Now;
                        //Гидрологи говорят, даты до 1800 года считать ошибочными.
                        if (result.Value < 1800 || result.Value > currentDate.Year)
                        {
                            result = new LogicInteger(false, result.Value);
                        }
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// Builds a fresh HydroPost and fills it only if every parsed field passes; otherwise it
        /// returns null, so callers never get a half-filled object. Each getter is evaluated once
        /// up front, and its result is reused in the assignments below.
        /// </summary>
        public HydroPost GetPostProperties
        {
            get
            {
                // The id comes from _currentPost rather than from any box, so the record keeps its
                // identity even when its code is changed.
                HydroPost result = new HydroPost(_currentPost.GetId);

                LogicString logicCode = GetPostCode;
                LogicDouble logicMouth = GetDoubleValue(itbMouthDistance.GetText);
                LogicDouble logicSource = GetDoubleValue(itbSourceDistance.GetText);
                LogicDouble logicLatitude = GetDoubleValue(itbLatitude.GetText);
                LogicDouble logicLongitude = GetDoubleValue(itbLongitude.GetText);
                LogicInteger logicTerritoryCode = GetTerritoryCode;
                LogicInteger logicLandscapeZoneCode = GetLandscapeZoneCode;
                LogicDouble logicDrainageArea = GetDoubleValue(itbDrainageArea.GetText);
                LogicDouble logicNullHeight = GetDoubleValue(itbNullHeight.GetText);
                DateTime? logicOpenDate = GetDateValue(itbOpenDate.GetText);
                DateTime? logicCloseDate = GetDateValue(itbCloseDate.GetText);
                DateTime? logicReopeningDate = GetDateValue(itbReopeningDate.GetText);
                LogicInteger logicAdmCode = GetAdmCode;
                LogicDouble logicAverageWatershedHeight = GetDoubleValue(itbAverageWatershedHeight.GetText);
                LogicDouble logicAverageWatershedSlope = GetDoubleValue(itbAverageWatershedSlope.GetText);
                LogicDouble logicRiverBedNetworkDensity = GetDoubleValue(itbRiverBedNetworkDensity.GetText);
                LogicDouble logicLakeDensity = GetDoubleValue(itbLakeDensity.GetText);
                LogicDouble logicWetlandDensity = GetDoubleValue(itbWetlandDensity.GetText);
                LogicDouble logicForestDensity = GetDoubleValue(itbForestDensity.GetText);
                LogicDouble logicArableDensity = GetDoubleValue(itbArableDensity.GetText);
                LogicDouble logicGlaciationDensity = GetDoubleValue(itbGlaciationDensity.GetText);
                LogicDouble logicDrainLandArea = GetDoubleValue(itbDrainLandArea.GetText);
                LogicDouble logicDrainForestArea = GetDoubleValue(itbDrainForestArea.GetText);
                LogicDouble logicTundraDensity = GetDoubleValue(itbTundraDensity.GetText);
                LogicInteger logicArableDetectYear = GetArableDetectYear;
                LogicDouble logicAverageRiverSlope = GetDoubleValue(itbAverageRiverSlope.GetText);
                LogicDouble logicWeightedRiverSlope = GetDoubleValue(itbWeightedRiverSlope.GetText);

                // All parsed fields and code uniqueness must pass together. The combo-box codes
                // and the free-text category, type and department boxes are not checked here and
                // are copied as they stand. IsPostCodeUnique reads GetPostCode a second time.
                if (logicCode.Flag && IsPostCodeUnique &&
                    logicMouth.Flag && logicSource.Flag && logicLatitude.Flag && logicLongitude.Flag &&
                    logicTerritoryCode.Flag && logicLandscapeZoneCode.Flag && logicDrainageArea.Flag && logicNullHeight.Flag &&
                    logicOpenDate.HasValue && logicCloseDate.HasValue && logicReopeningDate.HasValue && logicAdmCode.Flag &&
                    logicAverageWatershedHeight.Flag && logicAverageWatershedSlope.Flag && logicRiverBedNetworkDensity.Flag &&
                    logicLakeDensity.Flag && logicWetlandDensity.Flag && logicForestDensity.Flag && logicArableDensity.Flag && logicGlaciationDensity.Flag &&
                    logicDrainLandArea.Flag && logicDrainForestArea.Flag && logicTundraDensity.Flag &&
                    logicArableDetectYear.Flag && logicAverageRiverSlope.Flag && logicWeightedRiverSlope.Flag)
                {
                    // IsValid is set only on this path; on failure the object is dropped and null
                    // is returned instead.
                    result.IsValid = true;

                    result.Code = logicCode.Value;
                    result.PostName = GetPostName;
                    // Comes from the owner combo, falling back to the post's original owner code
                    // when nothing is selected.
                    result.OwnerCode = GetRiverOwnerCode;
                    result.MouthDistance = logicMouth.Value;
                    result.SourceDistance = logicSource.Value;
                    result.Latitude = logicLatitude.Value;
                    result.Longitude = logicLongitude.Value;
                    // Territory and landscape codes are stored as strings. The integer, including
                    // -1 from an empty box, is turned back into text by
                    // Strings.GetStringFromInteger with its second argument true, the same call
                    // the constructor uses for the administrative code.
                    result.TerritoryCode = Strings.GetStringFromInteger(logicTerritoryCode.Value, true);
                    result.LandscapeZoneCode = Strings.GetStringFromInteger(logicLandscapeZoneCode.Value, true);
                    result.DrainageArea = logicDrainageArea.Value;
                    result.NullHeight = logicNullHeight.Value;
                    result.HeightSystemCode = GetHeightSystemCode;
                    // An empty date box arrives here as DateManipulator.FakeDate and is stored as
                    // that value.
                    result.OpenDate = logicOpenDate.Value;
                    result.CloseDate = logicCloseDate.Value;
                    result.ReopeningDate = logicReopeningDate.Value;
                    result.AdmCode = logicAdmCode.Value;
                    result.UGMSCode = GetUGMSCode;
                    result.CategoryCode = itbCategoryCode.GetText;
                    result.TypeCode = itbTypeCode.GetText;
                    result.DepartmentCode = itbDepartmentCode.GetText;
                    result.DepartmentName = itbDepartmentName.GetText;
                    result.AverageWatershedHeight = logicAverageWatershedHeight.Value;
                    result.AverageWatershedSlope = logicAverageWatershedSlope.Value;
                    result.RiverBedNetworkDensity = logicRiverBedNetworkDensity.Value;
                    result.LakeDensity = logicLakeDensity.Value;
                    result.WetlandDensity = logicWetlandDensity.Value;
                    result.ForestDensity = logicForestDensity.Value;
                    result.ArableDensity = logicArableDensity.Value;
                    result.GlaciationDensity = logicGlaciationDensity.Value;
                    result.DrainLandArea = logicDrainLandArea.Value;
                    result.DrainForestArea = logicDrainForestArea.Value;
                    result.TundraDensity = logicTundraDensity.Value;
                    // -1 is stored when the year box was empty.
                    result.ArableDetectYear = logicArableDetectYear.Value;
                    result.AverageRiverSlope = logicAverageRiverSlope.Value;
                    result.WeightedRiverSlope = logicWeightedRiverSlope.Value;
                }
                else
                {
                    result = null;
                }
                return result;
            }
        }

        /// <summary>
        /// Takes the post to edit, all rivers (offered as owners), all posts (for the
        /// code-uniqueness check) and a width used for several boxes and the owner combo. Every
        /// control is created before the tabs are assembled, because the layout code adds these
        /// fields directly.
        /// </summary>
        public Dialog_PostProperties(HydroPost CurrentPost, List<River> CommonRiverList, List<HydroPost> CommonPostList, double RiverMinWidth)
        {
            this.Title = Resource.Text(Resource.Key.Dialog_PostProperties_Title);
            #region Основной список постов
            _commonPostList = CommonPostList;
            // Scans the whole list, so with duplicate codes the last matching index wins. A post
            // whose code is not in the list leaves CurrentPostIndex at -1.
            for (int i = 0; i < _commonPostList.Count; i++)
            {
                if (CurrentPost.Code == _commonPostList[i].Code)
                {
                    CurrentPostIndex = i;
                }
            }
            #endregion
            #region Текущий пост для изменения его свойств
            _currentPost = CurrentPost;
            #endregion
            #region Поля для контроллеров информации о постах
            itbCode = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_Code), textValue: CurrentPost.Code, maxTextBoxWidth: RiverMinWidth);
            itbPostName = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_PostName), textValue: CurrentPost.PostName, maxTextBoxWidth: RiverMinWidth);
            // Each double field follows one pattern. NaN shows as an empty box, and any other
            // value is formatted by Strings.GetStringFromDouble. GetDoubleValue later maps an
            // empty box back to NaN.
            if (double.IsNaN(CurrentPost.MouthDistance))
            {
                itbMouthDistance = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_MouthDistance), textValue: string.Empty, maxTextBoxWidth: RiverMinWidth);
            }
            else
            {
                itbMouthDistance = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_MouthDistance), textValue: Strings.GetStringFromDouble(CurrentPost.MouthDistance), maxTextBoxWidth: RiverMinWidth);
            }
            if (double.IsNaN(CurrentPost.SourceDistance))
            {
                itbSourceDistance = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_SourceDistance), textValue: string.Empty, maxTextBoxWidth: MAX_TEXTBOX_WIDTH);
            }
            else
            {
                itbSourceDistance = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_SourceDistance), textValue: Strings.GetStringFromDouble(CurrentPost.SourceDistance), maxTextBoxWidth: MAX_TEXTBOX_WIDTH);
            }
            if (double.IsNaN(CurrentPost.Latitude))
            {
                itbLatitude = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_Latitude), textValue: string.Empty, maxTextBoxWidth: RiverMinWidth);
            }
            else
            {
                itbLatitude = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_Latitude), textValue: Strings.GetStringFromDouble(CurrentPost.Latitude), maxTextBoxWidth: RiverMinWidth);
            }
            if (double.IsNaN(CurrentPost.Longitude))
            {
                itbLongitude = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_Longitude), textValue: string.Empty, maxTextBoxWidth: RiverMinWidth);
            }
            else
            {
                itbLongitude = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_Longitude), textValue: Strings.GetStringFromDouble(CurrentPost.Longitude), maxTextBoxWidth: RiverMinWidth);
            }

            // Territory and landscape codes are shown as the stored strings unchanged. Their
            // getters later demand exactly nine and one characters respectively, or an empty box.
            itbTerritoryCode = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_TerritoryCode), textValue: CurrentPost.TerritoryCode, maxTextBoxWidth: MAX_UGMS_COMBOBOX_WIDTH);
            itbLandscapeZoneCode = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_LandscapeZoneCode), textValue: CurrentPost.LandscapeZoneCode, maxTextBoxWidth: MAX_UGMS_COMBOBOX_WIDTH);
            if (double.IsNaN(CurrentPost.DrainageArea))
            {
                itbDrainageArea = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_DrainageArea), textValue: string.Empty, maxTextBoxWidth: MAX_UGMS_COMBOBOX_WIDTH);
            }
            else
            {
                itbDrainageArea = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_DrainageArea), textValue: Strings.GetStringFromDouble(CurrentPost.DrainageArea), maxTextBoxWidth: MAX_UGMS_COMBOBOX_WIDTH);
            }
            if (double.IsNaN(CurrentPost.NullHeight))
            {
                itbNullHeight = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_NullHeight), textValue: string.Empty, maxTextBoxWidth: MAX_UGMS_COMBOBOX_WIDTH);
            }
            else
            {
                itbNullHeight = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_NullHeight), textValue: Strings.GetStringFromDouble(CurrentPost.NullHeight), maxTextBoxWidth: MAX_UGMS_COMBOBOX_WIDTH);
            }
            // Dates are shown as text from DateManipulator.GetYearAndMonthAndDayFromDate. On OK
            // they are read back through GetDateValue, which parses with
            // GetDateFromYearAndMonthAndDay.
            itbOpenDate = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_OpenDate), textValue: DateManipulator.GetYearAndMonthAndDayFromDate(CurrentPost.OpenDate), maxTextBoxWidth: RiverMinWidth);
            itbCloseDate = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_CloseDate), textValue: DateManipulator.GetYearAndMonthAndDayFromDate(CurrentPost.CloseDate), maxTextBoxWidth: RiverMinWidth);
            itbReopeningDate = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_ReopeningDate), textValue: DateManipulator.GetYearAndMonthAndDayFromDate(CurrentPost.ReopeningDate), maxTextBoxWidth: RiverMinWidth);
            // The integer is shown through Strings.GetStringFromInteger with its second argument
            // true, the same call GetPostProperties uses when it writes codes back as text.
            itbAdmCode = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_AdmCode), textValue: Strings.GetStringFromInteger(CurrentPost.AdmCode, true), maxTextBoxWidth: MAX_UGMS_COMBOBOX_WIDTH);
            // Category, type and department values are shown and later saved as plain text, with
            // no parsing or validation.
            itbCategoryCode = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_CategoryCode), textValue: CurrentPost.CategoryCode, maxTextBoxWidth: MAX_UGMS_COMBOBOX_WIDTH);
            itbTypeCode = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_TypeCode), textValue: CurrentPost.TypeCode, maxTextBoxWidth: MAX_UGMS_COMBOBOX_WIDTH);
            itbDepartmentCode = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_DepartmentCode), textValue: CurrentPost.DepartmentCode, maxTextBoxWidth: MAX_UGMS_COMBOBOX_WIDTH);
            itbDepartmentName = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_DepartmentName), textValue: CurrentPost.DepartmentName, maxTextBoxWidth: MAX_UGMS_COMBOBOX_WIDTH);
            if (double.IsNaN(CurrentPost.AverageWatershedHeight))
            {
                itbAverageWatershedHeight = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_AverageWatershedHeight), textValue: string.Empty, maxTextBoxWidth: MAX_UGMS_COMBOBOX_WIDTH);
            }
            else
            {
                itbAverageWatershedHeight = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_AverageWatershedHeight), textValue: Strings.GetStringFromDouble(CurrentPost.AverageWatershedHeight), maxTextBoxWidth: MAX_UGMS_COMBOBOX_WIDTH);
            }
            if (double.IsNaN(CurrentPost.AverageWatershedSlope))
            {
                itbAverageWatershedSlope = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_AverageWatershedSlope), textValue: string.Empty, maxTextBoxWidth: MAX_UGMS_COMBOBOX_WIDTH);
            }
            else
            {
                itbAverageWatershedSlope = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_AverageWatershedSlope), textValue: Strings.GetStringFromDouble(CurrentPost.AverageWatershedSlope), maxTextBoxWidth: MAX_UGMS_COMBOBOX_WIDTH);
            }
            if (double.IsNaN(CurrentPost.RiverBedNetworkDensity))
            {
                itbRiverBedNetworkDensity = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_RiverBedNetworkDensity), textValue: string.Empty, maxTextBoxWidth: MAX_TEXTBOX_WIDTH);
            }
            else
            {
                itbRiverBedNetworkDensity = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_RiverBedNetworkDensity), textValue: Strings.GetStringFromDouble(CurrentPost.RiverBedNetworkDensity), maxTextBoxWidth: MAX_TEXTBOX_WIDTH);
            }
            if (double.IsNaN(CurrentPost.LakeDensity))
            {
                itbLakeDensity = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_LakeDensity), textValue: string.Empty, maxTextBoxWidth: MAX_TEXTBOX_WIDTH);
            }
            else
            {
                itbLakeDensity = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_LakeDensity), textValue: Strings.GetStringFromDouble(CurrentPost.LakeDensity), maxTextBoxWidth: MAX_TEXTBOX_WIDTH);
            }
            if (double.IsNaN(CurrentPost.WetlandDensity))
            {
                itbWetlandDensity = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_WetlandDensity), textValue: string.Empty, maxTextBoxWidth: MAX_TEXTBOX_WIDTH);
            }
            else
            {
                itbWetlandDensity = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_WetlandDensity), textValue: Strings.GetStringFromDouble(CurrentPost.WetlandDensity), maxTextBoxWidth: MAX_TEXTBOX_WIDTH);
            }
            if (double.IsNaN(CurrentPost.ForestDensity))
            {
                itbForestDensity = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_ForestDensity), textValue: string.Empty, maxTextBoxWidth: MAX_TEXTBOX_WIDTH);
            }
            else
            {
                itbForestDensity = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_ForestDensity), textValue: Strings.GetStringFromDouble(CurrentPost.ForestDensity), maxTextBoxWidth: MAX_TEXTBOX_WIDTH);
            }
            if (double.IsNaN(CurrentPost.ArableDensity))
            {
                itbArableDensity = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_ArableDensity), textValue: string.Empty, maxTextBoxWidth: MAX_TEXTBOX_WIDTH);
            }
            else
            {
                itbArableDensity = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_ArableDensity), textValue: Strings.GetStringFromDouble(CurrentPost.ArableDensity), maxTextBoxWidth: MAX_TEXTBOX_WIDTH);
            }
            if (double.IsNaN(CurrentPost.GlaciationDensity))
            {
                itbGlaciationDensity = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_GlaciationDensity), textValue: string.Empty, maxTextBoxWidth: MAX_TEXTBOX_WIDTH);
            }
            else
            {
                itbGlaciationDensity = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_GlaciationDensity), textValue: Strings.GetStringFromDouble(CurrentPost.GlaciationDensity), maxTextBoxWidth: MAX_TEXTBOX_WIDTH);
            }
            if (double.IsNaN(CurrentPost.DrainLandArea))
            {
                itbDrainLandArea = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_DrainLandArea), textValue: string.Empty, maxTextBoxWidth: MAX_TEXTBOX_WIDTH);
            }
            else
            {
                itbDrainLandArea = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_DrainLandArea), textValue: Strings.GetStringFromDouble(CurrentPost.DrainLandArea), maxTextBoxWidth: MAX_TEXTBOX_WIDTH);
            }
            if (double.IsNaN(CurrentPost.DrainForestArea))
            {
                itbDrainForestArea = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_DrainForestArea), textValue: string.Empty, maxTextBoxWidth: MAX_TEXTBOX_WIDTH);
            }
            else
            {
                itbDrainForestArea = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_DrainForestArea), textValue: Strings.GetStringFromDouble(CurrentPost.DrainForestArea), maxTextBoxWidth: MAX_TEXTBOX_WIDTH);
            }
            if (double.IsNaN(CurrentPost.TundraDensity))
            {
                itbTundraDensity = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_TundraDensity), textValue: string.Empty, maxTextBoxWidth: MAX_TEXTBOX_WIDTH);
            }
            else
            {
                itbTundraDensity = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_TundraDensity), textValue: Strings.GetStringFromDouble(CurrentPost.TundraDensity), maxTextBoxWidth: MAX_TEXTBOX_WIDTH);
            }
            // Shown through the same integer-to-text call as the administrative code;
            // GetArableDetectYear parses it back with the year window.
            itbArableDetectYear = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_ArableDetectYear), textValue: Strings.GetStringFromInteger(CurrentPost.ArableDetectYear, true), maxTextBoxWidth: MAX_TEXTBOX_WIDTH);
            if (double.IsNaN(CurrentPost.AverageRiverSlope))
            {
                itbAverageRiverSlope = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_AverageRiverSlope), textValue: string.Empty, maxTextBoxWidth: MAX_UGMS_COMBOBOX_WIDTH);
            }
            else
            {
                itbAverageRiverSlope = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_AverageRiverSlope), textValue: Strings.GetStringFromDouble(CurrentPost.AverageRiverSlope), maxTextBoxWidth: MAX_UGMS_COMBOBOX_WIDTH);
            }
            if (double.IsNaN(CurrentPost.WeightedRiverSlope))
            {
                itbWeightedRiverSlope = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_WeightedRiverSlope), textValue: string.Empty, maxTextBoxWidth: MAX_UGMS_COMBOBOX_WIDTH);
            }
            else
            {
                itbWeightedRiverSlope = new InputTextBox(text: Resource.Text(Resource.Key.Dialog_PostProperties_WeightedRiverSlope), textValue: Strings.GetStringFromDouble(CurrentPost.WeightedRiverSlope), maxTextBoxWidth: MAX_UGMS_COMBOBOX_WIDTH);
            }
            #endregion
            #region Владелец поста - ВС или река
            // Index 0 of both parallel lists is the no-owner entry, so rivers start at index 1,
            // which is why currentIndex begins there.
            RiverCodes.Add(string.Empty);
            OwnerRiverList.Add(Resource.Text(Resource.Key.Dialog_SelectOwnerRiver_NoOwner));
            int currentIndex = 1;
            // Stays -1 when no listed river matches the post's owner code, and the combo then
            // opens without a selection. An empty owner code also ends here, because entry 0 is
            // never compared.
            int SelectedIndex = -1;
            // List.Sort reorders the caller's list in place, using River's default comparison, and
            // the combo items follow that order.
            CommonRiverList.Sort();
            foreach (River currentRiver in CommonRiverList)
            {
                // Only nine-character river codes are offered, and a code already added is
                // skipped. Example: rivers with codes A (nine characters), B (eight characters)
                // and A again yield items [no owner, A] and RiverCodes [empty, A].
                if (currentRiver.Code.Length == 9 && RiverCodes.Contains(currentRiver.Code) == false)
                {
                    RiverCodes.Add(currentRiver.Code);
                    if (currentRiver.Code == CurrentPost.OwnerCode)
                    {
                        SelectedIndex = currentIndex;
                    }
                    // Each label is the river code, a separator and the river name. Its position
                    // matches the code just appended to RiverCodes.
                    OwnerRiverList.Add(currentRiver.Code + " | " + currentRiver.Name);
                    currentIndex++;
                }
            }
            cbOwnerRivers = new ComboBox();
            cbOwnerRivers.MinWidth = RiverMinWidth;
            cbOwnerRivers.MaxWidth = RiverMinWidth;
            foreach (string currentString in OwnerRiverList)
            {
                cbOwnerRivers.Items.Add(currentString);
            }
            cbOwnerRivers.SelectedIndex = SelectedIndex;
            #endregion
            #region Код УГМС
            // Unlike the owner combo, the default selection here is 0. A post whose UGMS code is
            // absent from HydroDictionaries.UGMSCode opens with the first entry selected and is
            // saved with that entry's key.
            currentIndex = 0;
            SelectedIndex = 0;
            // Keys, labels and combo items are appended in one enumeration order, keeping index i
            // aligned across UGMSCodes, UGMSCodeList and cbUGMSCode. Each label is the key, two
            // spaces, then the localised name.
            foreach (KeyValuePair<int, Resource.Key> currentCode in HydroDictionaries.UGMSCode)
            {
                UGMSCodes.Add(currentCode.Key);
                UGMSCodeList.Add(currentCode.Key.ToString() + "  " + Resource.Text(currentCode.Value));
                if (CurrentPost.UGMSCode == currentCode.Key)
                {
                    SelectedIndex = currentIndex;
                }
                currentIndex++;
            }
            cbUGMSCode = new ComboBox();
            foreach (string currentString in UGMSCodeList)
            {
                cbUGMSCode.Items.Add(currentString);
            }
            cbUGMSCode.SelectedIndex = SelectedIndex;
            cbUGMSCode.MinWidth = MAX_UGMS_COMBOBOX_WIDTH; cbUGMSCode.MaxWidth = MAX_UGMS_COMBOBOX_WIDTH;
            #endregion
            #region Код высотной системы
            // The height system uses the same scheme: default selection 0 and parallel
            // HeightSystemCodes and HeightSystemList, so an unknown code opens on the first entry.
            currentIndex = 0;
            SelectedIndex = 0;
            foreach (KeyValuePair<int, Resource.Key> currentCode in HydroDictionaries.HeightSystemCode)
            {
                HeightSystemCodes.Add(currentCode.Key);
                HeightSystemList.Add(currentCode.Key.ToString() + "  " + Resource.Text(currentCode.Value));
                if (CurrentPost.HeightSystemCode == currentCode.Key)
                {
                    SelectedIndex = currentIndex;
                }
                currentIndex++;
            }
            cbHeightSystem = new ComboBox();
            foreach (string currentString in HeightSystemList)
            {
                cbHeightSystem.Items.Add(currentString);
            }
            cbHeightSystem.SelectedIndex = SelectedIndex;
            cbHeightSystem.MinWidth = MAX_HEIGHTSYSTEM_COMBOBOX_WIDTH; cbHeightSystem.MaxWidth = MAX_UGMS_COMBOBOX_WIDTH;
            #endregion
            #region Панели с вкладками
            tcPostProperties = new TabControl();
            TabItem TabItemMainInfo;
            TabItem TabItemMainArea;
            TabItem TabItemNatureProperties;
            TabItem TabItemWaterAreas;
            #endregion
            #region Вкладка с основной информацией о посте
            TabItemMainInfo = new TabItem();
            TextBlock tbMainInfo = new TextBlock();
            tbMainInfo.Text = Resource.Text(Resource.Key.Dialog_PostProperties_Tab_Common);
            TabItemMainInfo.Header = tbMainInfo;
            // The children placed below use column 0, rows 0 to 7, one row per field of this tab.
            ConfiguredGrid MainInfoGrid = new ConfiguredGrid(1, 8);
            //Первая строка - код поста
            MainInfoGrid.Children.Add(itbCode);
            Grid.SetRow(itbCode, 0);
            Grid.SetColumn(itbCode, 0);
            //Вторая строка - название поста
            MainInfoGrid.Children.Add(itbPostName);
            Grid.SetRow(itbPostName, 1);
            Grid.SetColumn(itbCode, 0);
            //Третья строка - владелец поста
            HorizontalPanel OwnerPanel = new HorizontalPanel(2);
            TextBlock tbCBOwner = new TextBlock();
            tbCBOwner.Text = Resource.Text(Resource.Key.Dialog_PostProperties_OwnerCode);
            OwnerPanel.Fill(tbCBOwner, 0);
            OwnerPanel.Fill(cbOwnerRivers, 1);
            cbOwnerRivers.HorizontalAlignment = HorizontalAlignment.Stretch;
            OwnerPanel.HorizontalAlignment = HorizontalAlignment.Left;
            MainInfoGrid.Children.Add(OwnerPanel);
            Grid.SetRow(OwnerPanel, 2);
            Grid.SetColumn(OwnerPanel, 0);
            //Четвёртая строка - широта
            MainInfoGrid.Children.Add(itbLatitude);
            Grid.SetRow(itbLatitude, 3);
            Grid.SetColumn(itbLatitude, 0);
            //Пятая строка - долгота
            MainInfoGrid.Children.Add(itbLongitude);
            Grid.SetRow(itbLongitude, 4);
            Grid.SetColumn(itbLongitude, 0);
            //Шестая строка - дата открытия
            MainInfoGrid.Children.Add(itbOpenDate);
            Grid.SetRow(itbOpenDate, 5);
            Grid.SetColumn(itbOpenDate, 0);
            //Седьмая строка - дата закрытия
            MainInfoGrid.Children.Add(itbCloseDate);
            Grid.SetRow(itbCloseDate, 6);
            Grid.SetColumn(itbCloseDate, 0);
            //Восьмая строка - дата возобновления работы
            MainInfoGrid.Children.Add(itbReopeningDate);
            Grid.SetRow(itbReopeningDate, 7);
            Grid.SetColumn(itbReopeningDate, 0);
            TabItemMainInfo.Content = MainInfoGrid;
            #endregion
            #region Вкладка с основной информацией о принадлежности поста
            TabItemMainArea = new TabItem();
            TextBlock tbMainArea = new TextBlock();
            tbMainArea.Text = Resource.Text(Resource.Key.Dialog_PostProperties_Tab_Adm);
            TabItemMainArea.Header = tbMainArea;
            // Six rows: the administrative code, the UGMS label and combo panel, then the four
            // plain-text codes.
            ConfiguredGrid MainAreaGrid = new ConfiguredGrid(1, 6);
            //Первая строка - код принадлежности административному округу
            MainAreaGrid.Children.Add(itbAdmCode);
            Grid.SetRow(itbAdmCode, 0);
            Grid.SetColumn(itbAdmCode, 0);
            //Вторая строка - код УГМС
            HorizontalPanel UGMSCodePanel = new HorizontalPanel(2);
            TextBlock tbUGMSCode = new TextBlock();
            tbUGMSCode.Text = Resource.Text(Resource.Key.Dialog_PostProperties_UGMSCode);
            UGMSCodePanel.Fill(tbUGMSCode, 0);
            UGMSCodePanel.Fill(cbUGMSCode, 1);
            cbUGMSCode.HorizontalAlignment = HorizontalAlignment.Stretch;
            UGMSCodePanel.HorizontalAlignment = HorizontalAlignment.Left;
            MainAreaGrid.Children.Add(UGMSCodePanel);
            Grid.SetRow(UGMSCodePanel, 1);
            Grid.SetColumn(UGMSCodePanel, 0);
            //Третья строка - код категории
            MainAreaGrid.Children.Add(itbCategoryCode);
            Grid.SetRow(itbCategoryCode, 2);
            Grid.SetColumn(itbCategoryCode, 0);
            //Четвертая строка - код типа
            MainAreaGrid.Children.Add(itbTypeCode);
            Grid.SetRow(itbTypeCode, 3);
            Grid.SetColumn(itbTypeCode, 0);
            //Пятая строка - код подчинения
            MainAreaGrid.Children.Add(itbDepartmentCode);
            Grid.SetRow(itbDepartmentCode, 4);
            Grid.SetColumn(itbDepartmentCode, 0);
            //Шестая строка - имя управления (подчинения)
            MainAreaGrid.Children.Add(itbDepartmentName);
            Grid.SetRow(itbDepartmentName, 5);
            Grid.SetColumn(itbDepartmentName, 0);
            TabItemMainArea.Content = MainAreaGrid;
            #endregion
            #region Вкладка с природными характеристиками
            TabItemNatureProperties = new TabItem();
            TextBlock tbNatureProperties = new TextBlock();
            tbNatureProperties.Text = Resource.Text(Resource.Key.Dialog_PostProperties_Tab_NatureProperties);
            TabItemNatureProperties.Header = tbNatureProperties;
            // Nine rows. The last one holds the height-system label and combo, laid out like the
            // owner and UGMS panels.
            ConfiguredGrid NaturePropertiesGrid = new ConfiguredGrid(1, 9);
            //Первая строка - Код территории
            NaturePropertiesGrid.Children.Add(itbTerritoryCode);
            Grid.SetRow(itbTerritoryCode, 0);
            Grid.SetColumn(itbTerritoryCode, 0);
            //Вторая строка - Код ландшафтной зоны
            NaturePropertiesGrid.Children.Add(itbLandscapeZoneCode);
            Grid.SetRow(itbLandscapeZoneCode, 1);
            Grid.SetColumn(itbLandscapeZoneCode, 0);
            //Третья строка - Общая площадь водосбора
            NaturePropertiesGrid.Children.Add(itbDrainageArea);
            Grid.SetRow(itbDrainageArea, 2);
            Grid.SetColumn(itbDrainageArea, 0);
            //Четвертая строка - Средняя высота водосбора
            NaturePropertiesGrid.Children.Add(itbAverageWatershedHeight);
            Grid.SetRow(itbAverageWatershedHeight, 3);
            Grid.SetColumn(itbAverageWatershedHeight, 0);
            //Пятая строка - Средний уклон водосбора
            NaturePropertiesGrid.Children.Add(itbAverageWatershedSlope);
            Grid.SetRow(itbAverageWatershedSlope, 4);
            Grid.SetColumn(itbAverageWatershedSlope, 0);
            //Шестая строка - Средний уклон реки
            NaturePropertiesGrid.Children.Add(itbAverageRiverSlope);
            Grid.SetRow(itbAverageRiverSlope, 5);
            Grid.SetColumn(itbAverageRiverSlope, 0);
            //Седьмая строка - Взвешанный уклон реки
            NaturePropertiesGrid.Children.Add(itbWeightedRiverSlope);
            Grid.SetRow(itbWeightedRiverSlope, 6);
            Grid.SetColumn(itbWeightedRiverSlope, 0);
            //Восьмая строка - ABSOLUTE NULL HEIGHT
            NaturePropertiesGrid.Children.Add(itbNullHeight);
            Grid.SetRow(itbNullHeight, 7);
            Grid.SetColumn(itbNullHeight, 0);
            //Девятая строка - Код системы высот
            HorizontalPanel HeightSystemPanel = new HorizontalPanel(2);
            TextBlock tbHeightSystemCode = new TextBlock();
            tbHeightSystemCode.Text = Resource.Text(Resource.Key.Dialog_PostProperties_HeightSystemCode);
            HeightSystemPanel.Fill(tbHeightSystemCode, 0);
            HeightSystemPanel.Fill(cbHeightSystem, 1);
            cbHeightSystem.HorizontalAlignment = HorizontalAlignment.Stretch;
            HeightSystemPanel.HorizontalAlignment = HorizontalAlignment.Left;
            NaturePropertiesGrid.Children.Add(HeightSystemPanel);
            Grid.SetRow(HeightSystemPanel, 8);
            Grid.SetColumn(HeightSystemPanel, 0);
            TabItemNatureProperties.Content = NaturePropertiesGrid;
            #endregion
            #region Вкладка с распределение территории
            TabItemWaterAreas = new TabItem();
            TextBlock TextBlockWaterAreas = new TextBlock();
            TextBlockWaterAreas.Text = Resource.Text(Resource.Key.Dialog_PostProperties_Tab_AreaDistribution);
            TabItemWaterAreas.Header = TextBlockWaterAreas;
            // Two columns of five rows. Column 0 holds the water-related densities and drained
            // areas, and column 1 holds the forest, tundra, glaciation and arable values with the
            // arable year.
            ConfiguredGrid WaterAreasGrid = new ConfiguredGrid(2, 5);
            WaterAreasGrid.Children.Add(itbRiverBedNetworkDensity); //0x0
            Grid.SetRow(itbRiverBedNetworkDensity, 0);
            Grid.SetColumn(itbRiverBedNetworkDensity, 0);
            WaterAreasGrid.Children.Add(itbLakeDensity); //1x0
            Grid.SetRow(itbLakeDensity, 1);
            Grid.SetColumn(itbLakeDensity, 0);
            WaterAreasGrid.Children.Add(itbWetlandDensity); //2x0
            Grid.SetRow(itbWetlandDensity, 2);
            Grid.SetColumn(itbWetlandDensity, 0);
            WaterAreasGrid.Children.Add(itbDrainLandArea); //3x0
            Grid.SetRow(itbDrainLandArea, 3);
            Grid.SetColumn(itbDrainLandArea, 0);
            WaterAreasGrid.Children.Add(itbDrainForestArea); //4x0
            Grid.SetRow(itbDrainForestArea, 4);
            Grid.SetColumn(itbDrainForestArea, 0);
            WaterAreasGrid.Children.Add(itbForestDensity); //0x1
            Grid.SetRow(itbForestDensity, 0);
            Grid.SetColumn(itbForestDensity, 1);
            WaterAreasGrid.Children.Add(itbTundraDensity); //1x1
            Grid.SetRow(itbTundraDensity, 1);
            Grid.SetColumn(itbTundraDensity, 1);
            WaterAreasGrid.Children.Add(itbGlaciationDensity); //2x1
            Grid.SetRow(itbGlaciationDensity, 2);
            Grid.SetColumn(itbGlaciationDensity, 1);
            WaterAreasGrid.Children.Add(itbArableDensity); //3x1
            Grid.SetRow(itbArableDensity, 3);
            Grid.SetColumn(itbArableDensity, 1);
            WaterAreasGrid.Children.Add(itbArableDetectYear); //4x1
            Grid.SetRow(itbArableDetectYear, 4);
            Grid.SetColumn(itbArableDetectYear, 1);
            TabItemWaterAreas.Content = WaterAreasGrid;
            #endregion
            //Добавление вкладок в панель вкладок
            tcPostProperties.Items.Add(TabItemMainInfo);
            tcPostProperties.Items.Add(TabItemMainArea);
            tcPostProperties.Items.Add(TabItemNatureProperties);
            tcPostProperties.Items.Add(TabItemWaterAreas);
            #region Кнопки ОК и Отмена
            // The Cancel button is created here and the OK button comes from the field; both go
            // into a two-slot row below the tabs.
            SomeButton btnCancel = new SomeButton(DialogCloseResult.Cancel, string.Empty);
            // Both handlers set CloseResult before closing the window.
            btnOK.Click += btnOKOnClick;
            btnCancel.Click += btnCancelOnClick;
            HorizontalPanel hpButtons = new HorizontalPanel(2);
            hpButtons.Fill(btnOK, 0);
            hpButtons.Fill(btnCancel, 1);
            #endregion
            // The tab control fills the first slot and the button row the second, and the whole
            // panel becomes the window's content.
            VerticalPanel MainPanel = new VerticalPanel(2);
            MainPanel.Fill(tcPostProperties, 0);
            MainPanel.Fill(hpButtons, 1);
            this.Content = MainPanel;
        }

        /// <summary>
        /// The checks form one else-if chain, so only the first failing field produces a message
        /// and later checks are skipped. The order here differs from GetPostProperties, but the set
        /// of checks is the same. An OK close therefore leaves values that GetPostProperties
        /// accepts, as long as the boxes and the clock's year stay unchanged.
        /// </summary>
        private async void btnOKOnClick(object sender, RoutedEventArgs args)
        {
            string result = string.Empty;
            // GetPostCode may rewrite itbCode with the normalised code while it runs.
            if (GetPostCode.Flag == false)
            {
                result = Resource.Text(Resource.Key.Message_IncorrectPostCode);
            }
            else if (IsPostCodeUnique == false)
            {
                // This branch is reached only with a valid code, so the message always means a
                // clash with another post in _commonPostList.
                result = Resource.Text(Resource.Key.Message_PostCodeAlreadyExists);
            }
            else if (GetTerritoryCode.Flag == false)
            {
                result = Resource.Text(Resource.Key.Message_IncorrectTerritoryCode);
            }
            else if (GetLandscapeZoneCode.Flag == false)
            {
                result = Resource.Text(Resource.Key.Message_IncorrectLandscapeZoneCode);
            }
            else if (GetAdmCode.Flag == false)
            {
                result = Resource.Text(Resource.Key.Message_IncorrectAdmCode);
            }
            else if (GetDateValue(itbOpenDate.GetText).HasValue == false)
            {
                // Only a non-empty date whose year falls outside the window fails here. An empty
                // date box passes, because GetDateValue returns FakeDate for it.
                result = Resource.Text(Resource.Key.Message_IncorrectDateOpen);
            }
            else if (GetDateValue(itbCloseDate.GetText).HasValue == false)
            {
                result = Resource.Text(Resource.Key.Message_IncorrectDateClose);
            }
            else if (GetDateValue(itbReopeningDate.GetText).HasValue == false)
            {
                result = Resource.Text(Resource.Key.Message_IncorrectDateReopening);
            }
            else if (GetArableDetectYear.Flag == false)
            {
                result = Resource.Text(Resource.Key.Message_IncorrectDateArableDetect);
            }
            else if (GetDoubleValue(itbMouthDistance.GetText).Flag == false)
            {
                // Numeric boxes fail only on text that Evaluations.GetLogicDouble rejects; empty
                // boxes pass as NaN.
                result = Resource.Text(Resource.Key.Message_UnableConvertValue_MouthDistance);
            }
            else if (GetDoubleValue(itbSourceDistance.GetText).Flag == false)
            {
                result = Resource.Text(Resource.Key.Message_UnableConvertValue_SourceDistance);
            }
            else if (GetDoubleValue(itbLatitude.GetText).Flag == false)
            {
                result = Resource.Text(Resource.Key.Message_UnableConvertValue_Latitude);
            }
            else if (GetDoubleValue(itbLongitude.GetText).Flag == false)
            {
                result = Resource.Text(Resource.Key.Message_UnableConvertValue_Longitude);
            }
            else if (GetDoubleValue(itbDrainageArea.GetText).Flag == false)
            {
                result = Resource.Text(Resource.Key.Message_UnableConvertValue_AreaTotal);
            }
            else if (GetDoubleValue(itbNullHeight.GetText).Flag == false)
            {
                result = Resource.Text(Resource.Key.Message_UnableConvertValue_NullHeight);
            }
            else if (GetDoubleValue(itbAverageWatershedHeight.GetText).Flag == false)
            {
                result = Resource.Text(Resource.Key.Message_UnableConvertValue_AverageWatershedHeight);
            }
            else if (GetDoubleValue(itbAverageWatershedSlope.GetText).Flag == false)
            {
                result = Resource.Text(Resource.Key.Message_UnableConvertValue_AverageWatershedSlope);
            }
            else if (GetDoubleValue(itbAverageRiverSlope.GetText).Flag == false)
            {
                result = Resource.Text(Resource.Key.Message_UnableConvertValue_AverageRiverSlope);
            }
            else if (GetDoubleValue(itbWeightedRiverSlope.GetText).Flag == false)
            {
                result = Resource.Text(Resource.Key.Message_UnableConvertValue_WeightedRiverSlope);
            }
            else if (GetDoubleValue(itbRiverBedNetworkDensity.GetText).Flag == false)
            {
                result = Resource.Text(Resource.Key.Message_UnableConvertValue_RiverBedNetworkDensity);
            }
            else if (GetDoubleValue(itbLakeDensity.GetText).Flag == false)
            {
                result = Resource.Text(Resource.Key.Message_UnableConvertValue_LakeDensity);
            }
            else if (GetDoubleValue(itbWetlandDensity.GetText).Flag == false)
            {
                result = Resource.Text(Resource.Key.Message_UnableConvertValue_WetlandDensity);
            }
            else if (GetDoubleValue(itbForestDensity.GetText).Flag == false)
            {
                result = Resource.Text(Resource.Key.Message_UnableConvertValue_ForestDensity);
            }
            else if (GetDoubleValue(itbTundraDensity.GetText).Flag == false)
            {
                result = Resource.Text(Resource.Key.Message_UnableConvertValue_TundraDensity);
            }
            else if (GetDoubleValue(itbGlaciationDensity.GetText).Flag == false)
            {
                result = Resource.Text(Resource.Key.Message_UnableConvertValue_GlaciationDensity);
            }
            else if (GetDoubleValue(itbArableDensity.GetText).Flag == false)
            {
                result = Resource.Text(Resource.Key.Message_UnableConvertValue_ArableDensity);
            }
            else if (GetDoubleValue(itbDrainLandArea.GetText).Flag == false)
            {
                result = Resource.Text(Resource.Key.Message_UnableConvertValue_DrainLandArea);
            }
            else if (GetDoubleValue(itbDrainForestArea.GetText).Flag == false)
            {
                result = Resource.Text(Resource.Key.Message_UnableConvertValue_DrainForestArea);
            }

            // An empty message means every check in the chain passed.
            if (result == string.Empty)
            {
                CloseResult = DialogCloseResult.OK;
                this.Close();
            }
            else
            {
                // The error box is awaited modally over this dialog, which stays open with the
                // user's input intact so the reported field can be corrected.
                await new MessageDLG(result, Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Title_Error), Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Button_OK)).ShowDialog(this);
            }
        }
        /// <summary>
        /// Cancel closes without reading or validating any field.
        /// </summary>
        private void btnCancelOnClick(object sender, RoutedEventArgs args)
        {
            CloseResult = DialogCloseResult.Cancel;
            this.Close();
        }
    }
}
