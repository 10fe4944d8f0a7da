using Avalonia.Interactivity;
using Zenravo.Common;
using Zenravo.Common.DataTypes;
using Zenravo.Common.StringHandle;
using Zenravo.Common.UIControls;

namespace Zenravo.HydroMaster.Avalonia.Views
{
    /// <summary>
    /// Dialog editing the desired capacity, the number of significant digits shown for values.
    /// Диалоговое окно: Допуск к данным (число значащих цифр при выводе значений).
    /// </summary>
    internal class Dialog_DataTolerance : WindowDLG
    {
        /// <summary>
        /// Parsed from the box on every read; Flag is false for text that is not an integer or a
        /// value outside 1..12, the range Evaluations.GetDesiredTolerance accepts.
        /// Читается из поля при каждом обращении; Flag = false, если текст не целое число или
        /// значение вне 1..12.
        /// </summary>
        public LogicInteger GetDesiredCapacity
        {
            get
            {
                LogicInteger desiredCapacity = Evaluations.GetLogicInteger(itbDesiredCapacity.GetText);
                if (desiredCapacity.Value < 1 || desiredCapacity.Value > 12)
                {
                    desiredCapacity.Flag = false;
                }
                return desiredCapacity;
            }
        }

        private InputTextBox itbDesiredCapacity = new InputTextBox(Resource.Text(Resource.Key.Dialog_DataTolerance_Content), string.Empty, 60);

        /// <summary>
        /// диалоговое окно: Допуск к данным
        /// </summary>
        /// <param name="DesiredCapacity">Текущее число значащих цифр</param>
        public Dialog_DataTolerance(int DesiredCapacity)
        {
            Title = Resource.Text(Resource.Key.Dialog_DataTolerance_Title);
            itbDesiredCapacity.SetText(Strings.GetStringFromInteger(DesiredCapacity, true));

            SomeButton btnOK = new SomeButton(DialogCloseResult.OK, string.Empty);
            SomeButton btnCancel = new SomeButton(DialogCloseResult.Cancel, string.Empty);
            btnOK.Click += btnOKOnClick;
            btnCancel.Click += btnCancelOnClick;

            HorizontalPanel hpButton = new HorizontalPanel(2);
            hpButton.Fill(btnOK, 0);
            hpButton.Fill(btnCancel, 1);

            VerticalPanel vPanel = new VerticalPanel(2);
            vPanel.Fill(itbDesiredCapacity, 0);
            vPanel.Fill(hpButton, 1);
            Content = vPanel;

            itbDesiredCapacity.SetFocus();
        }

        /// <summary>
        /// The window stays open while the value is not valid.
        /// Окно остаётся открытым, пока значение недопустимо.
        /// </summary>
        private async void btnOKOnClick(object? sender, RoutedEventArgs args)
        {
            if (!GetDesiredCapacity.Flag)
            {
                MessageDLG msg = new MessageDLG(Resource.Text(Resource.Key.Message_UnableConvertValue), Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Title_Error), Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Button_OK));
                await msg.ShowDialog(this);
                return;
            }

            CloseResult = DialogCloseResult.OK;
            Close();
        }

        private void btnCancelOnClick(object? sender, RoutedEventArgs args)
        {
            CloseResult = DialogCloseResult.Cancel;
            Close();
        }
    }
}
