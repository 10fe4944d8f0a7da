/*
 * Asks whether to use all posts or only the selected ones, and shows each option with its count.
 * GetSelectedIndex returns the chosen radio position: 0 for all, 1 for selected. The two counts
 * decide the default choice, which options can be picked and whether OK is enabled.
 */
using Avalonia.Interactivity;
using Zenravo.Common.UIControls;

namespace Zenravo.HydroMaster.Avalonia.Views
{


	internal class Dialog_SelectPost : WindowDLG
	{
		private FramedRadioButton frbPostType = null;

		public int GetSelectedIndex => frbPostType.GetSelectedIndex;

		public Dialog_SelectPost(int AllPostCount, int SelectedPostCount)
		{
			Title = Resource.Text(Resource.Key.Dialog_SelectPost_Title);
			SomeButton btnOK = new SomeButton(DialogCloseResult.OK, string.Empty);
			SomeButton btnCancel = new SomeButton(DialogCloseResult.Cancel, string.Empty);
			btnOK.Click += btnOKOnClick;
			btnCancel.Click += btnCancelOnClick;
			string allPostsText = Resource.Text(Resource.Key.Dialog_SelectPost_AllPosts) + Resource.Text(Resource.Key.Dialog_SelectPost_TotalStart) + AllPostCount + Resource.Text(Resource.Key.Dialog_SelectPost_TotalEnd);
			string selectedPostsText = Resource.Text(Resource.Key.Dialog_SelectPost_SelectedPosts) + Resource.Text(Resource.Key.Dialog_SelectPost_TotalStart) + SelectedPostCount + Resource.Text(Resource.Key.Dialog_SelectPost_TotalEnd);
			// A positive selected count overrides the all-posts default. Counts 10 and 3 preselect
			// 1, 10 and 0 preselect 0, and 0 and 0 leave -1 with OK disabled.
			int selectedIndex = -1;
			if (AllPostCount > 0)
			{
				selectedIndex = 0;
			}

			if (SelectedPostCount > 0)
			{
				selectedIndex = 1;
			}

			if (SelectedPostCount <= 0 && AllPostCount <= 0)
			{
				btnOK.IsEnabled = false;
			}

			frbPostType = new FramedRadioButton(Resource.Text(Resource.Key.Dialog_SelectPost_Header), new string[2] { allPostsText, selectedPostsText }, selectedIndex, "SelectPost", true);
			// Options with a zero count are disabled, so an empty set cannot be picked.
			if (SelectedPostCount <= 0)
			{
				frbPostType.Disable(1);
			}

			if (AllPostCount <= 0)
			{
				frbPostType.Disable(0);
			}

			HorizontalPanel buttonPanel = new HorizontalPanel(2);
			buttonPanel.Fill(btnOK, 0);
			buttonPanel.Fill(btnCancel, 1);
			VerticalPanel mainPanel = new VerticalPanel(2);
			mainPanel.Fill(frbPostType, 0);
			mainPanel.Fill(buttonPanel, 1);
			base.Content = mainPanel;
		}

		private void btnCancelOnClick(object? sender, RoutedEventArgs args)
		{
			base.CloseResult = DialogCloseResult.Cancel;
			Close();
		}

		private void btnOKOnClick(object? sender, RoutedEventArgs args)
		{
			base.CloseResult = DialogCloseResult.OK;
			Close();
		}
	}


}
