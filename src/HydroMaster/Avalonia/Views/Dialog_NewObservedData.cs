/*
 * Asks for a new observation year and checks it against a list of years that already exist. OK
 * starts disabled and is enabled whenever the box holds any text. On click, the year is checked in
 * a fixed order: whether it parses, whether it is unique, and whether it lies between 1800 and the
 * current year. The first failed check produces an error message and keeps the dialog open. On
 * success the dialog closes with OK, and callers read GetNewYear.
 */
using System;
using System.Collections.Generic;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Zenravo.Common;
using Zenravo.Common.DataTypes;
using Zenravo.Common.UIControls;

namespace Zenravo.HydroMaster.Avalonia.Views
{
    /// <summary>
    /// Диалоговое окно: Ввод нового года наблюдения
    /// </summary>
    internal class Dialog_NewObservedData : WindowDLG
    {

        /// <summary>
        /// Re-parses the box text on every read, so all three checks and the caller see the text as
        /// it is at that moment.
        /// </summary>
        public LogicInteger GetNewYear
        {
            get { return Evaluations.GetLogicInteger(itbNewYearOfObservation.GetText); }
        }

        /// <summary>
        /// Unparseable text yields false here as well. The list is scanned linearly, so with years
        /// [1990, 2001] an input of 2001 returns false and 2002 returns true.
        /// </summary>
        public bool IsNewYearUnique
        {
            get
            {
                LogicInteger newYear = GetNewYear;
                bool isUnique = false;
                if (newYear.Flag)
                {
                    isUnique = true;

                    foreach (int year in _commonYearList)
                    {
                        if (newYear.Value == year)
                        {
                            isUnique = false;
                            break;
                        }
                    }
                }
                return isUnique;
            }
        }

        public bool IsNewYearCorrect
        {
            get
            {
                bool isCorrect = false;

                LogicInteger newYear = GetNewYear;
                if (newYear.Flag)
                {
                    DateTime now = DateTime.Now;
                    // Both bounds are inclusive, and the upper bound comes from the local clock at
                    // the time of the read: 1799 fails, 1800 passes, and the current year passes.
                    if (newYear.Value >= 1800 && newYear.Value <= now.Year)
                    {
                        isCorrect = true;
                    }
                }
                return isCorrect;
            }
        }


        private SomeButton btnOK = new SomeButton(DialogCloseResult.OK, string.Empty);
        private InputTextBox itbNewYearOfObservation = new InputTextBox(Resource.Text(Resource.Key.Dialog_NewObservedData_Content), string.Empty, 150);
        private List<int> _commonYearList = new List<int>();

        /// <summary>
        /// диалоговое окно: Ввод нового года наблюдения
        /// </summary>
        public Dialog_NewObservedData(List<int> Years)
        {
            Title = Resource.Text(Resource.Key.Dialog_NewObservedData_Title);
            // The caller's list reference is stored, not copied, so any later changes the caller
            // makes to it affect the uniqueness check.
            _commonYearList = Years;
            SomeButton btnCancel = new SomeButton(DialogCloseResult.Cancel, string.Empty);

            // The box starts empty, so OK stays disabled until the content-changed handler sees
            // some text.
            btnOK.IsEnabled = false;

            btnOK.Click += btnOKOnClick;
            btnCancel.Click += btnCancelOnClick;

            HorizontalPanel hpButton = new HorizontalPanel(2);
            hpButton.Fill(btnOK, 0);
            hpButton.Fill(btnCancel, 1);

            VerticalPanel vPanel = new VerticalPanel(2);
            vPanel.Fill(itbNewYearOfObservation, 0);
            vPanel.Fill(hpButton, 1);
            Content = vPanel;

            itbNewYearOfObservation.TextBoxContentChanged += TextBoxContentChangedOnClick;           
            itbNewYearOfObservation.SetFocus();
        }

        private async void btnOKOnClick(object sender, RoutedEventArgs args)
        {
            string strMessage = string.Empty;
            // The checks run in order, and only the first failure is reported. For example, a year
            // that already exists in the list gets the "already exists" message even if it is also
            // out of range.
            if (!GetNewYear.Flag)
            {
                strMessage = Resource.Text(Resource.Key.Message_UnableConvertValue);
            }else if(!IsNewYearUnique)
            {
                strMessage = Resource.Text(Resource.Key.Message_YearAlreadyExists);
            } else if (!IsNewYearCorrect)
            {
                strMessage = Resource.Text(Resource.Key.Message_IncorrectDate);
            }

            // An empty message means every check passed.
            if (strMessage == string.Empty)
            {
                CloseResult = DialogCloseResult.OK;
                Close();
            }else
            {
                MessageDLG msg = new MessageDLG(strMessage, Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Title_Error), Zenravo.Common.Resource.Text(Zenravo.Common.Resource.Key.Button_OK));
                // After the error message is shown, CloseResult is left unchanged and the window
                // stays open for another attempt.
                await msg.ShowDialog(this);
            }          
        }

        private void btnCancelOnClick(object? sender, RoutedEventArgs e)
        {
            CloseResult = DialogCloseResult.Cancel;
            Close();
        }

        private void TextBoxContentChangedOnClick(object? sender, RoutedEventArgs e)
        {
            // Only emptiness is tested here. Whitespace or non-numeric text still enables OK, and
            // parsing is deferred to the click handler.
            if (itbNewYearOfObservation.GetText == string.Empty)
            {
                btnOK.IsEnabled = false;
            }
            else
            {
                btnOK.IsEnabled = true;
            }
        }

    }
}
