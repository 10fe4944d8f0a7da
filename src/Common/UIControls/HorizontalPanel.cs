/*
 * A one-row Grid whose columns share the width equally; callers place each child with Fill by its
 * column index.
 */
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia;
using Microsoft.Win32;
namespace Zenravo.Common.UIControls
{
	public class HorizontalPanel: Grid
	{
		public void Fill(Control element, int column)
		{
			Children.Add(element);
			SetRow(element, 0); SetColumn(element, column);
		}

		public HorizontalPanel(int quantity)
		{
			ColumnDefinition[] columns = new ColumnDefinition[quantity];
			this.HorizontalAlignment = HorizontalAlignment.Stretch;
			this.Margin = new Thickness(5);
			RowDefinition rowDefinition = new RowDefinition(); rowDefinition.Height = GridLength.Auto;
			RowDefinitions.Add(rowDefinition);
			// Each column gets one star, so with quantity 3 every column takes a third of the
			// panel width.
			for(int i = 0; i < quantity; i++ ) { columns[i] = new ColumnDefinition(); columns[i].Width = new GridLength(1, GridUnitType.Star); ColumnDefinitions.Add(columns[i]); }
		}
	}

}
