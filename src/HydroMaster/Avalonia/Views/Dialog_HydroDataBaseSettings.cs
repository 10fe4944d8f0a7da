/*
 * Collects the settings for matching a suitable year: three numeric thresholds (minimum
 * correlation, minimum common period and maximum relative error) plus an optional table name. The
 * constructor writes the incoming values into text boxes and builds a vertical layout. The name
 * row is added only when a name is passed, and the rows below it move up when it is absent. The OK
 * handler re-parses all three thresholds and closes with OK only if every one converts; otherwise
 * it shows an error and the dialog stays open. Callers read the Get properties after the dialog
 * closes, and each read parses the current text again.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Zenravo.Common;
using Zenravo.Common.DataTypes;
using Zenravo.Common.StringHandle;
using Zenravo.Common.UIControls;

namespace Zenravo.HydroMaster.Avalonia.Views
{
    /// <summary>
    /// Диалоговое окно: Настройки подходящего году
    /// </summary>
    public class Dialog_HydroDataBaseSettings : WindowDLG
    {
        /// <summary>
        /// Parses the box text on every read. The OK handler treats a false Flag on the result as
        /// text that cannot be converted.
        /// </summary>
        public LogicDouble GetMinR
        {
            get { return Evaluations.GetLogicDouble(itbMinR.GetText); }
        }

        /// <summary>
        /// Parses as an integer on every read, so text with a fractional part is handled by
        /// Evaluations.GetLogicInteger, not by this dialog.
        /// </summary>
        public LogicInteger GetMinCommonPeriod
        {
            get { return Evaluations.GetLogicInteger(itbMinCommonPeriod.GetText); }
        }

        public LogicDouble GetMaxRelativeError
        {
            get { return Evaluations.GetLogicDouble(itbMaxRelativeError.GetText); }
        }

        /// <summary>
        /// Returns the raw text without parsing. When the constructor gets no name, this box is
        /// never filled or shown, so it keeps its initial empty text.
        /// </summary>
        public string GetDataBaseName
        {
            get { return itbDataBaseName.GetText; }
        }


        private InputTextBox itbMinR = new InputTextBox(Resource.Text(Resource.Key.Dialog_HydroDataBaseSettings_MinR), string.Empty, 60);
        private InputTextBox itbMinCommonPeriod = new InputTextBox(Resource.Text(Resource.Key.Dialog_HydroDataBaseSettings_MinCommonPeriod), string.Empty, 60);
        private InputTextBox itbMaxRelativeError = new InputTextBox(Resource.Text(Resource.Key.Dialog_HydroDataBaseSettings_MaxRelativeError), string.Empty, 60);
        private InputTextBox itbDataBaseName = new InputTextBox(Resource.Text(Resource.Key.Dialog_HydroDataBaseSettings_DataBaseName), string.Empty, 200);

        private GroupBox gbConditions = new GroupBox();

        /// <summary>
        /// диалоговое окно: Настройки подходящего году
        /// </summary>
        /// <param name="Name">Название таблицы</param>
        /// <param name="MinR">Минимально допустимая коррелияция</param>
        /// <param name="MinCommonPeriod">Минимально допустимой совпадающий период</param>
        /// <param name="MaxRelativeError">Максимально допустимая относительная ошибка</param>
        public Dialog_HydroDataBaseSettings(string Name, double MinR, int MinCommonPeriod,double MaxRelativeError)
        {
            Title = Resource.Text(Resource.Key.Dialog_HydroDataBaseSettings_Title);

            // These defaults assume the name row is present: name at 0, conditions at 1, buttons
            // at 2.
            int RowCount = 3;
            int RowDataBaseName = 0;
            int RowConditions = 1;
            int RowButtons = 2;

            if (string.IsNullOrEmpty(Name))
            {
                // Without a name, the panel shrinks to two rows and the other rows move up by one
                // (conditions 1→0, buttons 2→1), so no empty row is left at the top.
                RowCount = 2;
                RowConditions = 0;
                RowButtons = 1;
            }
            else
            {
                itbDataBaseName.SetText(Name);
            }

            // The displayed precision is chosen per value through GetDesiredTolerance with
            // Resource.DesiredCapacity, rather than as a fixed number of decimals.
            itbMinR.SetText(Strings.GetStringFromDouble(MinR, Evaluations.GetDesiredTolerance(MinR, Resource.DesiredCapacity)));
            itbMinCommonPeriod.SetText(Strings.GetStringFromInteger(MinCommonPeriod, true));
            itbMaxRelativeError.SetText(Strings.GetStringFromDouble(MaxRelativeError, Evaluations.GetDesiredTolerance(MaxRelativeError, Resource.DesiredCapacity)));
                       
            VerticalPanel vpConditions = new VerticalPanel(3);
            vpConditions.Fill(itbMinR, 0);
            vpConditions.Fill(itbMinCommonPeriod, 1);
            vpConditions.Fill(itbMaxRelativeError, 2);

            gbConditions.Header = Resource.Text(Resource.Key.Button_Conditions);
            gbConditions.Content = vpConditions;

            SomeButton btnOK = new SomeButton(DialogCloseResult.OK, string.Empty);
            SomeButton btnCancel = new SomeButton(DialogCloseResult.Cancel, string.Empty);

            btnOK.Click += btnOKOnClick;
            btnCancel.Click += btnCancelOnClick;

            HorizontalPanel hpButton = new HorizontalPanel(2);
            hpButton.Fill(btnOK, 0);
            hpButton.Fill(btnCancel, 1);

            // RowCount must match the rows filled below, which is why the constructor sets it in
            // the same branch as the row indices.
            VerticalPanel vpMain = new VerticalPanel(RowCount);

            //Строка Название таблицы появляется только, если название задано
            if (!string.IsNullOrEmpty(Name))
            {
                vpMain.Fill(itbDataBaseName, RowDataBaseName);
            }

            // The conditions group and the buttons are always placed. Only their indices depend on
            // whether a name was given.
            vpMain.Fill(gbConditions, RowConditions);
            vpMain.Fill(hpButton, RowButtons);
            Content = vpMain;

        }

        private void btnCancelOnClick(object sender, RoutedEventArgs args)
        {
            // Cancel skips validation entirely, so the caller must check CloseResult before
            // trusting the Get properties.
            CloseResult = DialogCloseResult.Cancel;
            Close();
        }

        private async void btnOKOnClick(object sender, RoutedEventArgs args)
        {
            // Each getter re-parses its box here. If any one of the three fails, the whole close
            // is blocked.
            if (!GetMinR.Flag || !GetMinCommonPeriod.Flag || !GetMaxRelativeError.Flag)
            {
                MessageDLG msg = new MessageDLG(Resource.Text(Resource.Key.Message_UnableConvertValue), Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Title_Error), Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Button_OK));
                // The error message is shown modally over this window. The method then returns
                // without setting CloseResult, so the user can correct the text and press OK
                // again.
                await msg.ShowDialog(this);
                return;
            }

            // CloseResult is set before Close so the caller sees OK once the dialog has ended.
            CloseResult = DialogCloseResult.OK;
            Close();
        }


    }
}
