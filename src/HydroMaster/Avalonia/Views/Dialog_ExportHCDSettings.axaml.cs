/*
 * Asks for export filters and exposes them as read-only properties for the caller to read after
 * the dialog closes. Three radio groups choose posts, rivers and years. Choosing selected posts
 * moves the river choice to dependent rivers, and choosing selected years enables the two year
 * boxes. The year properties return Int32.MinValue and Int32.MaxValue when all years is chosen, so
 * a range test with them admits any year. OK closes the dialog only if, with selected years, both
 * year texts parse.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Zenravo.Common.DataTypes;
using Zenravo.Common.UIControls;
using Avalonia.Layout;
using System;
using Zenravo.Common;
using Zenravo.HydroMaster.Avalonia.ViewModels;
using UiResource = Zenravo.Common.Resource;

namespace Zenravo.HydroMaster.Avalonia.Views
{
  /// <summary>
  /// Диалог выбора настроек экспорта
  /// </summary>
  internal class Dialog_ExportHCDSettings : WindowDLG
  {
    /// <summary>
    /// Код выбора года начала
    /// </summary>
    public LogicInteger GetStartYear { get { return Evaluations.GetLogicInteger(itbStartYear.GetText); } }

    /// <summary>
    /// Код выбора года окончания
    /// </summary>
    public LogicInteger GetFinishYear { get { return Evaluations.GetLogicInteger(itbFinishYear.GetText); } }

    /// <summary>
    /// Получить код выбора
    /// </summary>
    public Boolean OnlySelectedPosts { get { if (frbPost.GetSelectedIndex == 0) return false; else return true; } }

    /// <summary>
    /// Получить код выбора
    /// </summary>
    public Boolean OnlySelectedRivers { get { if (frbRiver.GetSelectedIndex == 1) return true; else return false; } }

    /// <summary>
    /// Получить код выбора
    /// </summary>
    public Boolean OnlyDependentRivers { get { if (frbRiver.GetSelectedIndex == 2) return true; else return false; } }

    /// <summary>
    /// Получить код выбора
    /// </summary>
    public Int32 StartYear { get { if (frbYear.GetSelectedIndex == 1) return GetStartYear.Value; else return Int32.MinValue; } }

    /// <summary>
    /// Получить код выбора
    /// </summary>
    public Int32 FinishYear { get { if (frbYear.GetSelectedIndex == 1) return GetFinishYear.Value; else return Int32.MaxValue; } }

    /// <summary>
    /// Получить код выбора
    /// </summary>
    public bool IncludeProlongedData { get { if (cbExportProlongedData.IsChecked.GetValueOrDefault()) return true; else return false; } }

    /// <summary>
    /// GetStartYear and GetFinishYear parse these texts again on every read. The Flag of the result
    /// tells whether parsing succeeded, and StartYear and FinishYear return its Value only when
    /// frbYear is at index 1.
    /// </summary>
    private InputTextBox itbStartYear = new InputTextBox(Resource.Text(Resource.Key.Dialog_ExportHCDSettings_StartYear), "1900", 100);
    private InputTextBox itbFinishYear = new InputTextBox(Resource.Text(Resource.Key.Dialog_ExportHCDSettings_FinishYear), "2025", 100);
    /// <summary>
    /// Index 0 means all posts, and OnlySelectedPosts is true for any other index.
    /// </summary>
    private FramedRadioButton frbPost = new FramedRadioButton(Resource.Text(Resource.Key.Dialog_ExportHCDSettings_PostHeader), new string[] { Resource.Text(Resource.Key.Dialog_ExportHCDSettings_AllPosts), Resource.Text(Resource.Key.Dialog_ExportHCDSettings_SelectedPosts) }, 0, "Posts", true);
    /// <summary>
    /// Index 0 means all rivers, 1 selected rivers and 2 dependent rivers. OnlySelectedRivers and
    /// OnlyDependentRivers are each true for one index, so both are false at index 0.
    /// </summary>
    private FramedRadioButton frbRiver = new FramedRadioButton(Resource.Text(Resource.Key.Dialog_ExportHCDSettings_RiverHeader), new string[] { Resource.Text(Resource.Key.Dialog_ExportHCDSettings_AllRivers), Resource.Text(Resource.Key.Dialog_ExportHCDSettings_SelectedRivers), Resource.Text(Resource.Key.Dialog_ExportHCDSettings_DependentRivers) }, 0, "Rivers", true);
    private FramedRadioButton frbYear = new FramedRadioButton(Resource.Text(Resource.Key.Dialog_ExportHCDSettings_YearHeader), new string[] { Resource.Text(Resource.Key.Dialog_ExportHCDSettings_AllYears), Resource.Text(Resource.Key.Dialog_ExportHCDSettings_SelectedYears) }, 0, "Years", true);
    /// <summary>
    /// Checked by default. IncludeProlongedData treats an unset (null) state as false.
    /// </summary>
    private CheckBox cbExportProlongedData = new CheckBox();

    public Dialog_ExportHCDSettings() : base()
    {
      this.Title = Resource.Text(Resource.Key.Dialog_ExportHCDSettings_Title);
      cbExportProlongedData.Content = Resource.Text(Resource.Key.Dialog_ExportHCDSettings_IncludeProlongedData);
      cbExportProlongedData.IsChecked = true;
      cbExportProlongedData.Margin = new global::Avalonia.Thickness(5);
      // Disabled to match frbYear's initial index 0 (all years). YearOnClick enables them once
      // selected years is picked.
      itbStartYear.Enable(false);
      itbFinishYear.Enable(false);
      // Кнопки
      SomeButton btnOK = new SomeButton(DialogCloseResult.OK, "");
      SomeButton btnCancel = new SomeButton(DialogCloseResult.Cancel, "");
      btnOK.Click += btnOKOnClick;
      btnCancel.Click += btnCancelOnClick;
      HorizontalPanel ButtonPanel = new HorizontalPanel(2);
      ButtonPanel.Fill(btnOK, 0);
      ButtonPanel.Fill(btnCancel, 1);
      VerticalPanel vpMain = new VerticalPanel(7);
      vpMain.Fill(frbPost, 0);
      vpMain.Fill(frbRiver, 1);
      vpMain.Fill(frbYear, 2);
      vpMain.Fill(itbStartYear, 3);
      vpMain.Fill(itbFinishYear, 4);
      vpMain.Fill(cbExportProlongedData, 5);
      vpMain.Fill(ButtonPanel, 6);
      this.Content = vpMain;
      // The handlers are attached after the layout is built, so the initial indexes above trigger
      // no handler.
      frbYear.AnyRadioButtonClick += YearOnClick;
      frbPost.AnyRadioButtonClick += PostOnClick;
    }

    private void YearOnClick(object sender, RoutedEventArgs args)
    {
      if (frbYear.GetSelectedIndex == 0)
      {
        itbStartYear.Enable(false);
        itbFinishYear.Enable(false);
      }
      else
      {
        itbStartYear.Enable(true);
        itbFinishYear.Enable(true);
      }
    }

    private void PostOnClick(object sender, RoutedEventArgs args)
    {
      // Selected posts switch the rivers to dependent (index 2), and all posts switches them back
      // to all rivers (index 0). The river group stays editable afterwards.
      if (frbPost.GetSelectedIndex == 0)
        frbRiver.SetSelectedIndex(0);
      else
        frbRiver.SetSelectedIndex(2);
    }

    private void btnCancelOnClick(object sender, RoutedEventArgs args)
    {
      this.CloseResult = DialogCloseResult.Cancel;
      this.Close();
    }

    /// <summary>
    /// Declared async void so the error message can be awaited as a modal dialog over this window.
    /// On error this dialog stays open and CloseResult is left as it was.
    /// </summary>
    private async void btnOKOnClick(object sender, RoutedEventArgs args)
    {
      String ErrorString = String.Empty;
      // Year texts are checked only when selected years is chosen. Otherwise StartYear and
      // FinishYear ignore them, so unparsable text there does not block OK.
      if (frbYear.GetSelectedIndex == 1)
        if (!GetStartYear.Flag || !GetFinishYear.Flag)
          ErrorString = Resource.Text(Resource.Key.Message_UnableConvertValue);
      if (ErrorString == String.Empty)
      {
        this.CloseResult = DialogCloseResult.OK;
        this.Close();
      }
      else
        await new MessageDLG(ErrorString, UiResource.Text(UiResource.Key.Title_Error), UiResource.Text(UiResource.Key.Button_OK)).ShowDialog(this);
    }
  }
}
