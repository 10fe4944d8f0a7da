/*
 * Lets the user pick one note type from the HydroDataNote dictionary, shown as a framed radio
 * group. The choice is reported as the position of the chosen button, and OK and Cancel store the
 * matching CloseResult and close the window.
 */
using System;
using System.Collections.Generic;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Zenravo.Common.UIControls;
using Zenravo.HydroMaster.Avalonia;

namespace Zenravo.HydroMaster.Avalonia.Views
{
    // Добавлен 21 сентября 2025г. перенесен из проекта для Windows
    internal class Dialog_SelectNote : WindowDLG
    {


        // Возвращает индекс выбранного типа примечания
        public int GetSelectedNoteIndex
        {
            get
            {
                // This is the position in the dictionary's enumeration order, not the note's key.
                // For example, if the keys enumerate as 3, 7, 9, choosing 7 returns 1.
                return frbNotes.GetSelectedIndex;
            }
        }

        // Выбор примечания для гидрологической информации
        private FramedRadioButton frbNotes;


        // Конструктор
        public Dialog_SelectNote(int CurrentNote)
        {

            this.Title = Resource.Text(Resource.Key.Dialog_SelectNote_Title);

            // The caption array is sized from the dictionary count, so there is one radio button
            // per entry.
            string[] sItems = new string[HydroDictionaries.HydroDataNote.Count];

            int i = 0;
            int Item = 0;
            // Each caption is the numeric key, two spaces and the resource text. The position of
            // the key equal to CurrentNote is kept in Item; if no key matches, Item stays 0 and
            // the first entry is preselected.
            foreach (KeyValuePair<int, Resource.Key> kvp in HydroDictionaries.HydroDataNote)
            {
                sItems[i] = kvp.Key.ToString() + "  " + Resource.Text(kvp.Value);

                if (kvp.Key == CurrentNote)
                {
                    Item = i;
                }

                i++;
            }


            frbNotes = new FramedRadioButton(Resource.Text(Resource.Key.Dialog_SelectNote_Header), sItems, Item, "Notes", true);




            SomeButton btnOK = new SomeButton(DialogCloseResult.OK, string.Empty);
            SomeButton btnCancel = new SomeButton(DialogCloseResult.Cancel, string.Empty);
            btnOK.Click += new EventHandler<RoutedEventArgs>(btnOKOnClick);
            btnCancel.Click += new EventHandler<RoutedEventArgs>(btnCancelOnClick);

            HorizontalPanel pnlButtons = new HorizontalPanel(2);
            pnlButtons.Fill(btnOK, 0);
            pnlButtons.Fill(btnCancel, 1);


            VerticalPanel pnlFields = new VerticalPanel(2);
            pnlFields.Fill(frbNotes, 0);
            pnlFields.Fill(pnlButtons, 1);



            this.Content = pnlFields;
      


        }


        private void btnOKOnClick(object sender, RoutedEventArgs args)
        {
            this.CloseResult = DialogCloseResult.OK;
            this.Close();
        }


        private void btnCancelOnClick(object sender, RoutedEventArgs args)
        {
            this.CloseResult = DialogCloseResult.Cancel;
            this.Close();
        }


    }

}
