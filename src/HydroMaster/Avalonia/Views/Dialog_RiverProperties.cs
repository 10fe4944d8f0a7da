/*
 * Shows a modal form for editing one river's properties and turns the entered text back into a
 * River. The constructor fills the text boxes from the given River, showing NaN doubles as empty
 * text. It builds the owner-river list from the shared river list after sorting that list in
 * place, and finds the edited river's position in it. The Get properties read the controls on
 * demand and parse each field into a Logic value whose Flag marks success, with empty numeric text
 * counted as a valid NaN or -1. The OK handler runs the same checks in a fixed order and closes
 * with OK only when all pass, while GetRiverProperties builds the River or returns null.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Platform;
using Avalonia.Threading;
using Zenravo.Common;
using Zenravo.Common.UIControls;
using Zenravo.Common.StringHandle;
using Zenravo.Common.DataTypes;
using System;
using System.Collections.Generic;

namespace Zenravo.HydroMaster.Avalonia.Views
{
    /// <summary>
    /// Окно диалога "Свойства реки"
    /// </summary>
    internal class Dialog_RiverProperties : WindowDLG
    {
        #region Константы - оторажение
        /// <summary>
        /// Width passed to InputTextBox for the right-hand column of numeric fields, including the
        /// lake and tributary count boxes. The left-hand fields and both combo boxes use the
        /// RiverMinWidth given to the constructor.
        /// </summary>
        private const double MAX_TEXTBOX_WIDTH = 60;            /// Текстбокс с площадью и длиной
        #endregion

        /// <summary>
        /// Runs parallel to OwnerRiverList and to the owner combo box items, so index i of each
        /// refers to the same river. Index 0 holds an empty code for the "no owner" entry, so
        /// selecting that entry yields an empty owner code.
        /// </summary>
        private List<string> RiverCodes = new List<string>();
        private List<string> OwnerRiverList = new List<string>();

        /// <summary>
        /// River type keys, parallel to RiverTypeList and the type combo box items, so GetRiverType
        /// can map a selected index back to a key.
        /// </summary>
        private List<int> Types = new List<int>();
        private List<string> RiverTypeList = new List<string>();

        private ComboBox cbOwnerRivers;
        private ComboBox cbRiverType;
        private InputTextBox itbCode;
        private InputTextBox itbRiverName;
        private InputTextBox itbMouthDistance;
        private InputTextBox itbAreaTotal;
        private InputTextBox itbAreaUSSR;
        private InputTextBox itbLengthTotal;
        private InputTextBox itbLengthUSSR;
        private InputTextBox itbParentRiverCount;
        private InputTextBox itbParentRiverLength;
        private InputTextBox itbLakeCount;
        private InputTextBox itbLakeArea;
        private InputTextBox itbExtendedProperty;
        private InputTextBox itbNaturalResourceMinistryName;

        /// <summary>
        /// Created at declaration rather than in the constructor; its Click handler is attached in
        /// the constructor.
        /// </summary>
        SomeButton btnOK = new SomeButton(DialogCloseResult.OK, string.Empty);


        /// <summary>
        /// The river passed in. After construction its only use is to supply the fallback owner
        /// code when the owner combo box has no valid selection.
        /// </summary>
        River _currentRiver = new River();
        /// <summary>
        /// Position of the edited river in SortedRiverList, which the uniqueness check skips so a
        /// river may keep its own code. It stays -1 when the river's code is not in the list, and
        /// then every matching code counts as a duplicate.
        /// </summary>
        int CurrentRiverIndex = -1;
        /// <summary>
        /// Holds the same list object the caller passed, already sorted in place by the
        /// constructor, so CurrentRiverIndex indexes it directly.
        /// </summary>
        List<River> SortedRiverList = new List<River>();

        /// <summary>
        /// Maps the owner combo box selection to a code through RiverCodes. With no valid
        /// selection, such as index -1, it returns the stored owner code unchanged. Example:
        /// selecting item 2 of ["", "100000001", "100000002"] returns "100000002".
        /// </summary>
        public string GetRiverOwnerCode
        {
            get
            {
                string value = _currentRiver.OwnerCode;

                if (cbOwnerRivers.SelectedIndex >= 0 && cbOwnerRivers.SelectedIndex < RiverCodes.Count)
                {
                    value = RiverCodes[cbOwnerRivers.SelectedIndex];
                }

                return value;
            }
        }
        /// <summary>
        /// Returns the key stored in Types at the selected index, or -1 when the selection is out
        /// of range.
        /// </summary>
        public int GetRiverType
        {
            get
            {
                int value = -1;

                if (cbRiverType.SelectedIndex >= 0 && cbRiverType.SelectedIndex < Types.Count)
                {
                    value = Types[cbRiverType.SelectedIndex];
                }

                return value;
            }
        }

        /// <summary>
        /// A code is valid only when it is exactly nine characters long and
        /// Evaluations.GetLogicInteger sets its Flag for the text. Otherwise the text is still
        /// returned, with Flag false. Example: "123456789" is valid, and "12345678" fails on length
        /// whatever GetLogicInteger returns.
        /// </summary>
        public LogicString GetRiverCode
        {
            get
            {
                string newCode = itbCode.GetText;
                LogicString value = new LogicString(false, newCode);
                LogicInteger intValue = Evaluations.GetLogicInteger(newCode);
                if (newCode.Length == 9 && intValue.Flag)
                {
                    value = new LogicString(true, newCode);
                }

                return value;
            }
        }

        /// <summary>
        /// True only when the code is valid and differs from the selected owner code, so a river
        /// cannot be its own owner. An invalid code also gives false, but btnOKOnClick reports the
        /// invalid code first. Example: code "100000001" with owner "100000001" gives false.
        /// </summary>
        private bool IsOwnerRiverCodeDifferent
        {
            get
            {
                bool value = true;

                string ownerCode = GetRiverOwnerCode;
                LogicString riverCode = GetRiverCode;

                if (riverCode.Flag)
                {
                    if (ownerCode == riverCode.Value)
                    {
                        value = false;
                    }
                }
                else
                {
                    value = false;
                }

                return value;
            }
        }

        /// <summary>
        /// Scans the whole shared list and returns false if any river other than the one at
        /// CurrentRiverIndex already has this code. An invalid code also returns false.
        /// </summary>
        private bool IsRiverCodeUnique
        {
            get
            {
                bool value = true;

                LogicString riverCode = GetRiverCode;

                if (riverCode.Flag)
                {
                    if (SortedRiverList != null)
                    {
                        for (int i = 0; i < SortedRiverList.Count; i++)
                        {
                            if (riverCode.Value == SortedRiverList[i].Code && i != CurrentRiverIndex)
                            {
                                value = false;
                            }
                        }
                    }
                }
                else
                {
                    value = false;
                }

                return value;
            }
        }

        /// <summary>
        /// This field and the next two text fields are returned as typed, with no validation, and
        /// never block OK.
        /// </summary>
        public string GetRiverName
        {
            get
            {
                string value = itbRiverName.GetText;

                return value;
            }
        }

        public string GetRiverNaturalResourceMinistryName
        {
            get
            {
                string value = itbNaturalResourceMinistryName.GetText;

                return value;
            }
        }

        public string GetRiverExtendedProperty
        {
            get
            {
                string value = itbExtendedProperty.GetText;

                return value;
            }
        }

        /// <summary>
        /// Empty text counts as a valid missing value and becomes NaN, so a blank field passes
        /// validation. Any other text must parse through Evaluations.GetLogicDouble, whose Flag
        /// decides success. The other double getters follow the same pattern, and the constructor
        /// reverses it by showing NaN as empty text.
        /// </summary>
        public LogicDouble GetRiverAreaTotal
        {
            get
            {
                LogicDouble value = new LogicDouble();

                string newValue = itbAreaTotal.GetText;

                if (newValue == string.Empty)
                {
                    value = new LogicDouble(true, double.NaN);
                }
                else
                {
                    value = Evaluations.GetLogicDouble(newValue);
                }
                return value;
            }
        }

        public LogicDouble GetRiverAreaUSSR
        {
            get
            {
                LogicDouble value = new LogicDouble();

                string newValue = itbAreaUSSR.GetText;

                if (newValue == string.Empty)
                {
                    value = new LogicDouble(true, double.NaN);
                }
                else
                {
                    value = Evaluations.GetLogicDouble(newValue);
                }

                return value;
            }
        }

        public LogicDouble GetRiverLengthTotal
        {
            get
            {
                LogicDouble value = new LogicDouble();

                string newValue = itbLengthTotal.GetText;

                if (newValue == string.Empty)
                {
                    value = new LogicDouble(true, double.NaN);
                }
                else
                {
                    value = Evaluations.GetLogicDouble(newValue);
                }

                return value;
            }
        }

        public LogicDouble GetRiverLengthUSSR
        {
            get
            {
                LogicDouble value = new LogicDouble();

                string newValue = itbLengthUSSR.GetText;

                if (newValue == string.Empty)
                {
                    value = new LogicDouble(true, double.NaN);
                }
                else
                {
                    value = Evaluations.GetLogicDouble(newValue);
                }

                return value;
            }
        }

        /// <summary>
        /// Integer fields use -1 instead of NaN for empty text. Example: blank text gives Flag true
        /// and Value -1, so the resulting River gets LakeCount -1.
        /// </summary>
        public LogicInteger GetRiverLakeCount
        {
            get
            {
                LogicInteger value = new LogicInteger();

                string newValue = itbLakeCount.GetText;

                if (newValue == string.Empty)
                {
                    value = new LogicInteger(true, -1);
                }
                else
                {
                    value = Evaluations.GetLogicInteger(newValue);
                }

                return value;
            }
        }

        public LogicDouble GetRiverLakeArea
        {
            get
            {
                LogicDouble value = new LogicDouble();

                string newValue = itbLakeArea.GetText;

                if (newValue == string.Empty)
                {
                    value = new LogicDouble(true, double.NaN);
                }
                else
                {
                    value = Evaluations.GetLogicDouble(newValue);
                }

                return value;
            }
        }

        public LogicInteger GetRiverParentRiverCount
        {
            get
            {
                LogicInteger value = new LogicInteger();

                string newValue = itbParentRiverCount.GetText;

                if (newValue == string.Empty)
                {
                    value = new LogicInteger(true, -1);
                }
                else
                {
                    value = Evaluations.GetLogicInteger(newValue);
                }

                return value;
            }
        }

        public LogicDouble GetRiverParentRiverLength
        {
            get
            {
                LogicDouble value = new LogicDouble();

                string newValue = itbParentRiverLength.GetText;

                if (newValue == string.Empty)
                {
                    value = new LogicDouble(true, double.NaN);
                }
                else
                {
                    value = Evaluations.GetLogicDouble(newValue);
                }

                return value;
            }
        }

        /// <summary>
        /// This field is in the left column but follows the same empty-to-NaN rule as the
        /// right-column values.
        /// </summary>
        public LogicDouble GetRiverMouthDistance
        {
            get
            {
                LogicDouble value = new LogicDouble();

                string newValue = itbMouthDistance.GetText;

                if (newValue == string.Empty)
                {
                    value = new LogicDouble(true, double.NaN);
                }
                else
                {
                    value = Evaluations.GetLogicDouble(newValue);
                }

                return value;
            }
        }

        /// <summary>
        /// Reads every field once and copies the values into a new River only if all the checks
        /// btnOKOnClick runs also pass here; otherwise it returns null, so callers must test for
        /// null. Each read parses the controls again, so the result reflects the text at that
        /// moment.
        /// </summary>
        public River GetRiverProperties
        {
            get
            {
                River value = new River();

                LogicString code = GetRiverCode;
                LogicDouble mouthDistance = GetRiverMouthDistance;
                LogicDouble areaTotal = GetRiverAreaTotal;
                LogicDouble areaUSSR = GetRiverAreaUSSR;
                LogicDouble lengthTotal = GetRiverLengthTotal;
                LogicDouble lengthUSSR = GetRiverLengthUSSR;
                LogicInteger parentRiverCount = GetRiverParentRiverCount;
                LogicDouble parentRiverLength = GetRiverParentRiverLength;
                LogicInteger lakeCount = GetRiverLakeCount;
                LogicDouble lakeArea = GetRiverLakeArea;

                // With &&, the uniqueness and owner checks run only after code.Flag is true, and
                // each of them reads the code text again.
                if (code.Flag && IsRiverCodeUnique && IsOwnerRiverCodeDifferent &&
                    mouthDistance.Flag && areaTotal.Flag && areaUSSR.Flag &&
                    lengthTotal.Flag && lengthUSSR.Flag && parentRiverCount.Flag &&
                    lakeCount.Flag && parentRiverLength.Flag && lakeArea.Flag)
                {
                    value.Code = code.Value;
                    value.Name = GetRiverName;
                    value.OwnerCode = GetRiverOwnerCode;
                    value.Type = GetRiverType;
                    value.NaturalResourceMinistryName = GetRiverNaturalResourceMinistryName;
                    value.ExtendedProperty = GetRiverExtendedProperty;
                    value.MouthDistance = mouthDistance.Value;
                    value.AreaTotal = areaTotal.Value;
                    value.AreaUSSR = areaUSSR.Value;
                    value.LakeArea = lakeArea.Value;
                    value.LakeCount = lakeCount.Value;
                    value.LenghtTotal = lengthTotal.Value;
                    value.LenghtUSSR = lengthUSSR.Value;
                    value.ParentRiverCount = parentRiverCount.Value;
                    value.ParenRiverLength = parentRiverLength.Value;
                }
                else
                {
                    // Null means at least one field failed; no message is shown from here.
                    value = null;
                }

                return value;
            }
        }

        /// <summary>
        /// Конструктор класса "Свойства реки"
        /// </summary>
        /// <param name="CurrentRiver"></param>
        /// Текущая реки
        /// <param name="CommonRiverList"></param>
        /// Общий список рек
        public Dialog_RiverProperties(River CurrentRiver, List<River> CommonRiverList, double RiverMinWidth)
        {
            // Builds every control from CurrentRiver, fills both combo boxes, finds the river's
            // index in CommonRiverList and lays everything out. CommonRiverList is sorted in
            // place, so the caller's list order changes.
            Title = Resource.Text(Resource.Key.Dialog_RiverProperties_Title);

            // Kept only for the fallback in GetRiverOwnerCode.
            _currentRiver = CurrentRiver;

            itbCode = new InputTextBox(Resource.Text(Resource.Key.Dialog_RiverProperties_Code), CurrentRiver.Code, RiverMinWidth);
            itbRiverName = new InputTextBox(Resource.Text(Resource.Key.Dialog_RiverProperties_RiverName), CurrentRiver.Name, RiverMinWidth);
            itbNaturalResourceMinistryName = new InputTextBox(Resource.Text(Resource.Key.Dialog_RiverProperties_NaturalResourceMinistryName), CurrentRiver.NaturalResourceMinistryName, RiverMinWidth);

            // NaN marks a missing value and is shown as empty text. The getters turn empty text
            // back into NaN, so an untouched blank field keeps its value.
            if (double.IsNaN(CurrentRiver.MouthDistance))
            {
                itbMouthDistance = new InputTextBox(Resource.Text(Resource.Key.Dialog_RiverProperties_MouthDistance), string.Empty, RiverMinWidth);
            }
            else
            {
                itbMouthDistance = new InputTextBox(Resource.Text(Resource.Key.Dialog_RiverProperties_MouthDistance), Strings.GetStringFromDouble(CurrentRiver.MouthDistance), RiverMinWidth);
            }

            itbExtendedProperty = new InputTextBox(Resource.Text(Resource.Key.Dialog_RiverProperties_ExtendedProperty), CurrentRiver.ExtendedProperty, RiverMinWidth);

            if (double.IsNaN(CurrentRiver.AreaTotal))
            {
                itbAreaTotal = new InputTextBox(Resource.Text(Resource.Key.Dialog_RiverProperties_AreaTotal), string.Empty, MAX_TEXTBOX_WIDTH);
            }
            else
            {
                itbAreaTotal = new InputTextBox(Resource.Text(Resource.Key.Dialog_RiverProperties_AreaTotal), Strings.GetStringFromDouble(CurrentRiver.AreaTotal), MAX_TEXTBOX_WIDTH);
            }

            if (double.IsNaN(CurrentRiver.AreaUSSR))
            {
                itbAreaUSSR = new InputTextBox(Resource.Text(Resource.Key.Dialog_RiverProperties_AreaUSSR), string.Empty, MAX_TEXTBOX_WIDTH);
            }
            else
            {
                itbAreaUSSR = new InputTextBox(Resource.Text(Resource.Key.Dialog_RiverProperties_AreaUSSR), Strings.GetStringFromDouble(CurrentRiver.AreaUSSR), MAX_TEXTBOX_WIDTH);
            }

            if (double.IsNaN(CurrentRiver.LenghtTotal))
            {
                itbLengthTotal = new InputTextBox(Resource.Text(Resource.Key.Dialog_RiverProperties_LengthTotal), string.Empty, MAX_TEXTBOX_WIDTH);
            }
            else
            {
                itbLengthTotal = new InputTextBox(Resource.Text(Resource.Key.Dialog_RiverProperties_LengthTotal), Strings.GetStringFromDouble(CurrentRiver.LenghtTotal), MAX_TEXTBOX_WIDTH);
            }

            if (double.IsNaN(CurrentRiver.LenghtUSSR))
            {
                itbLengthUSSR = new InputTextBox(Resource.Text(Resource.Key.Dialog_RiverProperties_LengthUSSR), string.Empty, MAX_TEXTBOX_WIDTH);
            }
            else
            {
                itbLengthUSSR = new InputTextBox(Resource.Text(Resource.Key.Dialog_RiverProperties_LengthUSSR), Strings.GetStringFromDouble(CurrentRiver.LenghtUSSR), MAX_TEXTBOX_WIDTH);
            }

            // Counts are integers and are formatted by Strings.GetStringFromInteger with no NaN
            // test; the getters read empty text back as -1.
            itbParentRiverCount = new InputTextBox(Resource.Text(Resource.Key.Dialog_RiverProperties_ParentRiverCount), Strings.GetStringFromInteger(CurrentRiver.ParentRiverCount, true), MAX_TEXTBOX_WIDTH);

            if (double.IsNaN(CurrentRiver.ParenRiverLength))
            {
                itbParentRiverLength = new InputTextBox(Resource.Text(Resource.Key.Dialog_RiverProperties_ParentRiverLength), string.Empty, MAX_TEXTBOX_WIDTH);
            }
            else
            {
                itbParentRiverLength = new InputTextBox(Resource.Text(Resource.Key.Dialog_RiverProperties_ParentRiverLength), Strings.GetStringFromDouble(CurrentRiver.ParenRiverLength), MAX_TEXTBOX_WIDTH);
            }

            itbLakeCount = new InputTextBox(Resource.Text(Resource.Key.Dialog_RiverProperties_LakeCount), Strings.GetStringFromInteger(CurrentRiver.LakeCount, true), MAX_TEXTBOX_WIDTH);


            if (double.IsNaN(CurrentRiver.LakeArea))
            {
                itbLakeArea = new InputTextBox(Resource.Text(Resource.Key.Dialog_RiverProperties_LakeArea), string.Empty, MAX_TEXTBOX_WIDTH);
            }
            else
            {
                itbLakeArea = new InputTextBox(Resource.Text(Resource.Key.Dialog_RiverProperties_LakeArea), Strings.GetStringFromDouble(CurrentRiver.LakeArea), MAX_TEXTBOX_WIDTH);
            }

            // Список притоков может содержать код реки, для которой редактируется список
            RiverCodes.Add(string.Empty);
            // The "no owner" item is added to both parallel lists first, so it sits at index 0 of
            // the combo box, matching the empty code in RiverCodes.
            OwnerRiverList.Add(Resource.Text(Resource.Key.Dialog_SelectOwnerRiver_NoOwner));
            // Counts entries already in the lists. Starting at 1 accounts for the "no owner"
            // entry, so OwnerIndex always matches the combo box position.
            int nCount = 1;




            // Stays -1 unless a listed code equals CurrentRiver.OwnerCode. An empty owner code
            // never matches, since only nine-character codes are listed, so that river starts with
            // no owner selection.
            int OwnerIndex = -1;
            // Sorts the caller's list in place using River's own comparison. Both the owner combo
            // box order and CurrentRiverIndex depend on this sorted order.
            CommonRiverList.Sort();

            foreach (River riv in CommonRiverList)
            {
                // Only nine-character codes, the length GetRiverCode requires, become owner
                // choices, and the Contains check drops repeated codes. Example: sorted codes
                // "100000001", "100000001", "12345", "100000002" give RiverCodes ["", "100000001",
                // "100000002"], and an owner of "100000002" sets OwnerIndex to 2.
                if (riv.Code.Length == 9)
                {
                    if (!RiverCodes.Contains(riv.Code))
                    {
                        RiverCodes.Add(riv.Code);
                        if (riv.Code == CurrentRiver.OwnerCode)
                        {
                            OwnerIndex = nCount;
                        }
                        // Item text is the code and the name joined by " | ".
                        OwnerRiverList.Add(riv.Code + " | " + riv.Name);
                        nCount++;
                    }
                }
            }

            // Minimum and maximum width are both set to RiverMinWidth, which fixes the width.
            cbOwnerRivers = new ComboBox();
            cbOwnerRivers.MinWidth = RiverMinWidth;
            cbOwnerRivers.MaxWidth = RiverMinWidth;

            foreach (string owner in OwnerRiverList)
            {
                cbOwnerRivers.Items.Add(owner);
            }

            // A value of -1 leaves the combo box with no selection.
            cbOwnerRivers.SelectedIndex = OwnerIndex;

            nCount = 0;
            int typeIndex = 0;
            // typeIndex stays 0 if the river's type is not in HydroDictionaries.RiverType, so an
            // unknown type shows as the first entry. Types keeps the keys in the same order as the
            // combo box items, which is how GetRiverType maps a selection back to a key.
            foreach (KeyValuePair<int, Resource.Key> pair in HydroDictionaries.RiverType)
            {
                Types.Add(pair.Key);
                // Each item reads as the key, two spaces, then the localized name.
                RiverTypeList.Add(pair.Key.ToString() + "  " + Resource.Text(pair.Value));

                if (CurrentRiver.Type == pair.Key)
                {
                    typeIndex = nCount;
                }
                nCount++;
            }
            cbRiverType = new ComboBox();
            foreach (string riverType in RiverTypeList)
            {
                cbRiverType.Items.Add(riverType);
            }
            cbRiverType.SelectedIndex = typeIndex;
            cbRiverType.MinWidth = RiverMinWidth;
            cbRiverType.MaxWidth = RiverMinWidth;
            nCount = 0;

            // Searches the sorted list for the edited river by code. On a match, nCount is set to
            // Count so the next increment ends the loop, keeping the first match. If no river
            // matches, CurrentRiverIndex stays -1.
            if (CommonRiverList != null)
            {
                while (nCount < CommonRiverList.Count)
                {
                    if (CurrentRiver.Code == CommonRiverList[nCount].Code)
                    {
                        CurrentRiverIndex = nCount;
                        // remember current river index
                        nCount = CommonRiverList.Count;
                    }
                    nCount++;
                }
                // The reference is shared, not copied, so IsRiverCodeUnique sees later changes to
                // the caller's list.
                SortedRiverList = CommonRiverList;
            }

            // Two columns: column 0 holds code, name, NaturalResourceMinistryName, type, owner,
            // mouth distance and extended property in rows 0 to 6, and column 1 holds the eight
            // numeric fields in rows 0 to 7.
            ConfiguredGrid topPanel = new ConfiguredGrid(2, 8);
            topPanel.Children.Add(itbCode);
            Grid.SetRow(itbCode, 0);
            Grid.SetColumn(itbCode, 0);

            topPanel.Children.Add(itbRiverName);
            Grid.SetRow(itbRiverName, 1);
            Grid.SetColumn(itbCode, 0);


            topPanel.Children.Add(itbNaturalResourceMinistryName);
            Grid.SetRow(itbNaturalResourceMinistryName, 2);
            Grid.SetColumn(itbNaturalResourceMinistryName, 0);

            // The label and combo box sit side by side. The combo box stretches within the panel,
            // while the panel itself is left-aligned.
            HorizontalPanel typePanel = new HorizontalPanel(2);
            TextBlock tbType = new TextBlock();
            tbType.Text = Resource.Text(Resource.Key.Dialog_RiverProperties_Type);
            typePanel.Fill(tbType, 0);
            typePanel.Fill(cbRiverType, 1);
            cbRiverType.HorizontalAlignment = HorizontalAlignment.Stretch;
            typePanel.HorizontalAlignment = HorizontalAlignment.Left;
            topPanel.Children.Add(typePanel);
            Grid.SetRow(typePanel, 3);
            Grid.SetColumn(typePanel, 0);

            HorizontalPanel ownerPanel = new HorizontalPanel(2);
            TextBlock tbOwner = new TextBlock();
            tbOwner.Text = Resource.Text(Resource.Key.Dialog_RiverProperties_OwnerCode);
            ownerPanel.Fill(tbOwner, 0);
            ownerPanel.Fill(cbOwnerRivers, 1);
            cbOwnerRivers.HorizontalAlignment = HorizontalAlignment.Stretch;
            ownerPanel.HorizontalAlignment = HorizontalAlignment.Left;
            topPanel.Children.Add(ownerPanel);
            Grid.SetRow(ownerPanel, 4);
            Grid.SetColumn(ownerPanel, 0);



            topPanel.Children.Add(itbMouthDistance);
            Grid.SetRow(itbMouthDistance, 5);
            Grid.SetColumn(itbMouthDistance, 0);

            topPanel.Children.Add(itbExtendedProperty);
            Grid.SetRow(itbExtendedProperty, 6);
            Grid.SetColumn(itbExtendedProperty, 0);


            topPanel.Children.Add(itbAreaTotal);
            Grid.SetRow(itbAreaTotal, 0);
            Grid.SetColumn(itbAreaTotal, 1);

            topPanel.Children.Add(itbAreaUSSR);
            Grid.SetRow(itbAreaUSSR, 1);
            Grid.SetColumn(itbAreaUSSR, 1);

            topPanel.Children.Add(itbLengthTotal);
            Grid.SetRow(itbLengthTotal, 2);
            Grid.SetColumn(itbLengthTotal, 1);

            topPanel.Children.Add(itbLengthUSSR);
            Grid.SetRow(itbLengthUSSR, 3);
            Grid.SetColumn(itbLengthUSSR, 1);

            topPanel.Children.Add(itbParentRiverCount);
            Grid.SetRow(itbParentRiverCount, 4);
            Grid.SetColumn(itbParentRiverCount, 1);

            topPanel.Children.Add(itbParentRiverLength);
            Grid.SetRow(itbParentRiverLength, 5);
            Grid.SetColumn(itbParentRiverLength, 1);

            topPanel.Children.Add(itbLakeCount);
            Grid.SetRow(itbLakeCount, 6);
            Grid.SetColumn(itbLakeCount, 1);

            topPanel.Children.Add(itbLakeArea);
            Grid.SetRow(itbLakeArea, 7);
            Grid.SetColumn(itbLakeArea, 1);

            // Cancel is a local, while OK is a field. Both pass their DialogCloseResult to
            // SomeButton with empty text.
            SomeButton btnCancel = new SomeButton(DialogCloseResult.Cancel, string.Empty);
            btnOK.Click += btnOKOnClick;
            btnCancel.Click += btnCancelOnClick;

            HorizontalPanel buttonPanel = new HorizontalPanel(2);
            buttonPanel.Fill(btnOK, 0);
            buttonPanel.Fill(btnCancel, 1);

            // Fields go above and buttons below.
            VerticalPanel full = new VerticalPanel(2);
            full.Fill(topPanel, 0);
            full.Fill(buttonPanel, 1);

            Content = full;
        }

        /// <summary>
        /// Runs the checks in a fixed order and shows only the message of the first one that fails,
        /// so later problems appear on later clicks. The order is code format, uniqueness, owner,
        /// then the numeric fields. LakeCount and LakeArea are checked before the tributary fields,
        /// which differs from the layout order. For the same text, GetRiverProperties applies the
        /// same checks and so returns a River whenever this handler accepts.
        /// </summary>
        private async void btnOKOnClick(object sender, RoutedEventArgs args)
        {
            string message = string.Empty;

            if (!GetRiverCode.Flag)
            {
                message = Resource.Text(Resource.Key.Message_IncorrectRiverCode);
            }
            else if (!IsRiverCodeUnique)
            {
                message = Resource.Text(Resource.Key.Message_CodeAlreadyExists);
            }
            else if(!IsOwnerRiverCodeDifferent)
            {
                message = Resource.Text(Resource.Key.Message_SameOwnerCode);
            }
            else if (!GetRiverMouthDistance.Flag)
            {
                message = Resource.Text(Resource.Key.Message_UnableConvertValue_MouthDistance);
            }
            else if (!GetRiverAreaTotal.Flag)
            {
                message = Resource.Text(Resource.Key.Message_UnableConvertValue_AreaTotal);
            }
            else if (!GetRiverAreaUSSR.Flag)
            {
                message = Resource.Text(Resource.Key.Message_UnableConvertValue_AreaUSSR);
            }
            else if (!GetRiverLengthTotal.Flag)
            {
                message = Resource.Text(Resource.Key.Message_UnableConvertValue_LengthTotal);
            }
            else if (!GetRiverLengthUSSR.Flag)
            {
                message = Resource.Text(Resource.Key.Message_UnableConvertValue_LengthUSSR);
            }
            else if (!GetRiverLakeCount.Flag)
            {
                message = Resource.Text(Resource.Key.Message_UnableConvertValue_LakeCount);
            }
            else if (!GetRiverLakeArea.Flag)
            {
                message = Resource.Text(Resource.Key.Message_UnableConvertValue_LakeArea);
            }
            else if (!GetRiverParentRiverCount.Flag)
            {
                message = Resource.Text(Resource.Key.Message_UnableConvertValue_ParentRiverCount);
            }
            else if (!GetRiverParentRiverLength.Flag)
            {
                message = Resource.Text(Resource.Key.Message_UnableConvertValue_ParentRiverLength);
            }

            // An empty message means every check passed. CloseResult is set before Close so the
            // result is in place when the window closes.
            if (message == string.Empty)
            {
                CloseResult = DialogCloseResult.OK;
                // 2023-04-10. 
                // Иначе не сработает при нажатии ESC
                Close();
            }
            else
            {
                // The error box is shown modally over this dialog and awaited. The dialog stays
                // open so the user can correct the field.
                MessageDLG msg = new MessageDLG(message,
                    Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Title_Error),
                    Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Button_OK));
                await msg.ShowDialog(this);

            }
        }

        /// <summary>
        /// Sets Cancel explicitly before closing, without validating any entered text.
        /// </summary>
        private void btnCancelOnClick(object sender, RoutedEventArgs args)
        {
            CloseResult = DialogCloseResult.Cancel;
            Close();
        }
    }
}
