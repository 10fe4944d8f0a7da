/*
 * Lets the user pick a river type from radio buttons built from HydroDictionaries.RiverType in
 * enumeration order. Each label shows the key and its localized text. GetSelectedRiverTypeIndex
 * returns the zero-based button position, not the dictionary key.
 */
using Avalonia.Interactivity;
using Zenravo.Common.UIControls;
using System.Collections.Generic;

namespace Zenravo.HydroMaster.Avalonia.Views
{


	internal class Dialog_SelectRiverType : WindowDLG
	{
		private FramedRadioButton frbRiverTypes = null;

		public int GetSelectedRiverTypeIndex => frbRiverTypes.GetSelectedIndex;

		public Dialog_SelectRiverType(int CurrentType)
		{
			Title = Resource.Text(Resource.Key.Dialog_SelectRiverType_Title);
			string[] riverTypes = new string[HydroDictionaries.RiverType.Count];
			int index = 0;
			foreach (KeyValuePair<int, Resource.Key> item in HydroDictionaries.RiverType)
			{
				riverTypes[index] = item.Key.ToString() + "  " + Resource.Text(item.Value);
				index++;
			}

			// Treats CurrentType as one-based. For example, 3 selects the third button, while 0 or
			// a value past the end falls back to the first button.
			CurrentType--;
			if (CurrentType < 0 || CurrentType >= riverTypes.Length)
			{
				CurrentType = 0;
			}

			frbRiverTypes = new FramedRadioButton(Resource.Text(Resource.Key.Dialog_SelectRiverType_Header), riverTypes, CurrentType, "RiverTypes", true);
			SomeButton btnOK = new SomeButton(DialogCloseResult.OK, string.Empty);
			SomeButton btnCancel = new SomeButton(DialogCloseResult.Cancel, string.Empty);
			btnOK.Click += btnOKOnClick;
			btnCancel.Click += btnCancelOnClick;
			HorizontalPanel buttonPanel = new HorizontalPanel(2);
			buttonPanel.Fill(btnOK, 0);
			buttonPanel.Fill(btnCancel, 1);
			VerticalPanel mainPanel = new VerticalPanel(2);
			mainPanel.Fill(frbRiverTypes, 0);
			mainPanel.Fill(buttonPanel, 1);
			base.Content = mainPanel;
		}

		private void btnOKOnClick(object? sender, RoutedEventArgs args)
		{
			base.CloseResult = DialogCloseResult.OK;
			Close();
		}

		private void btnCancelOnClick(object? sender, RoutedEventArgs args)
		{
			base.CloseResult = DialogCloseResult.Cancel;
			Close();
		}
	}


}
