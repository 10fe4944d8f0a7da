/*
 * A one-column Grid with quantity rows stacked from top to bottom; Fill puts each child in a given
 * row.
 */
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia;
using Microsoft.Win32;
namespace Zenravo.Common.UIControls
{
	public class VerticalPanel: Grid
	{
		public void Fill(Control element, int row)
		{
			Children.Add(element);
			SetRow(element, row); SetColumn(element, 0);
		}

		public VerticalPanel(int quantity)
		{
			RowDefinition[] rows = new RowDefinition[quantity];
			this.HorizontalAlignment = HorizontalAlignment.Stretch;
			this.Margin = new Thickness(5);
			ColumnDefinition columnDefinition = new ColumnDefinition();  columnDefinition.Width = GridLength.Auto;
			ColumnDefinitions.Add(columnDefinition);
			// Auto rows size to their content, so the panel grows with its children instead of
			// dividing the height.
			for(int i = 0; i < quantity; i++) { rows[i] = new RowDefinition(); rows[i].Height = GridLength.Auto;  RowDefinitions.Add(rows[i]); }
		}
	}
		
}
