/*
 * Shows the child rivers and child posts of one river in two tabs. Each tab holds a grid of code
 * and name, or only a message when its list is empty. The constructor copies each River and
 * HydroPost into a small ChildrenRiver or ChildrenPost row that holds just a code and a name, and
 * binds those collections to DataGrids. Widths given by the caller set the minimum width of each
 * name column after the code column's width is taken off. The window has a single OK button, which
 * records OK and closes.
 */
using Avalonia.Controls;
using Avalonia.Layout;
using Zenravo.Common.UIControls;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Zenravo.HydroMaster.Avalonia.Views
{
    /// <summary>
    /// Row object for the child-river grid; its Code and RiverName property names are the names
    /// given to the two columns.
    /// </summary>
    internal class ChildrenRiver 
    {
        public string Code { get; set; }
        public string RiverName { get; set; }

        public ChildrenRiver(string Code, string RiverName)
        {
            this.Code = Code;
            this.RiverName = RiverName;
        }
    }

    /// <summary>
    /// Row object for the child-post grid, matched to its columns by the names Code and PostName.
    /// </summary>
    internal class ChildrenPost 
    {
        public string Code { get; set; }
        public string PostName { get; set; }

        public ChildrenPost(string Code, string PostName)
        {
            this.Code = Code;
            this.PostName = PostName;
        }
    }

    internal class Dialog_RiverLinks : WindowDLG
    {
        private const double MIN_COLUMN_WIDTH = 65;
        /// <summary>
        /// Both row lists are filled once in the constructor and are not changed afterwards within
        /// this class.
        /// </summary>
        public ObservableCollection<ChildrenRiver> ChildrenRiverList { get; }    
        private ObservableCollection<ChildrenPost> ChildrenPostList { get; }

        /// <summary>
        /// CurrentRiver, ChildrenRivers and ChildrenPosts must not be null, since their members are
        /// read and the lists are enumerated directly. RiverMinWidth and PostMinWidth are widths
        /// from which the code column's width is subtracted.
        /// </summary>
        public Dialog_RiverLinks(River CurrentRiver,
                              List<River> ChildrenRivers,
                              List<HydroPost> ChildrenPosts,
                              double RiverMinWidth, double PostMinWidth)
        {
            Title = Resource.Text(Resource.Key.Dialog_RiverLinks_Title);

            TabControl tabcLinks = new TabControl();

            TabItem tabChildrenRivers = new TabItem();
            tabChildrenRivers.Header = Resource.Text(Resource.Key.Dialog_RiverLinks_ChildrenRiversHeader);
            
            ChildrenRiverList = new ObservableCollection<ChildrenRiver>();

            // Only Code and Name are copied, so later reassignments on the River objects do not
            // show in the grid.
            foreach (River ChildRiver in ChildrenRivers)
            {
                ChildrenRiverList.Add(new ChildrenRiver(ChildRiver.Code, ChildRiver.Name));
            }

            DataGrid datagridChildrenRivers = new DataGrid
            {
                Name = "ChildrenRivers",
                AutoGenerateColumns = false,
                GridLinesVisibility = DataGridGridLinesVisibility.All,
                CanUserReorderColumns = false,
                CanUserResizeColumns = true,
                CanUserSortColumns = true,
                ItemsSource = ChildrenRiverList
            };

            DataGridColumn dgcCodeChildrenRivers = DataGridColumnConstructor.GetColumn
            (
                DataGridColumnConstructor.DataGridColumnType.Text,
                Resource.Text(Resource.Key.DataGrid_Title_Code),
                "Code",
                global::Avalonia.Controls.DataGridLength.Auto,
                MIN_COLUMN_WIDTH,
                true
            );

            // The name column's minimum is what remains after taking off the code column's
            // ActualWidth. For example, 200 with a code column of 80 leaves 120.
            RiverMinWidth -= dgcCodeChildrenRivers.ActualWidth;

            // A result of zero or less, such as 200 - 250 = -50, falls back to MIN_COLUMN_WIDTH,
            // which is 65.
            if (RiverMinWidth <= 0) { RiverMinWidth = MIN_COLUMN_WIDTH; }

            DataGridColumn dgcRiverNameChildrenRivers = DataGridColumnConstructor.GetColumn
            (
                DataGridColumnConstructor.DataGridColumnType.Text,
                Resource.Text(Resource.Key.DataGrid_Title_RiverName),
                "RiverName",
                global::Avalonia.Controls.DataGridLength.Auto,
                RiverMinWidth,
                true
            );

            datagridChildrenRivers.Columns.Add(dgcCodeChildrenRivers);
            datagridChildrenRivers.Columns.Add(dgcRiverNameChildrenRivers);
                        
            datagridChildrenRivers.HorizontalAlignment = HorizontalAlignment.Stretch;

            // Panel row count: 2 for the grid plus the message, dropping to 1 when there are no
            // child rivers.
            int count = 2;

            TextBlock twbChildrenRivers = new TextBlock
            {
                Margin = new global::Avalonia.Thickness(10)
            };

            if (ChildrenRiverList.Count > 0)
            {
                twbChildrenRivers.Text = Resource.Text(Resource.Key.Dialog_RiverLinks_ChildrenRiversCount) + ChildrenRiverList.Count.ToString();
            }
            else
            {
                twbChildrenRivers.Text = Resource.Text(Resource.Key.Dialog_RiverLinks_NoChildrenRivers);
                count = 1;            
            }           

            VerticalPanel vertpanChildrenRivers = new VerticalPanel(count);

            // i is the next free panel row. The message goes to row 1 after the grid, or to row 0
            // when the grid is left out. For an empty list, the grid is built but never placed.
            int i = 0;

            if (ChildrenRiverList.Count > 0)
            {
                vertpanChildrenRivers.Fill(datagridChildrenRivers, i);
                i += 1;
            }

            vertpanChildrenRivers.Fill(twbChildrenRivers, i);

            tabChildrenRivers.Content = vertpanChildrenRivers;



            TabItem tabChildrenPosts = new TabItem();
            tabChildrenPosts.Header = Resource.Text(Resource.Key.Dialog_RiverLinks_ChildrenPostsHeader);

            ChildrenPostList = new ObservableCollection<ChildrenPost>();

            foreach (HydroPost ChildPost in ChildrenPosts)
            {
                ChildrenPostList.Add(new ChildrenPost(ChildPost.Code, ChildPost.PostName));
            }

            DataGrid datagridChildrenPosts = new DataGrid
            {
                ItemsSource = ChildrenPostList,
                Name = "ChildrenPosts",
                AutoGenerateColumns = false,
                GridLinesVisibility = DataGridGridLinesVisibility.All,
                CanUserReorderColumns = false,
                CanUserResizeColumns = true,
                CanUserSortColumns = true,
            };

            DataGridColumn dgcCodeChildrenPosts = DataGridColumnConstructor.GetColumn
            (
                DataGridColumnConstructor.DataGridColumnType.Text,
                Resource.Text(Resource.Key.DataGrid_Title_Code),
                "Code",
                global::Avalonia.Controls.DataGridLength.Auto,
                MIN_COLUMN_WIDTH,
                true
            );

            // Same rule as for rivers: subtract the code column's width, and fall back to 65 when
            // nothing is left.
            PostMinWidth -= dgcCodeChildrenPosts.ActualWidth;

            if (PostMinWidth <= 0) { PostMinWidth = MIN_COLUMN_WIDTH; }

            DataGridColumn dgcPostNameChildrenPosts = DataGridColumnConstructor.GetColumn
            (
                DataGridColumnConstructor.DataGridColumnType.Text,
                Resource.Text(Resource.Key.DataGrid_Title_PostName),
                "PostName",
                global::Avalonia.Controls.DataGridLength.Auto,
                PostMinWidth,
                true
            );

            datagridChildrenPosts.Columns.Add(dgcCodeChildrenPosts);
            datagridChildrenPosts.Columns.Add(dgcPostNameChildrenPosts);

            // count is reset here because the river tab may have lowered it to 1.
            count = 2;

            TextBlock twbChildrenPosts = new TextBlock
            {
                Margin = new global::Avalonia.Thickness(10)
            };

            if (ChildrenPostList.Count > 0)
            {
                twbChildrenPosts.Text = Resource.Text(Resource.Key.Dialog_RiverLinks_ChildrenPostsCount) + ChildrenPostList.Count.ToString();
            }
            else
            {
                twbChildrenPosts.Text = Resource.Text(Resource.Key.Dialog_RiverLinks_NoChildrenPosts);
                count = 1;
            }

            VerticalPanel vertpanChildrenPosts = new VerticalPanel(count);

            // i is reset for the same reason before the post tab's controls are placed.
            i = 0;

            if (ChildrenPostList.Count > 0)
            {
                vertpanChildrenPosts.Fill(datagridChildrenPosts, i);
                i += 1;
            }

            vertpanChildrenPosts.Fill(twbChildrenPosts, i);

            tabChildrenPosts.Content = vertpanChildrenPosts;

            tabcLinks.Margin = new global::Avalonia.Thickness(10);
            tabcLinks.Items.Add(tabChildrenRivers); 
            tabcLinks.Items.Add(tabChildrenPosts);

            GroupBox gbMain = new GroupBox();
            // The group header joins the resource text, the river code, a separator and the river
            // name.
            gbMain.Header = Resource.Text(Resource.Key.Dialog_RiverLinks_RiverName) + CurrentRiver.Code + " | " + CurrentRiver.Name;
            gbMain.Content = tabcLinks;


            SomeButton btnOK = new SomeButton(DialogCloseResult.OK);
            btnOK.Click += btnOKOnClick;

            // There is only an OK button and no cancel path, so CloseResult is OK whenever this
            // button closes the window.
            HorizontalPanel horpanButtons = new HorizontalPanel(1);
            horpanButtons.Fill(btnOK, 0);

            VerticalPanel vertpanMainLayout = new VerticalPanel(2);
            vertpanMainLayout.Fill(gbMain, 0);
            vertpanMainLayout.Fill(horpanButtons, 1);

            Content = vertpanMainLayout;
        }

        private void btnOKOnClick(object sender, global::Avalonia.Interactivity.RoutedEventArgs args)
        {
            this.CloseResult = DialogCloseResult.OK;
            this.Close();
        }
    }
}
