/*
 * Pairs a left-aligned label with a right-aligned text box in one row and re-raises the box's text
 * changes as its own routed event. SetValues sets the header, starting text and width, and it can
 * be called again later.
 */
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Controls.Primitives;
using System;
namespace Zenravo.Common.UIControls
{
	public class InputTextBox: Grid
	{
		public void SetFocus()
		{
			textBox.Focus();
		}
		public void SetHeader(string Header)
		{ label.Content = Header; }
		public void SetValues(string header, string startvalue, double maxwidth)
		{	SetHeader(header);
			label.HorizontalAlignment = HorizontalAlignment.Left;
			textBox.Text = startvalue;
			textBox.HorizontalAlignment= HorizontalAlignment.Right;
			textBox.MaxWidth = maxwidth;
			// Setting MinWidth and MaxWidth to the same value fixes the text box width, for
			// example at 120 units whatever the column offers.
			textBox.MinWidth = maxwidth;
		}
		public void Enable(bool? toggle)
		{ if(toggle == true) textBox.IsEnabled = true; else textBox.IsEnabled = false; }

		private Label label = new Label();
		private TextBox textBox = new TextBox();
		public InputTextBox(string text, string textValue, double maxTextBoxWidth)
		{
			HorizontalAlignment = HorizontalAlignment.Stretch;
			Margin = new Thickness(3);
			SetValues(text, textValue, maxTextBoxWidth);
			RowDefinition rowDefinition = new RowDefinition(); rowDefinition.Height = GridLength.Auto;
			RowDefinitions.Add(rowDefinition);
			ColumnDefinition columnlabelDefinition = new ColumnDefinition(); columnlabelDefinition.Width = new GridLength(0, GridUnitType.Auto);
			ColumnDefinitions.Add(columnlabelDefinition);
			// The text box column is star-sized and takes the width that the Auto label column
			// leaves over.
			ColumnDefinition columntextboxDefinition = new ColumnDefinition(); columntextboxDefinition.Width = new GridLength(maxTextBoxWidth, GridUnitType.Star);
			ColumnDefinitions.Add(columntextboxDefinition);
			Children.Add(label);
			SetRow(label, 0); SetColumn(label, 0);
			Children.Add(textBox);
			SetRow(textBox, 0); SetColumn(textBox, 1);
			textBox.TextChanged += OnTextChanged;
			TextBoxContentChanged += OnTextBoxContentChanged;
		}
		public static readonly RoutedEvent<RoutedEventArgs> TextBoxContentChangedEvent =
		RoutedEvent.Register<FramedRadioButton, RoutedEventArgs>(
		"TextBoxContentChanged",
		RoutingStrategies.Direct);

/// <summary>
/// Handlers are stored on the routed event, which uses Direct routing, so only handlers attached to
/// this control receive it.
/// </summary>
public event EventHandler<RoutedEventArgs> TextBoxContentChanged
{
	add { AddHandler(TextBoxContentChangedEvent, value); }
	remove { RemoveHandler(TextBoxContentChangedEvent, value); }
}
		public void OnTextChanged(object sender, RoutedEventArgs args)
		{ RoutedEventArgs eventArgs = new RoutedEventArgs() { RoutedEvent = TextBoxContentChangedEvent };
			RaiseEvent(eventArgs);
		}
		/// <summary>
		/// Returns an empty string instead of null, so callers need no null check.
		/// </summary>
		public string GetText => textBox.Text == null? string.Empty:textBox.Text;
		public void SetText(string Text)
		{ textBox.Text = Text;}
		public void OnTextBoxContentChanged(object sender, RoutedEventArgs args)
		{
		}
	}
}
