using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using Avalonia.Media;
using System;
namespace Zenravo.Common.UIControls
{
	/// <summary>
	/// Builds DataGrid columns bound to a row property. The header is a TextBlock with the header
	/// text and ClipboardContentBinding is a Binding with the property path, by which the views
	/// find columns and cells.
	/// Создаёт колонки DataGrid, привязанные к свойству строки. Заголовок - TextBlock с текстом,
	/// ClipboardContentBinding - Binding с путём свойства: по ним окна находят колонки и ячейки.
	/// </summary>
	public static class DataGridColumnConstructor
	{
		public enum DataGridColumnType
		{
			Text,
			CheckBox,
			Template
		}

		// An empty weight text means Normal. / Пустой текст веса шрифта означает Normal.
		private static readonly IValueConverter fontWeightConverter =
			new FuncValueConverter<string, FontWeight>(s => Enum.TryParse(s, out FontWeight w) ? w : FontWeight.Normal);

		public static DataGridColumn GetColumn(DataGridColumnType ColumnType, string Header, string BindingPath, DataGridLength Width, double MinWidth, bool IsReadOnly = false)
		{
			return GetColumn(ColumnType, Header, BindingPath, string.Empty, string.Empty, string.Empty, string.Empty, Width, MinWidth, IsReadOnly);
		}

		/// <summary>
		/// A non-empty path binds the cell's Foreground, Background, tooltip and FontWeight of a
		/// Template column.
		/// Непустой путь привязывает цвет текста, фон, подсказку и вес шрифта ячейки Template.
		/// </summary>
		public static DataGridColumn GetColumn(DataGridColumnType ColumnType, string Header, string BindingPath, string ForegroundPath, string BackgroundPath, string ToolTipPath, string FontWeightPath, DataGridLength Width, double MinWidth, bool IsReadOnly = false)
		{
			DataGridColumn column;
			switch (ColumnType)
			{
				case DataGridColumnType.CheckBox:
					column = new DataGridCheckBoxColumn() { Binding = new Binding(BindingPath) };
					break;
				case DataGridColumnType.Template:
					column = new DataGridTemplateColumn()
					{
						CellTemplate = new FuncDataTemplate<object>((_, _) =>
						{
							TextBlock tb = new TextBlock() { VerticalAlignment = VerticalAlignment.Center, Padding = new Thickness(4, 0) };
							tb.Bind(TextBlock.TextProperty, new Binding(BindingPath));
							if (ForegroundPath != string.Empty) tb.Bind(TextBlock.ForegroundProperty, new Binding(ForegroundPath));
							if (BackgroundPath != string.Empty) tb.Bind(TextBlock.BackgroundProperty, new Binding(BackgroundPath));
							if (ToolTipPath != string.Empty) tb.Bind(ToolTip.TipProperty, new Binding(ToolTipPath));
							if (FontWeightPath != string.Empty) tb.Bind(TextBlock.FontWeightProperty, new Binding(FontWeightPath) { Converter = fontWeightConverter });
							return tb;
						}),
						CellEditingTemplate = new FuncDataTemplate<object>((_, _) =>
						{
							TextBox tbx = new TextBox();
							tbx.Bind(TextBox.TextProperty, new Binding(BindingPath) { Mode = BindingMode.TwoWay });
							return tbx;
						})
					};
					break;
				default:
					column = new DataGridTextColumn() { Binding = new Binding(BindingPath) };
					break;
			}
			column.Header = new TextBlock() { Text = Header };
			column.ClipboardContentBinding = new Binding(BindingPath);
			column.Width = Width;
			column.MinWidth = MinWidth;
			column.IsReadOnly = IsReadOnly;
			return column;
		}
	}
}
