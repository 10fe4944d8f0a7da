namespace Zenravo.Common
{
    /// <summary>
    /// File kinds known by FilePickerFileTypeFactory; NO_EXT marks a name without an extension.
    /// Типы файлов, известные FilePickerFileTypeFactory; NO_EXT - имя без расширения.
    /// </summary>
    public enum FileType
    {
        NO_EXT,
        UNKNOWN,
        CSV,
        DOC,
        DOCX,
        DWG,
        DXF,
        HCD,
        HMDB,
        MID,
        MIF,
        XLS,
        XLSX,
        XML
    }
}
