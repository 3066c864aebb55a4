using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Wizard.Resources.Strings;

namespace Wizard.Utility
{
    /// <summary>
    /// File helpers whose flags decide whether a failure reaches the caller or is swallowed.
    /// </summary>
    static class FileOps
    {
        /// <summary>
        /// Every character the platform forbids in a file name becomes an underscore, so "a:b?.txt"
        /// becomes "a_b_.txt". Path separators count as invalid, so a full path is flattened too.
        /// </summary>
        public static string ReplaceInvalidFileNameCharacters(string fileName)
        {
            try
            {
                //get list of invalid characters
                string invalidCharsString = new string(Path.GetInvalidFileNameChars());
                //build regex list
                Regex regex = new Regex("[" + Regex.Escape(invalidCharsString) + "]");
                //replace characters with underscore
                return regex.Replace(fileName, "_");
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// With skip left true, any copy failure is swallowed and the caller gets no sign that the
        /// file was not copied.
        /// </summary>
        public static void TryCopyFile(string sourceFile, string destFile, bool overwrite = true, bool skip = true)
        {
            try
            {
                File.Copy(sourceFile, destFile, overwrite);
            }
            catch (Exception)
            {
                if (!skip)
                    throw;//not handled by me
            }
        }

        public static void TryDeleteFile(string filePath)
        {
            try
            {
                File.Delete(filePath);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// With skip true, a failed read returns null rather than an empty list, so callers must
        /// check for null.
        /// </summary>
        public static List<string> TryReadFile(string filePath, bool skip = true)
        {
            try
            {
                return File.ReadAllLines(filePath).ToList();
            }
            catch (Exception)
            {
                if (!skip)
                    throw;
                else return null;
            }
        }

        public static void TryWriteToFile(List<string> fileContents, string filePath)
        {
            try
            {
                File.WriteAllLines(filePath, fileContents);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Files already in the destination are overwritten. The subdirectory list is read before
        /// the destination is created, so a destination nested inside the source is not walked
        /// into.
        /// </summary>
        internal static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);

            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException(Messages.DirNotFound + sourceDirName);
            }

            DirectoryInfo[] dirs = dir.GetDirectories();
            // If the destination directory doesn't exist, create it.
            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            // Get the files in the directory and copy them to the new location.
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                string temppath = Path.Combine(destDirName, file.Name);
                file.CopyTo(temppath, true);
            }

            // If copying subdirectories, copy them and their contents to new location.
            if (copySubDirs)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = Path.Combine(destDirName, subdir.Name);
                    DirectoryCopy(subdir.FullName, temppath, copySubDirs);
                }
            }
        }
    }
}
