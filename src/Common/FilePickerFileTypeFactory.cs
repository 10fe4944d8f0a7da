/*
 * Maps file extensions to FileType values and builds Avalonia file-picker filter lists from glob
 * patterns taken from Resource. The patterns are read once, when the static fields are
 * initialised, so they reflect whatever Resource.CurrentLanguage is at that moment. GetFileType
 * adds a "*." prefix to a lower-cased extension and compares the result with those patterns.
 * GetFileTypeFilter either wraps every given pattern into one named entry or makes one entry per
 * pattern. In both modes it appends an all-files entry, but in per-pattern mode only when the
 * caller did not pass "*.*".
 */
using Avalonia.Platform.Storage;
using System.Collections.Generic;

namespace Zenravo.Common
{
    public static class FilePickerFileTypeFactory
    {
        /// <summary>
        /// Resource.Text returns an empty string when CurrentLanguage matches no dictionary, so in
        /// that case every one of these fields is "" and GetFileType returns UNKNOWN for any
        /// non-empty extension.
        /// </summary>
        public static readonly string FILES_ALL = Resource.Text(Resource.Key.Pattern_All);
        public static readonly string FILES_CSV = Resource.Text(Resource.Key.Pattern_CSV);
        public static readonly string FILES_DOC = Resource.Text(Resource.Key.Pattern_DOC);
        public static readonly string FILES_DOCX = Resource.Text(Resource.Key.Pattern_DOCX);
        public static readonly string FILES_DWG = Resource.Text(Resource.Key.Pattern_DWG);
        public static readonly string FILES_DXF = Resource.Text(Resource.Key.Pattern_DXF);
        public static readonly string FILES_HCD = Resource.Text(Resource.Key.Pattern_HCD);
        public static readonly string FILES_HMDB = Resource.Text(Resource.Key.Pattern_HMDB);
        public static readonly string FILES_MIF = Resource.Text(Resource.Key.Pattern_MIF);
        public static readonly string FILES_MID = Resource.Text(Resource.Key.Pattern_MID);
        public static readonly string FILES_XML = Resource.Text(Resource.Key.Pattern_XML);
        public static readonly string FILES_XLS = Resource.Text(Resource.Key.Pattern_XLS);
        public static readonly string FILES_XLSX = Resource.Text(Resource.Key.Pattern_XLSX);
        /// <summary>
        /// Goes between the localized label and the pattern in every entry name, for example "Files
        /// *.*".
        /// </summary>
        private static readonly string SPACE = " ";

        /// <summary>
        /// The extension is passed without a dot: "CSV" becomes "*.csv" and returns FileType.CSV,
        /// "txt" returns UNKNOWN, and ".csv" becomes "*..csv", which also returns UNKNOWN. Null or
        /// empty input returns NO_EXT.
        /// </summary>
        public static FileType GetFileType(string FileExtension)
        {
            string _Extension = FileExtension;
            if (string.IsNullOrEmpty(_Extension))
            {
                return FileType.NO_EXT;
            }
            else
            {
                // Lower-casing here is what lets "DOCX" and "docx" both match the lower-case
                // resource pattern.
                _Extension = "*." + _Extension.ToLower();

                // Comparison is exact string equality against each field in turn, and the first
                // match wins.
                if (_Extension == FILES_CSV)
                {
                    return FileType.CSV;
                }
                else if (_Extension == FILES_DOC)
                {
                    return FileType.DOC;
                }
                else if (_Extension == FILES_DOCX)
                {
                    return FileType.DOCX;
                }
                else if (_Extension == FILES_DWG)
                {
                    return FileType.DWG;
                }
                else if (_Extension == FILES_DXF)
                {
                    return FileType.DXF;
                }
                else if (_Extension == FILES_HCD)
                {
                    return FileType.HCD;
                }
                else if (_Extension == FILES_HMDB)
                {
                    return FileType.HMDB;
                }
                else if (_Extension == FILES_MID)
                {
                    return FileType.MID;
                }
                else if (_Extension == FILES_MIF)
                {
                    return FileType.MIF;
                }
                else if (_Extension == FILES_XLS)
                {
                    return FileType.XLS;
                }
                else if (_Extension == FILES_XLSX)
                {
                    return FileType.XLSX;
                }
                else if (_Extension == FILES_XML)
                {
                    return FileType.XML;
                }

                return FileType.UNKNOWN;
            }
        }

        public static List<FilePickerFileType> GetFileTypeFilter(List<string> Extensions, string ConsolidatedName)
        {

            var _List = new List<FilePickerFileType>();

            // A non-empty ConsolidatedName puts every pattern under one picker entry with that
            // name; an empty one gives each pattern its own entry.
            if (ConsolidatedName != string.Empty)
            {
                var consolidatedType = new FilePickerFileType(ConsolidatedName);
                // The caller's list is assigned as is, with no lower-casing and no case variants
                // added, and it is not copied, so later changes to Extensions show in this filter.
                consolidatedType.Patterns = Extensions;
                consolidatedType.MimeTypes = ["*/*"];
                consolidatedType.AppleUniformTypeIdentifiers = ["public.item"];
                _List.Add(consolidatedType);
                // In this mode the all-files entry is always appended, even when Extensions
                // already contains "*.*".
                var allFilesType = new FilePickerFileType(Resource.Text(Resource.Key.FileFilter_Files) + SPACE + FILES_ALL)
                {
                    Patterns = [FILES_ALL],
                    AppleUniformTypeIdentifiers = ["public.item"],
                    MimeTypes = ["*/*"]
                };
                _List.Add(allFilesType);
            }
            else
            {
                bool _HasAll = false;
                // Entries come out in the caller's order. Extensions must not be null, because a
                // foreach over null throws.
                foreach (string _Extension in Extensions)
                {
                    // Lower-casing lets "*.CSV" match FILES_CSV, and the entry label then shows
                    // the lower-case form.
                    string _Pattern = _Extension.ToLower();

                    // This check stands apart from the chain below, so "*.*" still falls through
                    // to the generic branch and gets its own "Files *.*" entry, which is why the
                    // final all-files entry is then skipped.
                    if (_Pattern == FILES_ALL)
                    {
                        _HasAll = true;
                    }

                    // CSV
                    if (_Pattern == FILES_CSV)
                    {
                        // The picker receives these literal globs, a fixed set of mixed-case
                        // spellings of the extension, instead of the single lower-case pattern.
                        var FT = new FilePickerFileType(Resource.Text(Resource.Key.FileFilter_CSV) + SPACE + _Pattern)
                        {
                            Patterns = ["*.csv", "*.Csv", "*.cSv", "*.csV", "*.CSv", "*.CsV", "*.CSV"],
                            AppleUniformTypeIdentifiers = ["public.plain-text"],
                            MimeTypes = ["text/csv"]
                        };
                        _List.Add(FT);
                    }

                    // DWG
                    else if (_Pattern == FILES_DWG)
                    {
                        // DWG and DXF share the Drawing label, so in the picker the two entries
                        // differ only by the pattern after the label.
                        var FT = new FilePickerFileType(Resource.Text(Resource.Key.FileFilter_Drawing) + SPACE + _Pattern)
                        {
                            Patterns = ["*.dwg", "*.Dwg", "*.dWg", "*.dwG", "*.DWg", "*.DwG", "*.DWG"],
                            AppleUniformTypeIdentifiers = ["public.image"],
                            MimeTypes = ["image/vnd.dwg"]
                        };
                        _List.Add(FT);
                    }

                    // DXF
                    else if (_Pattern == FILES_DXF)
                    {
                        var FT = new FilePickerFileType(Resource.Text(Resource.Key.FileFilter_Drawing) + SPACE + _Pattern)
                        {
                            Patterns = ["*.dxf", "*.Dxf", "*.dXf", "*.dxF", "*.DXf", "*.DxF", "*.DXF"],
                            AppleUniformTypeIdentifiers = ["public.image"],
                            MimeTypes = ["image/vnd.dxf"]
                        };
                        _List.Add(FT);
                    }

                    // XML
                    else if (_Pattern == FILES_XML)
                    {
                        // XML gets the generic Files label but its own case variants and MIME
                        // type.
                        var FT = new FilePickerFileType(Resource.Text(Resource.Key.FileFilter_Files) + SPACE + _Pattern)
                        {
                            Patterns = ["*.xml", "*.Xml", "*.xMl", "*.xmL", "*.XMl", "*.XmL", "*.XML"],
                            AppleUniformTypeIdentifiers = ["public.plain-text"],
                            MimeTypes = ["text/xml"]
                        };
                        _List.Add(FT);
                    }

                    // HCD
                    else if (_Pattern == FILES_HCD)
                    {
                        var FT = new FilePickerFileType(Resource.Text(Resource.Key.FileFilter_HydroExchange) + SPACE + _Pattern)
                        {
                            Patterns = ["*.hcd", "*.Hcd", "*.hCd", "*.hcD", "*.HCd", "*.HcD", "*.HCD"],
                            AppleUniformTypeIdentifiers = ["public.plain-text"],
                            MimeTypes = ["text/hcd"]
                        };
                        _List.Add(FT);
                    }

                    // HMDB
                    else if (_Pattern == FILES_HMDB)
                    {
                        // This extension has four letters, so its list of case spellings is
                        // longer, with fourteen entries.
                        var FT = new FilePickerFileType(Resource.Text(Resource.Key.FileFilter_HydroMasterDataBase) + SPACE + _Pattern)
                        {
                            Patterns = ["*.hmdb", "*.Hmdb", "*.hMdb", "*.hmDb", "*.hmdB", "*.HMdb", "*.hMDb", "*.hmDB", "*.HmDb", "*.HmdB", "*.hMdB", "*.HMDb", "*.hMDB", "*.HMDB"],
                            AppleUniformTypeIdentifiers = ["public.plain-text"],
                            MimeTypes = ["text/hmbd"]
                        };
                        _List.Add(FT);
                    }

                    else
                    {
                        // Every other pattern lands here, including "*.*" and recognised types
                        // without a branch of their own such as "*.docx". It gets just two
                        // spellings: "*.mif" gives "*.mif" and "*.MIF".
                        var FT = new FilePickerFileType(Resource.Text(Resource.Key.FileFilter_Files) + SPACE + _Pattern)
                        {
                            Patterns = [_Pattern, _Pattern.ToUpper()],
                            AppleUniformTypeIdentifiers = ["public.item"],
                            MimeTypes = ["*/*"]
                        };
                        _List.Add(FT);
                    }
                }

                // Keeps an all-files choice available, always placed last, unless the caller
                // already supplied one.
                if (!_HasAll)
                {
                    var FT = new FilePickerFileType(Resource.Text(Resource.Key.FileFilter_Files) + SPACE + FILES_ALL)
                    {
                        Patterns = [FILES_ALL],
                        AppleUniformTypeIdentifiers = ["public.item"],
                        MimeTypes = ["*/*"]
                    };
                    _List.Add(FT);
                }
            }
            return _List;
        }
    }
}
