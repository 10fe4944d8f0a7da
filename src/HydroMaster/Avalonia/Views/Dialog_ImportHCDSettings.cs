/*
 * Asks for import options with one two-choice radio group and three check boxes, and exposes each
 * choice as a bool property that callers read after the dialog closes. The constructor sets the
 * defaults: skip rivers and posts with invalid codes, overwrite imported data, keep additional
 * tables, and import prolonged data. Both buttons only record the close result and close the
 * window. No validation is needed, because every control always holds a usable state.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Zenravo.Common.UIControls;

namespace Zenravo.HydroMaster.Avalonia.Views
{
    /// <summary>
    /// Диалоговое окно: Настройки импорта
    /// </summary>
    internal class Dialog_ImportHCDSettings : WindowDLG
    {

        /// <summary>
        /// Index 0 is the first option passed to the radio group (skip), which maps to false. Any
        /// other index, such as 1 for the add option, maps to true.
        /// </summary>
        public bool AddRiversAndPostsWithInvalidCode
        {
            get
            {
                if (frbInvalidCode.GetSelectedIndex == 0)
                {
                    return false;
                }
                return true;
            }
        }

        public bool ImportProlongedData
        {
            get
            {
                // CheckBox.IsChecked is a nullable bool. Comparing it with true maps both false
                // and an indeterminate null to false.
                if (cbImportProlongedData.IsChecked == true)
                    return true;
                return false;
            }
        }
        public bool OverwriteImportData
        {
            get 
            {
                // Same nullable mapping. This box is checked by default in the constructor, so the
                // property is true unless the user clears it.
                if (cbOverwriteImportData.IsChecked == true)
                    return true;
                return false;
            }
        }
        public bool OverwriteAdditionalTables
        {
            get
            {
                // Same nullable mapping. This box starts unchecked, so the property is false
                // unless the user ticks it.
                if (cbOverwriteAdditionalTables.IsChecked == true)
                    return true;
                return false;
            }
        }


        /// <summary>
        /// The option order (skip, then add) must stay in step with the index test in
        /// AddRiversAndPostsWithInvalidCode. The 0 argument makes skip the initial choice.
        /// </summary>
        private FramedRadioButton frbInvalidCode = new FramedRadioButton(Resource.Text(Resource.Key.Dialog_ImportHCDSettings_InvalidCodeHeader),
            [Resource.Text(Resource.Key.Dialog_ImportHCDSettings_InvalidCodeSkip), Resource.Text(Resource.Key.Dialog_ImportHCDSettings_InvalidCodeAdd)], 0, "InvalidCode", true);

        private CheckBox cbImportProlongedData = new CheckBox();
        private CheckBox cbOverwriteImportData = new CheckBox();
        private CheckBox cbOverwriteAdditionalTables = new CheckBox();

        /// <summary>
        /// диалоговое окно: Настройки импорта
        /// </summary>
        public Dialog_ImportHCDSettings()
        {
            Title = Resource.Text(Resource.Key.Dialog_ImportHCDSettings_Title);


            cbOverwriteImportData.Content = Resource.Text(Resource.Key.Dialog_ImportHCDSettings_OverwriteImportData);
            // Overwriting imported data is on by default, while overwriting additional tables is
            // off.
            cbOverwriteImportData.IsChecked = true;
            cbOverwriteImportData.Margin = new global::Avalonia.Thickness(5);

            cbOverwriteAdditionalTables.Content = Resource.Text(Resource.Key.Dialog_ImportHCDSettings_OverwriteAdditionalTables);
            cbOverwriteAdditionalTables.IsChecked = false;
            cbOverwriteAdditionalTables.Margin = new global::Avalonia.Thickness(5);

            cbImportProlongedData.Content = Resource.Text(Resource.Key.Dialog_ImportHCDSettings_ImportProlongedData);
            cbImportProlongedData.IsChecked = true;
            cbImportProlongedData.Margin = new global::Avalonia.Thickness(5);

            // Five rows are used: the radio group, the two overwrite boxes, a separator at row 3,
            // and the prolonged-data box at row 4, which keeps that option visually apart from the
            // others.
            VerticalPanel vpBox = new VerticalPanel(5);

            vpBox.Fill(frbInvalidCode, 0);
            vpBox.Fill(cbOverwriteImportData, 1);
            vpBox.Fill(cbOverwriteAdditionalTables, 2);
            vpBox.Fill(new global::Avalonia.Controls.Separator(), 3);
            vpBox.Fill(cbImportProlongedData, 4);
                        

            GroupBox gbOther = new GroupBox();
            gbOther.Header = Resource.Text(Resource.Key.Dialog_ImportHCDSettings_Header);
            // Top alignment keeps the group at its natural height instead of stretching to fill
            // the row.
            gbOther.VerticalAlignment = global::Avalonia.Layout.VerticalAlignment.Top;
            gbOther.Content = vpBox;

            SomeButton btnOK = new SomeButton(DialogCloseResult.OK, string.Empty);
            SomeButton btnCancel = new SomeButton(DialogCloseResult.Cancel, string.Empty);

            btnOK.Click += btnOKOnClick;
            btnCancel.Click += btnCancelOnClick;

            HorizontalPanel hpButton = new HorizontalPanel(2);
            hpButton.Fill(btnOK, 0);
            hpButton.Fill(btnCancel, 1);

            VerticalPanel vpMain = new VerticalPanel(2);
            vpMain.Fill(gbOther, 0);
            vpMain.Fill(hpButton, 1);
           
            Content = vpMain;

        }

        private void btnCancelOnClick(object sender, RoutedEventArgs args)
        {
            CloseResult = DialogCloseResult.Cancel;
            Close();
        }

        /// <summary>
        /// OK needs no checks, because the properties only read the current control states.
        /// </summary>
        private void btnOKOnClick(object sender, RoutedEventArgs args)
        {            
            CloseResult = DialogCloseResult.OK;
            Close();
        }


    }
}
