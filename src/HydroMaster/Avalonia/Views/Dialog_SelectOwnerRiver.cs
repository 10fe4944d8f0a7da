/*
 * Builds a dialog that lets the user pick an owner river from a combo box. The first row means "no
 * owner", and the other rows come from the given river list, which is sorted in place, filtered to
 * 9-character codes and deduplicated. Codes and OwnerRiverList are filled in step, so a combo
 * index maps straight to a code in GetSelectedRiverCode. OK is enabled only when a row is selected
 * that is not the current river's row; the constructor sets this once and the selection handler
 * keeps it updated.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Zenravo.Common.UIControls;
using System.Collections.Generic;

namespace Zenravo.HydroMaster.Avalonia.Views
{


	internal class Dialog_SelectOwnerRiver : WindowDLG
	{
		private ComboBox cbOwnerRivers;

		/// <summary>
		/// Holds the code for each combo row; row 0 holds an empty string for the no-owner entry.
		/// </summary>
		private List<string> Codes = new List<string>();

		private List<string> OwnerRiverList = new List<string>();

		private SomeButton btnOK = new SomeButton(DialogCloseResult.OK, string.Empty);

		/// <summary>
		/// Holds the row of CurrentRiverCode, or -1 if it is not listed; OK is disabled while that
		/// row is selected.
		/// </summary>
		private int CurrentRiverIndex = -1;

		public string GetSelectedRiverCode
		{
			get
			{
				string result = string.Empty;
				// Returns an empty string when nothing is selected (index -1).
				if (cbOwnerRivers.SelectedIndex >= 0 && cbOwnerRivers.SelectedIndex < Codes.Count)
				{
					result = Codes[cbOwnerRivers.SelectedIndex];
				}

				return result;
			}
		}

		public Dialog_SelectOwnerRiver(List<River> CommonRiverList, string SelectedRiverCode, string CurrentRiverCode, double MinWidth)
		{
			Title = Resource.Text(Resource.Key.Dialog_SelectOwnerRiver_Title);
			Codes.Add(string.Empty);
			OwnerRiverList.Add(Resource.Text(Resource.Key.Dialog_SelectOwnerRiver_NoOwner));
			// Starts at 1 because row 0 is the no-owner entry, and grows only when a code is
			// added, so it always equals the new code's position in Codes.
			int index = 1;
			int selectedIndex = -1;
			CommonRiverList.Sort();
			foreach (River item in CommonRiverList)
			{
				// Keeps only the first occurrence, in sorted order, of each 9-character code.
				if (item.Code.Length == 9 && !Codes.Contains(item.Code))
				{
					Codes.Add(item.Code);
					if (item.Code == SelectedRiverCode)
					{
						selectedIndex = index;
					}

					if (item.Code == CurrentRiverCode)
					{
						CurrentRiverIndex = index;
					}

					OwnerRiverList.Add(item.Code + " | " + item.Name);
					index++;
				}
			}

			cbOwnerRivers = new ComboBox();
			cbOwnerRivers.MinWidth = MinWidth;
			foreach (string ownerRiver in OwnerRiverList)
			{
				cbOwnerRivers.Items.Add(ownerRiver);
			}

			// Stays -1 unless a listed code matches SelectedRiverCode, so the no-owner row is
			// never preselected.
			cbOwnerRivers.SelectedIndex = selectedIndex;
			if (selectedIndex < 0)
			{
				btnOK.IsEnabled = false;
			}
			else if (selectedIndex == CurrentRiverIndex)
			{
				btnOK.IsEnabled = false;
			}
			else
			{
				btnOK.IsEnabled = true;
			}

			cbOwnerRivers.SelectionChanged += OnOwnerRiversSelectionChanged;
			GroupBox content = new GroupBox
			{
				Header = Resource.Text(Resource.Key.Dialog_SelectOwnerRiver_Header),
				Content = cbOwnerRivers
			};
			SomeButton btnCancel = new SomeButton(DialogCloseResult.Cancel, string.Empty);
			btnOK.Click += btnOKOnClick;
			btnCancel.Click += btnCancelOnClick;
			HorizontalPanel buttonPanel = new HorizontalPanel(2);
			buttonPanel.Fill(btnOK, 0);
			buttonPanel.Fill(btnCancel, 1);
			VerticalPanel mainPanel = new VerticalPanel(2);
			mainPanel.Fill(content, 0);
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

		private void OnOwnerRiversSelectionChanged(object? sender, RoutedEventArgs args)
		{
			if (cbOwnerRivers.SelectedIndex < 0)
			{
				btnOK.IsEnabled = false;
			}
			else if (cbOwnerRivers.SelectedIndex == CurrentRiverIndex)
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
