using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Interactivity;
using System;
using System.Collections.Generic;
namespace Zenravo.Common.UIControls
{
	/// <summary>
	/// A group of radio buttons, one per item. Framed: stacked in a frame with the header;
	/// otherwise left without a parent, so that the caller places them through GetRadioButton.
	/// Группа радиокнопок, по одной на элемент. Framed: кнопки в рамке с заголовком; иначе
	/// кнопки без родителя, и вызывающий размещает их сам через GetRadioButton.
	/// </summary>
	public class FramedRadioButton: GroupBox
	{
		public static readonly StyledProperty<int> ActualSelectedRadioButtonIndexProperty =
			AvaloniaProperty.Register<FramedRadioButton, int>(nameof(ActualSelectedRadioButtonIndex), -1, defaultBindingMode: BindingMode.TwoWay);

		public int ActualSelectedRadioButtonIndex
		{
			get => GetValue(ActualSelectedRadioButtonIndexProperty);
			set => SetValue(ActualSelectedRadioButtonIndexProperty, value);
		}

		/// <summary>
		/// Raised after a user click has changed the selection, never by SetSelectedIndex.
		/// Возникает после щелчка пользователя, но не при вызове SetSelectedIndex.
		/// </summary>
		public static readonly RoutedEvent<RoutedEventArgs> AnyRadioButtonClickEvent =
		RoutedEvent.Register<FramedRadioButton, RoutedEventArgs>(
		"AnyRadioButtonClick",
		RoutingStrategies.Direct);

		public event EventHandler<RoutedEventArgs> AnyRadioButtonClick
		{
			add { AddHandler(AnyRadioButtonClickEvent, value); }
			remove { RemoveHandler(AnyRadioButtonClickEvent, value); }
		}

		private readonly List<RadioButton> radioButtons = new List<RadioButton>();
		private int lastUserSelectedIndex = -1;

		public int RadioButtonCount => radioButtons.Count;
		public int GetSelectedIndex => radioButtons.FindIndex(rb => rb.IsChecked == true);
		public RadioButton GetRadioButton(int Index) => radioButtons[Index];
		public void Enable(int Index) { radioButtons[Index].IsEnabled = true; }
		public void Disable(int Index) { radioButtons[Index].IsEnabled = false; }

		/// <summary>
		/// Checks that button and clears the others; -1 or an index out of range clears all.
		/// Отмечает кнопку и снимает остальные; -1 или индекс вне диапазона снимает все.
		/// </summary>
		public void SetSelectedIndex(int Index)
		{
			for (int i = 0; i < radioButtons.Count; i++)
			{
				radioButtons[i].IsChecked = i == Index;
			}
			SetCurrentValue(ActualSelectedRadioButtonIndexProperty, GetSelectedIndex);
		}

		/// <summary>
		/// Binds Property of button Index (-1 = every button) to Path of the data context.
		/// Привязывает Property кнопки Index (-1 = всех кнопок) к Path контекста данных.
		/// </summary>
		public void SetBind(string Path, AvaloniaProperty Property, BindingMode Mode, int Index)
		{
			for (int i = 0; i < radioButtons.Count; i++)
			{
				if (Index < 0 || Index == i)
				{
					radioButtons[i].Bind(Property, new Binding(Path) { Mode = Mode });
				}
			}
		}

		/// <summary>
		/// A checked button that became disabled is cleared; with nothing checked, the last
		/// button chosen by the user is checked again once it is enabled.
		/// Снимает отметку с отключённой кнопки; если ничего не отмечено, снова отмечает кнопку,
		/// выбранную пользователем последней, когда она доступна.
		/// </summary>
		public void CheckSelectAccordance()
		{
			int _index = GetSelectedIndex;
			if (_index >= 0 && !radioButtons[_index].IsEnabled)
			{
				_index = -1;
			}
			if (_index < 0 && lastUserSelectedIndex >= 0 && lastUserSelectedIndex < radioButtons.Count
				&& radioButtons[lastUserSelectedIndex].IsEnabled)
			{
				_index = lastUserSelectedIndex;
			}
			SetSelectedIndex(_index);
		}

		protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
		{
			base.OnPropertyChanged(change);
			if (change.Property == ActualSelectedRadioButtonIndexProperty && GetSelectedIndex != ActualSelectedRadioButtonIndex)
			{
				SetSelectedIndex(ActualSelectedRadioButtonIndex);
			}
		}

		private void OnRadioButtonClick(object sender, RoutedEventArgs e)
		{
			SetSelectedIndex(radioButtons.IndexOf((RadioButton)sender));
			lastUserSelectedIndex = GetSelectedIndex;
			RaiseEvent(new RoutedEventArgs() { RoutedEvent = AnyRadioButtonClickEvent });
		}

		public FramedRadioButton(string BoxHeader, string[] Items, int SelectedIndex, string GroupName, bool Framed)
		{
			StackPanel panel = new StackPanel() { Margin = new Thickness(5) };
			foreach (string item in Items)
			{
				RadioButton rb = new RadioButton() { Content = item, Margin = new Thickness(3) };
				if (GroupName != string.Empty) rb.GroupName = GroupName;
				rb.Click += OnRadioButtonClick;
				radioButtons.Add(rb);
				if (Framed) panel.Children.Add(rb);
			}
			SetSelectedIndex(SelectedIndex);
			Header = BoxHeader;
			if (Framed) Content = panel;
			this.Margin = new Thickness(5);
		}
	}
}
