/*
 * Keeps the application's base directory, its working directory and the remembered read and save
 * folders in static fields. A remembered folder that is unset or no longer exists falls back to
 * the working directory when it is read. Each member clears the shared Error on entry and stores
 * any exception it catches. The getters call one another, so an exception caught in an inner
 * getter stays in Error after the outer call returns. The static constructor runs Reset, so the
 * paths are filled before first use.
 */
using System;
using System.IO;

namespace Zenravo.Common
{
    public static class HomeDirectory
    {
        private static string _assemblyPath = string.Empty;
        private static string _currentPath = string.Empty;
        private static string _readFolder = string.Empty;
        private static string _saveFolder = string.Empty;
        /// <summary>
        /// One slot shared by every member, so it must be read right after the call of interest,
        /// because the next call clears it.
        /// </summary>
        private static Exception? _error = null;

        public static Exception? Error
        {
            get { return _error; }
        }

        public static string GetAssemblyPath
        {
            get
            {
                _error = null;
                try
                {
                    _assemblyPath = AppContext.BaseDirectory;
                    // A base directory that does not exist yields an empty string without setting
                    // Error.
                    if (!Path.Exists(_assemblyPath))
                    {
                        _assemblyPath = string.Empty;
                    }
                }
                catch (Exception ex)
                {
                    _error = ex;
                    _assemblyPath = string.Empty;
                }
                return _assemblyPath;
            }
        }

        public static string GetCurrentPath
        {
            get
            {
                _error = null;
                try
                {
                    _currentPath = Directory.GetCurrentDirectory();
                    if (!Path.Exists(_currentPath))
                    {
                        // Falls back to the base directory, which may itself be an empty string.
                        _currentPath = GetAssemblyPath;
                    }
                }
                catch (Exception ex)
                {
                    _error = ex;
                    _currentPath = string.Empty;
                }
                return _currentPath;
            }
        }

        public static string GetReadFolder
        {
            get
            {
                _error = null;
                try
                {
                    // Fills the field on the first read; later reads check that the folder still
                    // exists, so a folder deleted since it was set quietly reverts to the working
                    // directory.
                    if (_readFolder == string.Empty)
                    {
                        _readFolder = GetCurrentPath;
                    }
                    else if (!Path.Exists(_readFolder))
                    {
                        _readFolder = GetCurrentPath;
                    }
                }
                catch (Exception ex)
                {
                    _error = ex;
                    _readFolder = string.Empty;
                }
                return _readFolder;
            }
        }

        public static string GetSaveFolder
        {
            get
            {
                _error = null;
                try
                {
                    if (_saveFolder == string.Empty)
                    {
                        _saveFolder = GetCurrentPath;
                    }
                    else if (!Path.Exists(_saveFolder))
                    {
                        _saveFolder = GetCurrentPath;
                    }
                }
                catch (Exception ex)
                {
                    _error = ex;
                    _saveFolder = string.Empty;
                }
                return _saveFolder;
            }
        }

        public static void SetReadFolder(string FolderName)
        {
            _error = null;
            try
            {
                // An empty or nonexistent path is ignored and the previous value is kept, and
                // Error stays null, so a caller cannot tell that the set had no effect.
                if (Path.Exists(FolderName))
                {
                    _readFolder = FolderName;
                }
            }
            catch (Exception ex)
            {
                _error = ex;
                _readFolder = string.Empty;
            }
        }

        public static void SetSaveFolder(string FolderName)
        {
            _error = null;
            try
            {
                if (Path.Exists(FolderName))
                {
                    _saveFolder = FolderName;
                }
            }
            catch (Exception ex)
            {
                _error = ex;
                _saveFolder = string.Empty;
            }
        }

        public static string[] GetFilesFromFolder(string FolderName, string Pattern)
        {
            _error = null;
            try
            {
                // Searches only the top folder, matching Pattern with Directory.GetFiles
                // wildcards; a missing folder or a bad pattern gives an empty array with Error
                // set.
                return Directory.GetFiles(FolderName, Pattern);
            }
            catch (Exception ex)
            {
                _error = ex;
                return [];
            }
        }

        public static void Reset()
        {
            _error = null;
            // The getters already store their results in these fields; the assignments here store
            // the same values again.
            _assemblyPath = GetAssemblyPath;
            _currentPath = GetCurrentPath;
            SetReadFolder(_currentPath);
            // The field is passed its own current value; on the first run it is empty, so
            // Path.Exists rejects it and the field stays empty until GetSaveFolder fills it from
            // the working directory.
            SetSaveFolder(_saveFolder);
        }

        static HomeDirectory() => Reset();
    }
}
