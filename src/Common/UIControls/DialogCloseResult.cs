namespace Zenravo.Common.UIControls
{
    /// <summary>
    /// The button that closed a dialog; None while it is open or closed by the window frame.
    /// Кнопка, которой закрыт диалог; None - пока он открыт или закрыт рамкой окна.
    /// </summary>
    public enum DialogCloseResult
    {
        None,
        OK,
        Cancel,
        Yes,
        No,
        Close,
        BrowseDWG,
        BrowseCSV,
        BrowseXML,
        Return
    }
}
