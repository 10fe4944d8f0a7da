using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Zenravo.Common.UIControls;

namespace Zenravo.HydroMaster.Avalonia.Views
{
    /// <summary>
    /// A window with one table above a Close button, at most 90 percent of the primary screen;
    /// the base of the data line count and correlation matrix dialogs.
    /// Окно с таблицей над кнопкой закрытия, не более 90 процентов основного экрана; основа
    /// диалогов количества данных и матрицы корреляции.
    /// </summary>
    internal class Dialog_DataGridClose : WindowDLG
    {
        protected const double MIN_COLUMN_WIDTH = 65.0;
        protected readonly DataGrid dgTable = new DataGrid();

        protected Dialog_DataGridClose(string Title)
        {
            this.Title = Title;

            dgTable.Margin = new global::Avalonia.Thickness(5);
            dgTable.HorizontalAlignment = HorizontalAlignment.Center;
            dgTable.VerticalAlignment = VerticalAlignment.Top;
            dgTable.AutoGenerateColumns = false;
            dgTable.GridLinesVisibility = DataGridGridLinesVisibility.All;
            dgTable.HorizontalScrollBarVisibility = global::Avalonia.Controls.Primitives.ScrollBarVisibility.Auto;
            dgTable.VerticalScrollBarVisibility = global::Avalonia.Controls.Primitives.ScrollBarVisibility.Auto;
            dgTable.CanUserReorderColumns = false;
            dgTable.CanUserResizeColumns = true;
            dgTable.CanUserSortColumns = true;

            SomeButton btnClose = new SomeButton(DialogCloseResult.Close, string.Empty);
            btnClose.Click += btnCloseOnClick;

            // Table on top, Close button below. / Таблица сверху, кнопка закрытия снизу.
            ConfiguredGrid octContent = new ConfiguredGrid(1, 2);
            octContent.SetRowHeight(0, new GridLength(1, GridUnitType.Star));
            octContent.SetRowHeight(1, GridLength.Auto);
            octContent.Fill(dgTable, 0, 0);
            octContent.Fill(btnClose, 0, 1);

            // At most 90 percent of the primary screen. / Не более 90 процентов основного экрана.
            if (Screens.Primary != null)
            {
                MaxHeight = Screens.Primary.WorkingArea.Height / Screens.Primary.Scaling * 0.9;
                MaxWidth = Screens.Primary.WorkingArea.Width / Screens.Primary.Scaling * 0.9;
            }
            Content = octContent;
        }

        private void btnCloseOnClick(object? sender, RoutedEventArgs args)
        {
            CloseResult = DialogCloseResult.Close;
            Close();
        }
    }
}
