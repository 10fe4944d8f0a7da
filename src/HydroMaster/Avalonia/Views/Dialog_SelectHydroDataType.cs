/*
 * Lets the user choose one hydrological data type out of radio buttons split across five tabs of
 * 11, 12, 8, 14 and 5 buttons. Each tab owns a FramedRadioButton group that works with local
 * indices, while callers pass and receive a single global index. GetPreviousButtonCount supplies
 * each tab's offset (0, 11, 23, 31, 45) to convert between the two. The constructor builds the
 * groups, lays them out, enables or disables buttons by the context's flag for their global index,
 * and preselects the caller's button. OK is enabled only while the current tab has a selected
 * button, and this is rechecked on every tab change and radio click.
 */
using System;
using Avalonia.Controls;
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Interactivity;
using Zenravo.HydroMaster.Avalonia.ViewModels;
using Zenravo.Common.UIControls;
using Zenravo.HydroMaster.Avalonia;

namespace Zenravo.HydroMaster.Avalonia.Views
{
    internal class Dialog_SelectHydroDataType : WindowDLG
    {
        /// <summary>
        /// Its SelectedIndex is used directly as the index into frbDataType and ButtonCount.
        /// </summary>
        private TabControl tcProlongedDataType;

        // Возвращает индекс выбранного типа гидрологической информации
        public int GetSelectedHydroDataTypeIndex
        {
            // Only the selection in the tab currently shown counts; a button left selected on
            // another tab is ignored.
            get
            {
                int Index = -1;

                // Получаем индекс текущей закладки
                int TabIndex = tcProlongedDataType.SelectedIndex;

                // With no tab selected (-1), or an index past the group array, the result stays
                // -1.
                if (TabIndex >= 0 && TabIndex < frbDataType.Length)
                {
                    // Получаем индекс выбранной кнопки в текущей закладке
                    int ButtonIndex = frbDataType[TabIndex].GetSelectedIndex;

                    // A group with no selected button reports a negative index, and the result
                    // then stays -1.
                    if (ButtonIndex >= 0)
                    {
                        // Converts the local position to a global one. For example, button 3 on
                        // tab 2 gives 3 + 11 + 12 = 26.
                        Index = ButtonIndex + GetPreviousButtonCount(TabIndex);
                    }
                }

                return Index;
            }
        }


        /// <summary>
        /// Sums the button counts of all tabs before TabIndex, which gives the global index of that
        /// tab's first button. Tab 0 gives 0 and tab 3 gives 11 + 12 + 8 = 31. An index outside the
        /// array gives 0.
        /// </summary>
        private int GetPreviousButtonCount(int TabIndex)
        {
            int ButtonCount = 0;

            if (TabIndex >= 0 && TabIndex < this.ButtonCount.Length)
            {
                for (int i = 0; i < TabIndex; i++)
                    ButtonCount += this.ButtonCount[i];
            }

            return ButtonCount;

        }


        /// <summary>
        /// Kept as a field so CheckSelectedRadioButton can enable or disable it after construction.
        /// </summary>
        private SomeButton btnOK = new SomeButton(DialogCloseResult.OK, string.Empty);

        /// <summary>
        /// Radio Buttons
        /// 
        /// В константной переменной ButtonCount определены группы кнопок. Например, 
        /// 
        /// 11 кнопок, группа кнопок Гидрологические характистики
        /// 
        /// 12 кнопок, группа кнопок - Месячные и годовые ...
        /// 
        /// </summary>
        private FramedRadioButton[] frbDataType = new FramedRadioButton[5];


        // этот массив содержит количество кнопок в каждой группе
        private readonly int[] ButtonCount = { 11, 12, 8, 14, 5 };


        // Конструктор
        public Dialog_SelectHydroDataType(HydroDataBaseDataContext ContextHelper, int SelectedButtonIndex)
        {

            this.Title = Resource.Text(Resource.Key.Dialog_SelectHydroDataType_Title);

            // Index runs through the global offsets 0, 11, 23, 31 and 45, so each group receives
            // the captions for its own slice of the data type list.
            int Index = 0;

            /*  Заполнение кнопок radioButtons   */
            for (int i = 0; i < this.frbDataType.Length; i++)
            {
                // Определение описания(заголовка) кнопок радиогруппы
                String[] captions = ViewModels.HydroDataTypeName.GetGroupByIndex(Index, ButtonCount[i]);

                // Each group starts with selected index -1 and gets a name built from its tab
                // number, so the five groups have different names.
                frbDataType[i] = new FramedRadioButton(string.Empty, captions, -1, "TabItem" + i.ToString(), false);

                // A click in any group triggers a recheck of the OK button.
                frbDataType[i].AnyRadioButtonClick += new EventHandler<RoutedEventArgs>(OnAnyRadioButtonClick);

                Index += ButtonCount[i];
            }

            tcProlongedDataType = new TabControl();
          
            TabItem tabHydroBasis = new TabItem();
            TextBlock tblkHeaderHydroBasis = new TextBlock();
            tblkHeaderHydroBasis.Text = Resource.Text(Resource.Key.Tab_Header_QYear);

            tabHydroBasis.Header = tblkHeaderHydroBasis;

            // The first tab splits its 11 buttons into two columns, 0 to 4 and 5 to 10, with
            // separators after buttons 1 and 7. The panel sizes count each separator as a slot: 6
            // and 7.
            HorizontalPanel pnlHydroBasis = new HorizontalPanel(2);
            VerticalPanel pnlHydroBasis1 = new VerticalPanel(6);
            pnlHydroBasis1.VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Top;
            pnlHydroBasis1.Fill(frbDataType[0].GetRadioButton(0), 0);
            pnlHydroBasis1.Fill(frbDataType[0].GetRadioButton(1), 1);
            pnlHydroBasis1.Fill(new Separator(), 2);
            pnlHydroBasis1.Fill(frbDataType[0].GetRadioButton(2), 3);
            pnlHydroBasis1.Fill(frbDataType[0].GetRadioButton(3), 4);
            pnlHydroBasis1.Fill(frbDataType[0].GetRadioButton(4), 5);

            VerticalPanel pnlHydroBasis2 = new VerticalPanel(7);
            pnlHydroBasis2.VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Top;
            pnlHydroBasis2.Fill(frbDataType[0].GetRadioButton(5), 0);
            pnlHydroBasis2.Fill(frbDataType[0].GetRadioButton(6), 1);
            pnlHydroBasis2.Fill(frbDataType[0].GetRadioButton(7), 2);
            pnlHydroBasis2.Fill(new Separator(), 3);
            pnlHydroBasis2.Fill(frbDataType[0].GetRadioButton(8), 4);
            pnlHydroBasis2.Fill(frbDataType[0].GetRadioButton(9), 5);
            pnlHydroBasis2.Fill(frbDataType[0].GetRadioButton(10), 6);


            pnlHydroBasis.Fill(pnlHydroBasis1, 0);
            pnlHydroBasis.Fill(pnlHydroBasis2, 1);

            tabHydroBasis.Content = pnlHydroBasis;



            TabItem tabMonthlyAndYearly = new TabItem();
            TextBlock tblkHeaderMonthlyAndYearly = new TextBlock();
            tblkHeaderMonthlyAndYearly.Text = Resource.Text(Resource.Key.Tab_Header_QMonth);

            tabMonthlyAndYearly.Header = tblkHeaderMonthlyAndYearly;

            HorizontalPanel pnlMonthlyAndYearly = new HorizontalPanel(2);
            VerticalPanel pnlMonthlyAndYearly1 = new VerticalPanel(6);
            // Each argument is the button's global index minus the tab's offset, so it reduces to
            // a local index. For example, 0 + 11 - GetPreviousButtonCount(1) = 0 + 11 - 11 = 0,
            // rising to 11 for the last of the 12 buttons.
            pnlMonthlyAndYearly1.Fill(frbDataType[1].GetRadioButton(0+11-GetPreviousButtonCount(1)), 0);
            pnlMonthlyAndYearly1.Fill(frbDataType[1].GetRadioButton(1+11 - GetPreviousButtonCount(1)), 1);
            pnlMonthlyAndYearly1.Fill(frbDataType[1].GetRadioButton(2+11 - GetPreviousButtonCount(1)), 2);
            pnlMonthlyAndYearly1.Fill(frbDataType[1].GetRadioButton(3+11 - GetPreviousButtonCount(1)), 3);
            pnlMonthlyAndYearly1.Fill(frbDataType[1].GetRadioButton(4+11 - GetPreviousButtonCount(1)), 4);
            pnlMonthlyAndYearly1.Fill(frbDataType[1].GetRadioButton(5+11 - GetPreviousButtonCount(1)), 5);


            VerticalPanel pnlMonthlyAndYearly2 = new VerticalPanel(6);
            pnlMonthlyAndYearly2.Fill(frbDataType[1].GetRadioButton(6 + 11 - GetPreviousButtonCount(1)), 0);
            pnlMonthlyAndYearly2.Fill(frbDataType[1].GetRadioButton(7 + 11 - GetPreviousButtonCount(1)), 1);
            pnlMonthlyAndYearly2.Fill(frbDataType[1].GetRadioButton(8 + 11 - GetPreviousButtonCount(1)), 2);
            pnlMonthlyAndYearly2.Fill(frbDataType[1].GetRadioButton(9 + 11 - GetPreviousButtonCount(1)), 3);
            pnlMonthlyAndYearly2.Fill(frbDataType[1].GetRadioButton(10 + 11 - GetPreviousButtonCount(1)), 4);
            pnlMonthlyAndYearly2.Fill(frbDataType[1].GetRadioButton(11 + 11 - GetPreviousButtonCount(1)), 5);


            pnlMonthlyAndYearly.Fill(pnlMonthlyAndYearly1, 0);
            pnlMonthlyAndYearly.Fill(pnlMonthlyAndYearly2, 1);

            tabMonthlyAndYearly.Content = pnlMonthlyAndYearly;


            TabItem tabFlood = new TabItem();
            TextBlock tblkHeaderFlood = new TextBlock();
            tblkHeaderFlood.Text = Resource.Text(Resource.Key.Tab_Header_Flood);

            tabFlood.Header = tblkHeaderFlood;

            VerticalPanel pnlFlood = new VerticalPanel(9);
            // Here the offset is 23, so the eight buttons take local indices 0 to 7. A separator
            // sits after local index 4, making nine slots.
            pnlFlood.Fill(frbDataType[2].GetRadioButton(0+23 - GetPreviousButtonCount(2)), 0);
            pnlFlood.Fill(frbDataType[2].GetRadioButton(1+23 - GetPreviousButtonCount(2)), 1);
            pnlFlood.Fill(frbDataType[2].GetRadioButton(2+23 - GetPreviousButtonCount(2)), 2);
            pnlFlood.Fill(frbDataType[2].GetRadioButton(3+23 - GetPreviousButtonCount(2)), 3);
            pnlFlood.Fill(frbDataType[2].GetRadioButton(4+23 - GetPreviousButtonCount(2)), 4);
            pnlFlood.Fill(new Separator(), 5);
            pnlFlood.Fill(frbDataType[2].GetRadioButton(5+23 - GetPreviousButtonCount(2)), 6);
            pnlFlood.Fill(frbDataType[2].GetRadioButton(6+23 - GetPreviousButtonCount(2)), 7);
            pnlFlood.Fill(frbDataType[2].GetRadioButton(7+23 - GetPreviousButtonCount(2)), 8);
            
           
            tabFlood.Content = pnlFlood;


            TabItem tabWaterLevels = new TabItem();
            TextBlock tblkHeaderWaterLevels = new TextBlock();
            tblkHeaderWaterLevels.Text = Resource.Text(Resource.Key.Tab_Header_Levels);

            tabWaterLevels.Header = tblkHeaderWaterLevels;

            HorizontalPanel pnlWaterLevels = new HorizontalPanel(2);
            VerticalPanel pnlWaterLevels1 = new VerticalPanel(8);
            pnlWaterLevels1.VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Top;
            // With offset 31, the 14 buttons map to local 0 to 13. Buttons 0 to 6 go in the left
            // column with a separator after 2, and 7 to 13 go in the right column.
            pnlWaterLevels1.Fill(frbDataType[3].GetRadioButton(0+31 - GetPreviousButtonCount(3)), 0);
            pnlWaterLevels1.Fill(frbDataType[3].GetRadioButton(1+31 - GetPreviousButtonCount(3)), 1);
            pnlWaterLevels1.Fill(frbDataType[3].GetRadioButton(2+31 - GetPreviousButtonCount(3)), 2);
            pnlWaterLevels1.Fill(new Separator(), 3);
            pnlWaterLevels1.Fill(frbDataType[3].GetRadioButton(3+31 - GetPreviousButtonCount(3)), 4);
            pnlWaterLevels1.Fill(frbDataType[3].GetRadioButton(4+31 - GetPreviousButtonCount(3)), 5);
            pnlWaterLevels1.Fill(frbDataType[3].GetRadioButton(5+31 - GetPreviousButtonCount(3)), 6);
            pnlWaterLevels1.Fill(frbDataType[3].GetRadioButton(6+31 - GetPreviousButtonCount(3)), 7);

            VerticalPanel pnlWaterLevels2 = new VerticalPanel(7);
            pnlWaterLevels2.VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Top;
            pnlWaterLevels2.Fill(frbDataType[3].GetRadioButton(7 + 31 - GetPreviousButtonCount(3)), 0);
            pnlWaterLevels2.Fill(frbDataType[3].GetRadioButton(8 + 31 - GetPreviousButtonCount(3)), 1);
            pnlWaterLevels2.Fill(frbDataType[3].GetRadioButton(9 + 31 - GetPreviousButtonCount(3)), 2);
            pnlWaterLevels2.Fill(frbDataType[3].GetRadioButton(10 + 31 - GetPreviousButtonCount(3)), 3);
            pnlWaterLevels2.Fill(frbDataType[3].GetRadioButton(11 + 31 - GetPreviousButtonCount(3)), 4);
            pnlWaterLevels2.Fill(frbDataType[3].GetRadioButton(12 + 31 - GetPreviousButtonCount(3)), 5);
            pnlWaterLevels2.Fill(frbDataType[3].GetRadioButton(13 + 31 - GetPreviousButtonCount(3)), 6);

            pnlWaterLevels.Fill(pnlWaterLevels1, 0);
            pnlWaterLevels.Fill(pnlWaterLevels2, 1);


            tabWaterLevels.Content = pnlWaterLevels;


            TabItem tabUser = new TabItem();
            TextBlock tblkHeaderUser = new TextBlock();
            tblkHeaderUser.Text = Resource.Text(Resource.Key.Tab_Header_UserValue);

            tabUser.Header = tblkHeaderUser;

            VerticalPanel pnlUser = new VerticalPanel(5);
            // With offset 45, the last five buttons take local indices 0 to 4.
            pnlUser.Fill(frbDataType[4].GetRadioButton(0+45 - GetPreviousButtonCount(4)), 0);
            pnlUser.Fill(frbDataType[4].GetRadioButton(1+45 - GetPreviousButtonCount(4)), 1);
            pnlUser.Fill(frbDataType[4].GetRadioButton(2+45 - GetPreviousButtonCount(4)), 2);
            pnlUser.Fill(frbDataType[4].GetRadioButton(3+45 - GetPreviousButtonCount(4)), 3);
            pnlUser.Fill(frbDataType[4].GetRadioButton(4+45 - GetPreviousButtonCount(4)), 4);
            
            tabUser.Content = pnlUser;


            /////
            ///         Типы данных
            ///         0       11      Гидрологические характеристики
            ///         11      12      Месячные и годовые данные
            ///         23      8       Паводковая характеристика
            ///         31      14      Средние уровни воды
            ///         45      5       Информация из ЛИС способа ввода UserValue


            if (ContextHelper!=null)
            {

                // Проверка кнопок на возможность их заполнения информацией
                Index = 0;

                // Index counts consecutive global positions across the groups in order, so GetFlag
                // is asked once per button. Subtracting the group's offset turns each index back
                // into a local one for Enable or Disable.
                for (int WholeSetIndex = 0; WholeSetIndex < this.frbDataType.Length; WholeSetIndex++)
                {
                    for (int ButtonInWholeSetIndex = 0; ButtonInWholeSetIndex < this.frbDataType[WholeSetIndex].RadioButtonCount; ButtonInWholeSetIndex++)
                    {
                        if (ContextHelper.GetFlag(Index))
                        {
                            this.frbDataType[WholeSetIndex].Enable(Index - GetPreviousButtonCount(WholeSetIndex));
                        }
                        else
                        {
                            this.frbDataType[WholeSetIndex].Disable(Index - GetPreviousButtonCount(WholeSetIndex));
                        }
                        Index++;
                    }
                }
            }

            // The tabs must be added in the same order as frbDataType, because the selected tab
            // index is used directly as the group index.
            tcProlongedDataType.Items.Add(tabHydroBasis);
            tcProlongedDataType.Items.Add(tabMonthlyAndYearly);
            tcProlongedDataType.Items.Add(tabFlood);
            tcProlongedDataType.Items.Add(tabWaterLevels);
            tcProlongedDataType.Items.Add(tabUser);

            tcProlongedDataType.Margin = new Thickness(3);

          

       

            // Switching tabs changes which group counts, so the OK button has to be rechecked.
            tcProlongedDataType.SelectionChanged += new EventHandler<SelectionChangedEventArgs>(OnSelectionChanged);

            SomeButton btnCancel = new SomeButton(DialogCloseResult.Cancel, string.Empty);
            btnOK.Click += new EventHandler<RoutedEventArgs>(btnOKOnClick);
            btnCancel.Click += new EventHandler<RoutedEventArgs>(btnCancelOnClick);

            HorizontalPanel pnlButtons = new HorizontalPanel(2);
            pnlButtons.Fill(btnOK, 0);
            pnlButtons.Fill(btnCancel, 1);


            // The StackPanel places the tab control above the OK and Cancel buttons.
            StackPanel pnlMain = new StackPanel();
            
            RowDefinition r1 = new RowDefinition();
            r1.Height = GridLength.Auto;

            RowDefinition r2 = new RowDefinition();
            r2.Height = GridLength.Auto;

            pnlMain.Children.Add(tcProlongedDataType);
            pnlMain.Children.Add(pnlButtons);

            // All groups are cleared first, so only the group found below receives a selection.
            for (int i = 0; i < this.frbDataType.Length; i++)
            {
                frbDataType[i].SetSelectedIndex(-1);
            }

            if (SelectedButtonIndex >= 0)
            {

                // что бы показать какая кнопка выбрана нужно найти в какой закладке расположена кнопка с индексом SelectedButtonIndex
                for (int i = 0; i < this.frbDataType.Length; i++)
                {
                    // The first tab whose RadioButtonCount plus offset exceeds SelectedButtonIndex
                    // holds the button. For example, 40 is not below 11, 23 or 31 but is below 45,
                    // so tab 3 is shown with local button 40 - 31 = 9. An index past the last
                    // tab's end matches no tab, and no button is selected.
                    if (SelectedButtonIndex < ( frbDataType[i].RadioButtonCount + GetPreviousButtonCount(i) ) )
                    {
                        frbDataType[i].SetSelectedIndex(SelectedButtonIndex - GetPreviousButtonCount(i));
                        this.tcProlongedDataType.SelectedIndex = i;
                        // Setting i to the array length ends the loop after the first match.
                        i = this.frbDataType.Length;
                    }
                }

            }
            // Runs once after the preselection so the OK button reflects the initial state before
            // any user action.
            CheckSelectedRadioButton();
         
            this.Content = pnlMain; 


        }


        private void btnOKOnClick(object sender, RoutedEventArgs args)
        {
            // CloseResult is set before closing; the chosen type is then read through
            // GetSelectedHydroDataTypeIndex.
            this.CloseResult = DialogCloseResult.OK;
            this.Close();
        }


        private void btnCancelOnClick(object sender, RoutedEventArgs args)
        {
            this.CloseResult = DialogCloseResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Enables OK only when the tab now shown has a selected button. This uses the same rule as
        /// GetSelectedHydroDataTypeIndex, so OK is enabled exactly when that property would return
        /// a non-negative index.
        /// </summary>
        private void CheckSelectedRadioButton()
        {
            bool bSelectedButtonExist = false;

            // Получаем индекс текущей закладки
            int TabIndex = tcProlongedDataType.SelectedIndex;

            if (TabIndex >= 0 && TabIndex < frbDataType.Length)
            {
                // Получаем индекс выбранной кнопки в текущей закладке
                int ButtonIndex = frbDataType[TabIndex].GetSelectedIndex;

                if (ButtonIndex >= 0)
                {
                    bSelectedButtonExist = true;
                }
            }

            this.btnOK.IsEnabled = bSelectedButtonExist;
        }


        private void OnSelectionChanged(object sender, SelectionChangedEventArgs args)
        {
            CheckSelectedRadioButton();
        }

        /// <summary>
        /// Like OnSelectionChanged, this only rechecks OK; the selection itself is read when the
        /// index property is queried.
        /// </summary>
        private void OnAnyRadioButtonClick(object sender, RoutedEventArgs args)
        {
            CheckSelectedRadioButton();
        }

    }

}
