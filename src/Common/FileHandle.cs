/*
 * Picks, reads and writes files, and reports the outcome through status properties rather than
 * return values or thrown exceptions. AbstractFile holds the shared state: the chosen path, its
 * folder and name, every picked path, a default extension and the text encoding. Reset and Clear
 * restore that state. SomeFile fills it from Avalonia's save and open pickers, and CSVFile,
 * XMLFile and BinaryFile read and write using the encoding picked through SetEncoding. Each
 * operation first clears its status flag, stores any caught exception in Error and sets
 * IsSelected, IsRead or IsSaved, so callers check these after the call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;

using Avalonia.Controls;
using Avalonia.Platform.Storage;

namespace Zenravo.Common
{
	/// <summary>
	/// The fields are private protected so that subclasses in this assembly set them directly. The
	/// constructor calls Reset, so a new object starts with empty paths, no error and the default
	/// code page.
	/// </summary>
	public abstract class AbstractFile
	{
		private protected bool _isSelected;
		private protected Exception? _error;
		private protected bool _isRead;
		private protected bool _isSaved;

		private protected string _folder = string.Empty;
		private protected string _fullFileName = string.Empty;
		private protected string _onlyName = string.Empty;
		/// <summary>
		/// Only SelectFileForReadAsync adds to this list, one entry per picked file. The
		/// single-name fields hold only the last of them.
		/// </summary>
		private protected List<string> _fullFileNames = [];
		private string _defaultExtension = string.Empty;
		private Encoding _defaultEncoding = EncodingManager.DefaultEncoding;

		public string Folder
		{
			get => _folder;
		}

		public string FullFileName
		{
			get => _fullFileName;
			set => _fullFileName = value;
		}

		public string FileExtension
		{
			// Computed from FullFileName on each read, so it stays empty until a file is picked or
			// FullFileName is set.
			get => StringHandle.Strings.GetFileExtension(FullFileName);
		}

		/// <summary>
		/// Get OS specific file type for filter
		/// </summary>
		public FileType FileType
		{
			get
			{
				return FilePickerFileTypeFactory.GetFileType(FileExtension);
			}
		}

		public string OnlyName
		{
			get => _onlyName;
		}

		/// <summary>
		/// List of selected files
		/// </summary>
		public List<string> FullFileNames
		{
			get => _fullFileNames;
		}

		public bool IsSelected { get => _isSelected; }

		/// <summary>
		/// System error details in case of error
		/// </summary>
		public Exception? Error { get => _error; }

		public bool IsRead { get => _isRead; }

		public bool IsSaved { get => _isSaved; }

		/// <summary>
		/// Do not include * or extra dot in the Extension. Just use Extension itself, like 'txt'
		/// </summary>
		public string DefaultExtension
		{
			get => _defaultExtension;
			set => _defaultExtension = StringHandle.Strings.ExcludeSymbol(value, '*');
		}

		/// <param name="CodePage">encoding code page, for example 1251</param>
		public bool SetEncoding(int CodePage)
		{
			// The code-pages provider is registered before the lookup so that legacy pages such as
			// 1251 resolve. If the code page is unknown, the catch falls back to UTF-8 and returns
			// false, so the encoding is never left unset.
			bool _rez = false;
			try
			{
				Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

				_defaultEncoding = Encoding.GetEncoding(CodePage); //extended keysets support  
				_rez = true;
			}
			catch
			{ 
				_defaultEncoding = Encoding.UTF8;
				_rez = false;
			}
			return _rez;
		}

		public Encoding GetEncoding
		{
			get
			{
				return _defaultEncoding;
			}
		}

		/// <summary>
		/// Clear leaves Error untouched, so an exception stored by a catch block survives the Clear
		/// that follows it. It also resets DefaultExtension and the encoding to
		/// EncodingManager.DefaultCodePage, so after any picker call both are back to defaults
		/// until SetEncoding is called again.
		/// </summary>
		public void Clear()
		{
			_folder = string.Empty;
			_fullFileName = string.Empty;
			_onlyName = string.Empty;
			_fullFileNames = [];
			_defaultExtension = string.Empty;
			SetEncoding(EncodingManager.DefaultCodePage);
			_isSelected = false;
			_isRead = false;
			_isSaved = false;
		}

		/// <summary>
		/// Clean config of exception details 
		/// </summary>
		public void Reset()
		{
			_error = null;
			Clear();
		}

		public AbstractFile()
		{
			Reset();
		}
	}

	/// <summary>
	/// Generic file with capability of file selection for open or save modes 
	/// </summary>
	public class SomeFile : AbstractFile
	{
		/// <summary>
		/// Reset runs first, so a cancelled or failed pick never leaves an earlier path behind. The
		/// FileExtension parameter hides the inherited property of the same name. It is lowercased,
		/// its '*' is excluded and it becomes the picker's default extension. The result is
		/// IsSelected: false on cancel, and false with Error set on an exception.
		/// </summary>
		public async Task<bool> SelectFileForWriteAsync(string Title, string StartLocation, string FileExtension, List<FilePickerFileType> Filter, Window OwnerWindow)
		{
			Reset();
			try
			{
				FileExtension = FileExtension.ToLower();

				var setting = new FilePickerSaveOptions
				{
					Title = Title
				};

				var topLevelStorageProvider = TopLevel.GetTopLevel(OwnerWindow);
				// new Uri throws UriFormatException for an empty or relative StartLocation. The
				// catch records it in Error, so the picker never opens.
				var folder = await topLevelStorageProvider.StorageProvider.TryGetFolderFromPathAsync(new Uri(StartLocation));
				if (folder != null)
				{
					setting.SuggestedStartLocation = folder;
				}

				setting.DefaultExtension = StringHandle.Strings.ExcludeSymbol(FileExtension, '*');
				setting.ShowOverwritePrompt = true;
				setting.FileTypeChoices = Filter;

				var _callResult = await topLevelStorageProvider.StorageProvider.SaveFilePickerAsync(setting);
				if (_callResult != null)
				{
					_onlyName = _callResult.Name;
					// Folder holds the directory of the picked file. / Folder - папка выбранного файла.
					_fullFileName = _callResult.Path.LocalPath;
					// GetDirectoryName returns null for a root path, so Folder becomes empty in
					// that case.
					_folder = Path.GetDirectoryName(_fullFileName) ?? string.Empty;
					_isSelected = true;
				}
				else
				{
					Clear();
				}
			
			}
			catch (Exception ex)
			{
				_error = ex;
				Clear();
			}

			return _isSelected;
		}

		/// <summary>
		/// Returns IsSelected, which is true only if at least one file came back. On cancel the
		/// returned list is empty, the loop does not run and all fields stay cleared.
		/// </summary>
		public async Task<bool> SelectFileForReadAsync(string Title, string StartLocation, bool MultiSelect, List<FilePickerFileType> Filter, Window OwnerWindow)
		{
			Reset();
			try
			{
				var setting = new FilePickerOpenOptions
				{
					Title = Title
				};
				var topLevelStorageProvider = TopLevel.GetTopLevel(OwnerWindow);
				var folder = await topLevelStorageProvider.StorageProvider.TryGetFolderFromPathAsync(new Uri(StartLocation));
				if (folder != null)
				{
					setting.SuggestedStartLocation = folder;
				}
		

				setting.FileTypeFilter = Filter;
				setting.AllowMultiple = MultiSelect;

				var _callResult = await topLevelStorageProvider.StorageProvider.OpenFilePickerAsync(setting);
				// Clear runs after the picker returns, so the fields are rebuilt only from this
				// result.
				Clear();

				// Each pass overwrites the single-name fields. For example, picking a.csv and
				// b.csv leaves both paths in FullFileNames, while FullFileName, OnlyName and
				// Folder describe whichever file the picker returned last.
				foreach (var f in _callResult)
				{
					_onlyName = f.Name;
					_fullFileName = f.Path.LocalPath;
					_folder = Path.GetDirectoryName(_fullFileName) ?? string.Empty;
					_fullFileNames.Add(_fullFileName);
					_isSelected = true;
				}
			}
			catch (Exception ex)
			{
				_error = ex;
				Clear();
			}
			return _isSelected;
		}

		public SomeFile(string DefaultExtension, int CodePage)
		{
			if (DefaultExtension != null)
				this.DefaultExtension = DefaultExtension;
			SetEncoding(CodePage);
		}

		public SomeFile(string DefaultExtension)
		{
			if (DefaultExtension != null)
				this.DefaultExtension = DefaultExtension;
			SetEncoding(EncodingManager.DefaultCodePage);
		}

		public SomeFile() : base()
		{
		}
	}

	public class CSVFile : SomeFile
	{
		/// <summary>
		/// Holds one string per line. It is null after a failed read, and also after a successful
		/// read in which ExcludeEndSpaces returned null.
		/// </summary>
		public List<string>? Contents;

		/// <summary>
		/// An empty TargetFileName falls back to FullFileName. If both are empty, nothing is read,
		/// IsRead stays false and Error stays null, so this case cannot be told apart from a
		/// never-attempted read.
		/// </summary>
		public void Read(string TargetFileName, bool ExcludeEmptyEndLines, char Delimiter)
		{
			string[]? _contents = null;

			_isRead = false;
			_error = null;

			string fileName = string.Empty;
			if (TargetFileName != string.Empty) fileName = TargetFileName;
			else
				fileName = FullFileName;
			if (fileName != string.Empty)
			{
				try
				{
					_contents = File.ReadAllLines(fileName, GetEncoding);
					if (ExcludeEmptyEndLines)
					{
						// The trimming is done by StringHandle.Strings.ExcludeEndSpaces with the
						// delimiter. If it returns null, the null branch below still sets IsRead
						// true.
						_contents = StringHandle.Strings.ExcludeEndSpaces(_contents, Delimiter);
					}
					if (_contents == null)
					{
						Contents = null;
					}
					else
					{
						Contents = [];
						foreach (var _str in _contents)
						{
							Contents.Add(_str);
						}
					}
					_isRead = true;
				}
#pragma warning disable CS0168 // Variable is declared but never used
				catch (Exception ex)
#pragma warning restore CS0168 // Variable is declared but never used
				{
					_error = ex;
					_isRead = false;
					Contents = null;
				}
			}
		}

		/// <summary>
		/// Uses the same name fallback as Read. File.WriteAllLines replaces any existing file, and
		/// a null Contents is replaced by an empty list, which writes an empty file.
		/// </summary>
		public void WriteAs(string TargetFileName)
		{
			_isSaved = false;
			_error = null;
			string fileName = string.Empty;


			if (TargetFileName != string.Empty) fileName = TargetFileName;
			else
				fileName = FullFileName;
			if (fileName != string.Empty)
			{
				try
				{
					if (Contents == null) Contents = new List<string>();
					File.WriteAllLines(fileName, Contents, GetEncoding);
					_isSaved = true;
				}
#pragma warning disable CS0168 // Variable is declared but never used
				catch (Exception ex)
				{
					_error = ex;
					_isSaved = false;
				}
#pragma warning restore CS0168 // Variable is declared but never used
			}
		}

		public CSVFile(int CodePage) : base(StringHandle.Strings.ExcludeSymbol(Resource.Text(Resource.Key.Pattern_CSV), '*'), CodePage)
		{
		}

		public CSVFile(string DefaultExtension) : base(StringHandle.Strings.ExcludeSymbol(DefaultExtension, '*'), EncodingManager.DefaultCodePage)
		{
		}

		public CSVFile() : base(StringHandle.Strings.ExcludeSymbol(Resource.Text(Resource.Key.Pattern_CSV), '*'), EncodingManager.DefaultCodePage)
		{
		}
	}

	public class XMLFile : SomeFile
	{
		/// <summary>
		/// Reads only TargetFileName and never falls back to FullFileName. DataType must be usable
		/// by XmlSerializer; if the serializer cannot be built, that exception is caught as well,
		/// and null is returned with IsRead false.
		/// </summary>
		public object? Read(string TargetFileName, Type DataType)
		{
			_isRead = false;
			_error = null;

			object? _data = null;

			try
			{
				XmlSerializer serializerIn = new(DataType);
				// Opened for reading only; using closes it on a deserialisation error too.
				using Stream stream = new FileStream(TargetFileName, FileMode.Open, FileAccess.Read);
				_data = serializerIn.Deserialize(stream);
				stream.Close();
				_isRead = true;
			}
			catch (Exception ex)
			{
				_error = ex;
				_isRead = false;
				_data = null;
			}
			return _data;
		}

		/// <summary>
		/// The serializer is built from Data's runtime type, so a later Read must be given that
		/// same type. A null Data writes nothing and sets Error to the resource message, leaving
		/// IsSaved false.
		/// </summary>
		public void WriteAs(string TargetFileName, bool Indent, object? Data)
		{
			_isSaved = false;
			_error = null;

			if (Data != null)
			{
				try
				{
					Type _dataType = Data.GetType();

					// The encoding is also named in the XML declaration, because
					// OmitXmlDeclaration is false. CloseOutput makes disposing the writer close
					// the FileStream, which FileMode.Create has already truncated.
					var _wsettings = new System.Xml.XmlWriterSettings
					{
						Encoding = GetEncoding,

						Indent = Indent,
						OmitXmlDeclaration = false,
						CloseOutput = true
					};
					XmlSerializer serializerOut = new(_dataType);
					using System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(new FileStream(TargetFileName, FileMode.Create), _wsettings);
					serializerOut.Serialize(writer, Data);

					writer.Close();
					_isSaved = true;
				}
#pragma warning disable CS0168 // Variable is declared but never used
				catch (Exception ex)
				{
					_error = ex;
					_isSaved = false;
				}
#pragma warning restore CS0168 // Variable is declared but never used
			}
			else
			{
				_error = new Exception(Resource.Text(Resource.Key.Messages_FileHandle_NoData));
			}
		}
		public XMLFile(int CodePage) : base(StringHandle.Strings.ExcludeSymbol(Resource.Text(Resource.Key.Pattern_XML), '*'), CodePage)
		{
		}

		public XMLFile() : base(StringHandle.Strings.ExcludeSymbol(Resource.Text(Resource.Key.Pattern_XML), '*'), EncodingManager.DefaultCodePage)
		{
		}
	}

	public class BinaryFile : SomeFile
	{
		/// <summary>
		/// DataType needs a public parameterless constructor. Activator.CreateInstance runs before
		/// the try, so an exception it throws reaches the caller rather than Error.
		/// </summary>
		public Object? Read(string TargetFileName, Type DataType)
		{
			_isRead = false;
			_error = null;

			object? _data = null;

			_data = Activator.CreateInstance(DataType);

			try
			{
				using BinaryReader reader = new BinaryReader(File.OpenRead(TargetFileName), GetEncoding, false);
				// A type that does not implement ICustomSerializable yields null with IsRead false
				// and no Error. Otherwise IsRead is whatever Deserialize returns, and the object
				// is returned even when that value is false.
				ICustomSerializable? DeserializationTarget = _data as ICustomSerializable;
				if (DeserializationTarget != null)
				{
					_isRead = DeserializationTarget.Deserialize(reader);
					return DeserializationTarget;
				}
				else
				{
					_isRead = false;
					return null;
				}
			}
#pragma warning disable CS0168 // Variable is declared but never used
			catch (Exception ex)
			{
				_error = ex;
				_isRead = false;
				return null;
			}
#pragma warning restore CS0168 // Variable is declared but never used
		}

		/// <summary>
		/// File.Create truncates the target before the type check, so a Data that is not
		/// ICustomSerializable leaves an empty file, IsSaved false and no Error. Version is passed
		/// straight to Serialize.
		/// </summary>
		public void WriteAs(string TargetFileName, object Data, int Version)
		{
			_isSaved = false;
			_error = null;

			if (Data != null)
			{
				try
				{
					using BinaryWriter writer = new BinaryWriter(File.Create(TargetFileName), GetEncoding, false);

					ICustomSerializable? SerializationTarget = Data as ICustomSerializable;
					if (SerializationTarget != null)
					{
						SerializationTarget.Serialize(writer, Version);
						_isSaved = true;
					}
					else
					{
						_isSaved = false;
					}
					writer.Close();
				}
#pragma warning disable CS0168 // Variable is declared but never used
				catch (Exception ex)
				{
					_error = ex;
					_isSaved = false;
				}
#pragma warning restore CS0168 // Variable is declared but never used
			}
			else
			{
				_error = new Exception(Resource.Text(Resource.Key.Messages_FileHandle_NoData));
			}
		}

		/// <summary>
		/// The '*' is excluded from the extension before it reaches SomeFile. The base
		/// constructor's Reset runs first, so this extension and code page stay in effect until the
		/// next Clear.
		/// </summary>
		public BinaryFile(int CodePage, string FileExtension) : base(StringHandle.Strings.ExcludeSymbol(FileExtension, '*'), CodePage)
		{
		}

		public BinaryFile(string FileExtension) : base(StringHandle.Strings.ExcludeSymbol(FileExtension, '*'), EncodingManager.DefaultCodePage)
		{
		}
	}
}
