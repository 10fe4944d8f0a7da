/*
 * Shows a warning that names a database and asks the user to answer Yes, No or Cancel. Each
 * button's click handler stores the matching DialogCloseResult in CloseResult and then closes the
 * window, so the caller reads CloseResult once the dialog is gone.
 */
using System;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Zenravo.Common.UIControls;
using Zenravo.HydroMaster.Avalonia;

namespace Zenravo.HydroMaster.Avalonia.Views
{
    // Добавлен 21 сентября 2025г. перенесен из проекта для Windows
    internal class Dialog_SaveConfirm : WindowDLG
    {
        // Конструктор
        public Dialog_SaveConfirm(string DataBaseName)
        {
            // The title uses the resource table from Zenravo.Common, while the labels use this
            // project's own Resource class.
            this.Title = Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Title_Warning);
            // The database name is placed between two resource strings, so the label reads the
            // first piece, then the name, then the second piece. An empty name simply joins the
            // two pieces.
            Label lbl1 = new Label() { Content = Resource.Text(Resource.Key.Dialog_Confirm_Content1) + DataBaseName + Resource.Text(Resource.Key.Dialog_Confirm_Content2) };
            Label lbl2 = new Label() { Content = Resource.Text(Resource.Key.Dialog_Confirm_Content3) };

            SomeButton btnYes = new SomeButton(DialogCloseResult.Yes, String.Empty);
            SomeButton btnNo = new SomeButton(DialogCloseResult.No, String.Empty);
            SomeButton btnCancel = new SomeButton(DialogCloseResult.Cancel, String.Empty);

            btnYes.Click += new EventHandler<RoutedEventArgs>(btnYesOnClick);
            btnNo.Click += new EventHandler<RoutedEventArgs>(btnNoOnClick);
            btnCancel.Click += new EventHandler<RoutedEventArgs>(btnCancelOnClick);

            // The slot count passed to the panel matches the three Fill calls at positions 0, 1
            // and 2.
            HorizontalPanel pnlButtons = new HorizontalPanel(3);
            pnlButtons.Fill(btnYes, 0);
            pnlButtons.Fill(btnNo, 1);
            pnlButtons.Fill(btnCancel, 2);

            VerticalPanel pnlAll = new VerticalPanel(3);

            pnlAll.Fill(lbl1, 0);
            pnlAll.Fill(lbl2, 1);
            pnlAll.Fill(pnlButtons, 2);

            this.Content = pnlAll;
        }

        private void btnYesOnClick(object sender, RoutedEventArgs args)
        {
            // CloseResult is set before Close so the result is already in place when the window
            // closes.
            this.CloseResult = DialogCloseResult.Yes;
            this.Close();
        }

        private void btnNoOnClick(object sender, RoutedEventArgs args)
        {
            this.CloseResult = DialogCloseResult.No;
            this.Close();
        }

        private void btnCancelOnClick(object sender, RoutedEventArgs args)
        {
            this.CloseResult = DialogCloseResult.Cancel;
            this.Close();
        }
    }
}
