/*
 * Builds reusable Avalonia UI parts in code: a control theme, shared style values, a background
 * color scheme switched by CommercialMode, dialog windows, self-sizing buttons and a grid of equal
 * star-sized cells. Both dialogs derive from WindowDLG. Each button handler stores a
 * DialogCloseResult before closing the window, so the caller reads CloseResult once the dialog has
 * closed. Buttons copy ColorSelector's current colors when constructed, so changing CommercialMode
 * affects only buttons created afterwards. Dialog layouts are assembled by putting controls into
 * indexed slots of HorizontalPanel and VerticalPanel.
 */
namespace Zenravo.Common.UIControls
{
	using System;

	using Avalonia;
	using Avalonia.Media;
	using Avalonia.Controls;
	using Avalonia.Layout;
	using Avalonia.Media.Imaging;
	using Avalonia.Styling;
	using Avalonia.Interactivity;

	using Avalonia.LogicalTree;

	using Avalonia.Controls.Primitives;
	using Avalonia.Controls.Diagnostics;


	public static class ThemeCollection
	{
		//
		//       Background  res --  #FFD3D3D3
		//	↳    Edit res        --  #FFD3D3D3   
		//       Background res  --  #77ecedf0
		// ↳      Border          --  #FF7d7d7d
		// ↳		Thickness       --  1
		public static ControlTheme Mac
		{
			get
			{
				// Every read of Mac builds a new ControlTheme with fresh setters, so two reads
				// give distinct instances.
				var _res = new ControlTheme();

				var backgroundSetter = new Setter(TemplatedControl.BackgroundProperty, new BrushConverter().ConvertFrom("#FFD3D3D3"));

				_res.Setters.Add(backgroundSetter);

				var editBackgroundSetter = new Setter(TemplatedControl.BackgroundProperty, new BrushConverter().ConvertFrom("#FFD3D3D3"));
				_res.Setters.Add(editBackgroundSetter);

				// BrushConverter parses an ARGB hex string. The leading 77 byte is the alpha, so
				// this brush is partly transparent, unlike the FF brushes.
				var translucentBackgroundSetter = new Setter(TemplatedControl.BackgroundProperty, new BrushConverter().ConvertFrom("#77ecedf0"));
				var borderBrushSetter = new Setter(TemplatedControl.BorderBrushProperty, new BrushConverter().ConvertFrom("#FF7d7d7d"));
				var borderThicknessSetter = new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(1.0));

				_res.Setters.Add(translucentBackgroundSetter);
				_res.Setters.Add(borderBrushSetter);
				_res.Setters.Add(borderThicknessSetter);

				return _res;
			}
		}
	}

	public static class Styles
	{
		static public Border TabItemBorder
		{
			get
			{
				// A new Border is returned on each read, since a control can have only one parent.
				// CornerRadius is ordered top-left, top-right, bottom-right, bottom-left, so only
				// the top corners are rounded.
				return new Border()
				{
					CornerRadius = new CornerRadius(10.0, 10.0, 0.0, 0.0),
					BorderThickness = new Thickness(1.0)
				};
			}
		}

		/// <summary>
		/// A public static field shared by all readers; any assignment changes it everywhere.
		/// </summary>
		public static double FontSize = 12.0;
	}

	public static class ColorSelector
	{
		static private bool commercialMode = false;

		static Color commercialColorTop = Colors.Azure;
		static Color commercialColorBottom = Colors.LightGray;

		static Color freemodeColorTop = Colors.Lavender;
		static Color freemodeColorBottom = Colors.Ivory;


		/// <summary>
		/// The current colors start in free mode, matching commercialMode's initial false.
		/// </summary>
		static private Color actualBackgroundColorTop = freemodeColorTop;
		static private Color actualBackgroundColorBottom = freemodeColorBottom;

		public static Color ActualBackgroundColorTop
		{
			get
			{
				return actualBackgroundColorTop;
			}
		}

		public static Color ActualBackgroundColorBottom
		{
			get
			{
				return actualBackgroundColorBottom;
			}
		}

		public static bool CommercialMode
		{
			get => commercialMode;
			// Swaps both current colors together, so top and bottom always come from the same
			// scheme. Setting the same value again simply re-applies that scheme.
			set
			{
				commercialMode = value;
				if (commercialMode)
				{
					actualBackgroundColorTop = commercialColorTop;
					actualBackgroundColorBottom = commercialColorBottom;
				}
				else
				{
					actualBackgroundColorTop = freemodeColorTop;
					actualBackgroundColorBottom = freemodeColorBottom;
				}
			}
		}


		public static LinearGradientBrush VerticalGradientBrush(Color ColorTop, Color ColorBottom)
		{
			// With RelativeUnit.Relative the points are fractions of the size, so (0.5,0) to (0.5,1)
			// draws a vertical gradient from top centre to bottom centre.
			Avalonia.Point _start = new(0.5, 0.0);
			Avalonia.Point _end = new(0.5, 1.0); ;
			// Each call returns a new brush, with stop offsets 0 and 1 placing ColorTop exactly at
			// the top edge and ColorBottom at the bottom edge.
			var _br = new LinearGradientBrush();

			var _stopTop = new GradientStop()
			{
				Color = ColorTop,
				Offset = 0.0
			};

			var _stopBottom = new GradientStop()
			{
				Color = ColorBottom,
				Offset = 1.0
			};

			_br.StartPoint = new RelativePoint(_start, RelativeUnit.Relative);
			_br.EndPoint = new RelativePoint(_end, RelativeUnit.Relative);

			_br.GradientStops.Add(_stopTop);
			_br.GradientStops.Add(_stopBottom);

			return _br;
		}
	}

	public class WindowDLG : Window
	{
		private protected DialogCloseResult _dialogCloseResult;

		public DialogCloseResult CloseResult
		{
			get => _dialogCloseResult;
			set => _dialogCloseResult = value;
		}

		public WindowDLG() : base()
		{
			// CloseResult starts as None, so a dialog closed without pressing any of its buttons
			// reports None.
			_dialogCloseResult = DialogCloseResult.None;
			ShowInTaskbar = true;
			SizeToContent = SizeToContent.WidthAndHeight;
			WindowStartupLocation = WindowStartupLocation.CenterScreen;
			CanResize = false;
		}
	}

	public class QuestionDLG : WindowDLG
	{
		/// <summary>
		/// With CancelButton false the panel gets two slots, and the Cancel button is built but
		/// never added. The Cancel button has IsCancel set by SomeButton, so Escape triggers it
		/// only when it is shown.
		/// </summary>
		public QuestionDLG(string Question, string Title, bool CancelButton)
		{
			this.Title = Title;
			TextBlock tb = new()
			{
				Text = Question
			};
			var buttonYes = new SomeButton(DialogCloseResult.Yes, string.Empty);
			var buttonNo = new SomeButton(DialogCloseResult.No, string.Empty);
			var buttonCancel = new SomeButton(DialogCloseResult.Cancel, string.Empty);

			buttonYes.Click += btnYesOnClick;
			buttonNo.Click += btnNoOnClick;
			buttonCancel.Click += btnCancelOnClick;

			var buttonNumber = 3;
			if (!CancelButton) buttonNumber = 2;

			var buttonPanel = new HorizontalPanel(buttonNumber);

			buttonPanel.Fill(buttonYes, 0);
			buttonPanel.Fill(buttonNo, 1);
			if (CancelButton) buttonPanel.Fill(buttonCancel, 2);

			var MainPanel = new VerticalPanel(2);
			MainPanel.Fill(tb, 0);


			MainPanel.Fill(buttonPanel, 1);

			Content = MainPanel;
		}

		private void btnYesOnClick(object? sender, RoutedEventArgs args)
		{
			CloseResult = DialogCloseResult.Yes;
			Close();
		}

		private void btnNoOnClick(object? Sender, RoutedEventArgs Args)
		{
			CloseResult = DialogCloseResult.No;
			Close();
		}

		private void btnCancelOnClick(object? Sender, RoutedEventArgs Args)
		{
			CloseResult = DialogCloseResult.Cancel;
			Close();
		}
	}

	public class MessageDLG : WindowDLG
	{
		public MessageDLG(string Message, string Title, string ButtonContent)
		{
			this.Title = Title;
			VerticalPanel MainPanel = new(2);
			Label lb = new()
			{
				Content = Message,
				HorizontalAlignment = HorizontalAlignment.Center
			};
			// The bottom panel has three slots and the button goes into the last one, index 2. It
			// is also the default button, so Enter activates OK.
			HorizontalPanel BottomPanel = new(3);
			var buttonOk = new SomeButton(ButtonContent, string.Empty)
			{
				HorizontalAlignment = HorizontalAlignment.Center,
				IsDefault = true
			};
			buttonOk.Click += OKOnClick;
			BottomPanel.Fill(buttonOk, 2);
			MainPanel.Fill(lb, 0);
			MainPanel.Fill(BottomPanel, 1);

			Content = MainPanel;
		}

		//==================================================================================
		//---------------                 EVENT HANDLING                ---------------------
		//==================================================================================
		private void OKOnClick(object? sender, RoutedEventArgs args)
		{
			CloseResult = DialogCloseResult.OK;
			Close();
		}
	}

	public class SomeButton : Button
	{
		private const double HEIGHT_INCREASE = 2.0;
		private const double WIDTH_INCREASE = 10.0;
		private const double HEIGHT_MIN = 25.0;
		private const double WIDTH_MIN = 75.0;

		/// <summary>
		/// Limits resizing to the first SizeChanged event. AdjustSize changes the Min and Max
		/// sizes, which raises SizeChanged again, and without this flag every event would grow the
		/// button further.
		/// </summary>
		bool SizeIncreased = false;

		public SomeButton() : base()
		{
			Margin = new Thickness(5);
			HorizontalAlignment = HorizontalAlignment.Center;

			Background = ColorSelector.VerticalGradientBrush(ColorSelector.ActualBackgroundColorTop, ColorSelector.ActualBackgroundColorBottom);
			CornerRadius = new CornerRadius(4.0);

			SizeChanged += new EventHandler<SizeChangedEventArgs>(OnSizeChanged);
		}

		/// <summary>
		/// Adds the increase to the current bounds, clamps the result to the minimums, then sets
		/// Min and Max to the same values, which fixes the size. For example, bounds of 60x20 with
		/// the default increase give 70x22, which is clamped to 75x25; bounds of 100x30 give
		/// 110x32.
		/// </summary>
		public void AdjustSize(double HeightIncrease, double WidthIncrease)
		{
			double _dW = WidthIncrease;
			double _dH = HeightIncrease;

			if (!double.IsNaN(Bounds.Size.Width))
				_dW += Bounds.Size.Width;

			if (!double.IsNaN(Bounds.Size.Height))
				_dH += Bounds.Size.Height;

			if (_dW < WIDTH_MIN) _dW = WIDTH_MIN;
			if (_dH < HEIGHT_MIN) _dH = HEIGHT_MIN;
			MinWidth = _dW;
			MinHeight = _dH;

			MaxWidth = _dW;
			MaxHeight = _dH;
		}

		public void AdjustSize()
		{
			AdjustSize(HEIGHT_INCREASE, WIDTH_INCREASE);
		}

		public void OnSizeChanged(object? Sender, SizeChangedEventArgs Args)
		{
			if (!SizeIncreased)
			{
				SizeIncreased = true;
				AdjustSize();
			}
		}

		public SomeButton(string Name, string Tip) : this()
		{
			TextBlock tb = new()
			{
				Text = Name,
				HorizontalAlignment = HorizontalAlignment.Center,
				VerticalAlignment = VerticalAlignment.Center
			};

			// The tooltip is attached to the TextBlock, not the button, so it appears only while
			// the pointer is over the text. IconButton instead attaches its tooltip to the button
			// itself.
			if (Tip != string.Empty) ToolTip.SetTip(tb, Tip);

			Content = tb;
		}

		public SomeButton(DialogCloseResult Target, string Tip = "") : this()
		{
			TextBlock tb = new();

			// OK also becomes the default button (Enter) and Cancel the cancel button (Escape). A
			// DialogCloseResult not listed here, such as None, leaves the caption empty.
			switch (Target)
			{
				case DialogCloseResult.OK:

					IsDefault = true;
					tb.Text = Resource.Text(Resource.Key.Button_OK);

					break;

				case DialogCloseResult.Cancel:

					IsCancel = true;
					tb.Text = Resource.Text(Resource.Key.Button_Cancel);

					break;

				case DialogCloseResult.Yes:

					tb.Text = Resource.Text(Resource.Key.Button_Yes);

					break;

				case DialogCloseResult.No:

					tb.Text = Resource.Text(Resource.Key.Button_No);

					break;

				case DialogCloseResult.Close:

					tb.Text = Resource.Text(Resource.Key.Button_Close);
					break;

				case DialogCloseResult.BrowseDWG:
				case DialogCloseResult.BrowseCSV:
				case DialogCloseResult.BrowseXML:
					tb.Text = Resource.Text(Resource.Key.Button_Browse);
					break;
				case DialogCloseResult.Return:
					tb.Text = Resource.Text(Resource.Key.Button_Return);
					break;
			}

			tb.HorizontalAlignment = HorizontalAlignment.Center;
			tb.VerticalAlignment = VerticalAlignment.Center;

			if (Tip != string.Empty) ToolTip.SetTip(tb, Tip);

			Content = tb;
		}
	}

	public class IconButton : Button
	{
		private double width = 24;
		private double height = 24;
		

		public IconButton() : base()
		{
			Margin = new Thickness(5);
			HorizontalAlignment = HorizontalAlignment.Center;
			// MaxHeight and MaxWidth keep the button at no more than the 24x24 icon area plus
			// nothing extra; the Image below uses the same 24 units.
			MaxHeight = height;
			MaxWidth = width;
			CornerRadius = new CornerRadius(4.0);

		}

		public IconButton(Bitmap Icon, string Tip) : this()
		{
			this.Content = new Image()
			{
				Source = Icon ,
				Width = width,
				Height = height,
				VerticalAlignment = VerticalAlignment.Center,
				HorizontalAlignment = HorizontalAlignment.Center
			};

			if (Tip != string.Empty) ToolTip.SetTip(this, Tip);
		}
	}

	public class ConfiguredGrid : Grid
	{
		public ConfiguredGrid(int ColumnsCount, int RowCount) : base()
		{
			Margin = new Thickness(5);

			// Every column and row gets an equal star share, so for example ConfiguredGrid(3, 2)
			// splits the space into six equal cells.
			for (var i = 0; i < ColumnsCount; i++)
			{
				ColumnDefinition cd = new();
				cd.Width = new GridLength(1, GridUnitType.Star);
				ColumnDefinitions.Add(cd);
			}

			for (var i = 0; i < RowCount; i++)
			{
				RowDefinition rd = new();
				rd.Height = new GridLength(1, GridUnitType.Star);
				RowDefinitions.Add(rd);
			}
		}

		public void Fill(Control element, int column, int row)
		{
			Children.Add(element);
			SetRow(element, row);
			SetColumn(element, column);
		}

		public void SetRowHeight(int RowIndex, GridLength SuggestedHeight)
		{
			// Only the upper bound is checked. An index at or past the count is ignored here, and
			// the getters below return NaN or null for it, while a negative index reaches the
			// collection indexer.
			if ((RowDefinitions != null) && (RowIndex < RowDefinitions.Count))
				RowDefinitions[RowIndex].Height = SuggestedHeight;
		}

		public void FreezeRowHeight(int RowIndex)
		{
			if ((RowDefinitions != null) && (RowIndex < RowDefinitions.Count))
			{
				// ActualHeight reflects the last layout pass, so this should run after the grid
				// has been laid out. Setting MinHeight and MaxHeight to that value stops the row
				// from resizing later.
				RowDefinitions[RowIndex].MinHeight = RowDefinitions[RowIndex].ActualHeight;
				RowDefinitions[RowIndex].MaxHeight = RowDefinitions[RowIndex].ActualHeight;
			}
		}

		public double GetRowActualHeight(int RowIndex)
		{
			double _res = double.NaN;
			if ((RowDefinitions != null) && (RowIndex < RowDefinitions.Count))
				_res = RowDefinitions[RowIndex].ActualHeight;
			return _res;
		}

		public double GetColumnActualWidth(int ColumnIndex)
		{
			double _res = double.NaN;
			if ((ColumnDefinitions != null) && (ColumnIndex < ColumnDefinitions.Count))
				_res = ColumnDefinitions[ColumnIndex].ActualWidth;
			return _res;
		}

		public void SetColumnWidth(int ColumnIndex, GridLength SuggestedWidth)
		{
			if ((ColumnDefinitions != null) && (ColumnIndex < ColumnDefinitions.Count))
				ColumnDefinitions[ColumnIndex].Width = SuggestedWidth;
		}

		public GridLength? GetColumnWidth(int ColumnIndex)
		{
			GridLength? _res = null;
			if ((ColumnDefinitions != null) && (ColumnIndex < ColumnDefinitions.Count))
				_res = ColumnDefinitions[ColumnIndex].Width;
			return _res;
		}

	}
}
