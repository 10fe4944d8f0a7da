using Avalonia.Interactivity;
using Zenravo.Common.UIControls;

namespace Zenravo.HydroMaster.Avalonia.Views
{
    /// <summary>
    /// Dialog asking for the name of a new database; OK stays disabled while the name is empty.
    /// Диалоговое окно: Ввод названия новой базы данных; OK недоступна, пока название пустое.
    /// </summary>
    internal class Dialog_CreateNewDatabase : WindowDLG
    {
        /// <summary>
        /// The typed name, never null.
        /// Введённое название, никогда не null.
        /// </summary>
        public string GetDatabaseName
        {
            get { return itbDataBaseName.GetText; }
        }

        private SomeButton btnOK = new SomeButton(DialogCloseResult.OK, string.Empty);
        private InputTextBox itbDataBaseName = new InputTextBox(Resource.Text(Resource.Key.Dialog_HydroDataBaseSettings_DataBaseName), string.Empty, 200);

        /// <summary>
        /// диалоговое окно: Ввод названия новой базы данных
        /// </summary>
        public Dialog_CreateNewDatabase()
        {
            Title = Resource.Text(Resource.Key.Dialog_CreateNewDatabase_Title);
            SomeButton btnCancel = new SomeButton(DialogCloseResult.Cancel, string.Empty);

            // Stays disabled until something is typed. / Недоступна, пока ничего не введено.
            btnOK.IsEnabled = false;

            btnOK.Click += btnOKOnClick;
            btnCancel.Click += btnCancelOnClick;

            HorizontalPanel hpButton = new HorizontalPanel(2);
            hpButton.Fill(btnOK, 0);
            hpButton.Fill(btnCancel, 1);

            VerticalPanel vPanel = new VerticalPanel(2);
            vPanel.Fill(itbDataBaseName, 0);
            vPanel.Fill(hpButton, 1);
            Content = vPanel;

            itbDataBaseName.TextBoxContentChanged += TextBoxContentChangedOnClick;
            itbDataBaseName.SetFocus();
        }

        private void btnOKOnClick(object? sender, RoutedEventArgs args)
        {
            CloseResult = DialogCloseResult.OK;
            Close();
        }

        private void btnCancelOnClick(object? sender, RoutedEventArgs args)
        {
            CloseResult = DialogCloseResult.Cancel;
            Close();
        }

        // Only empty text disables OK. / OK недоступна только при пустом тексте.
        private void TextBoxContentChangedOnClick(object? sender, RoutedEventArgs e)
        {
            btnOK.IsEnabled = itbDataBaseName.GetText != string.Empty;
        }
    }
}
