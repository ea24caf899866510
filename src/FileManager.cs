/*
 * Static helpers for working with folders and files: creating, moving, copying and deleting them,
 * reading text, comparing folder and file write times, and hashing folder contents. Many methods
 * catch exceptions and report failure by a false return, an empty array or string, or a Unity log
 * entry instead of throwing. Moves and copies recurse per subfolder and hand single files to
 * MoveFile, copyFile or the encryption helper. Checksums are per-file SHA-256 hex strings joined
 * in traversal order, and several methods skip entries whose path contains ".svn".
 */
using System.IO;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

public static class FileManager
{


    private static List<string> AddIntermediateRepositoryPaths(List<string> repositoryPaths, string baseDir)
    {
        var newrepositoryPaths = new List<string>();
        foreach (var repositoryPath in repositoryPaths)
        {
            newrepositoryPaths = AddIntermediateRepositoryPaths(repositoryPath, baseDir);
        }
        return newrepositoryPaths;
    }

    /// <summary>
    /// Builds every cumulative prefix of repositoryPath, starting from the base, and keeps the ones
    /// that do not exist yet. For example, repositoryPath "C:/a/b" with base "C:" splits into "a"
    /// and "b", so the prefixes are "C:", "C:\a" and "C:\a\b". If only "C:" exists, the result is
    /// "C:\a" and "C:\a\b".
    /// </summary>
    public static List<string> AddIntermediateRepositoryPaths(string repositoryPath, string repositoryBasePath)
    {
        var newrepositoryPaths = new List<string>();
        var repositorypathary = new List<string>();
        repositorypathary.Add(repositoryBasePath);
        // The base path is one of the split separators, so it is removed wherever it occurs in the
        // path, not only at the start. Empty pieces left by adjacent separators are dropped.
        repositorypathary.AddRange(repositoryPath.Split(new string[] { repositoryBasePath, "\\", "/" }, StringSplitOptions.RemoveEmptyEntries));

        string path = null;
        for (int i = 0; i < repositorypathary.Count; i++)
        {
            string item = repositorypathary[i];
            if (string.IsNullOrEmpty(path))
                path = item;
            else
                path = path + @"\" + item;

            // The Contains test drops repeated prefixes. Because prefixes are added shallow to
            // deep, creating them in list order builds each parent before its child.
            if (!newrepositoryPaths.Contains(path) && !Directory.Exists(path))
                newrepositoryPaths.Add(path);
        }

        return newrepositoryPaths;
    }

    /// <summary>
    /// Returns one backslash-led cumulative prefix per segment, with no existence check. For
    /// example, "a/b/c" gives "\a", "\a\b" and "\a\b\c". Empty input gives an empty array.
    /// </summary>
    public static string[] IntermediatePaths(string path)
    {
        string[] paths = path.Split(new string[] { "\\", "/" }, System.StringSplitOptions.RemoveEmptyEntries);
        string[] result = new string[paths.Length];
        string current = "";
        for (int i = 0; i < paths.Length; i++)
        {
            result[i] = current + "\\" + paths[i];
            current = current + "\\" + paths[i];
        }
        return result;
    }

    /// <summary>
    /// Creates the missing prefixes in order. The first failure logs and returns false, and any
    /// folders created before it stay in place.
    /// </summary>
    private static bool CreateDirectory(string path, string rootPath)
    {
        var newrepositoryPaths = AddIntermediateRepositoryPaths(path, rootPath);
        foreach (var item in newrepositoryPaths)
        {
            // rootPath is prepended by plain concatenation, with no separator added.
            var itempath = rootPath + item;
            if (!string.IsNullOrEmpty(itempath) && !Directory.Exists(path))
            {
                try
                {
                    Directory.CreateDirectory(itempath);
                }
                catch (Exception e)
                {
                    Debug.LogError("FileManager ERROR: CreateDirectory: " + e + ", " + e.StackTrace);
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// A missing source counts as success because there is nothing to move. A new target is filled
    /// by one MoveTo; an existing target is merged: subfolders, then files, then the source is
    /// deleted if it is empty.
    /// </summary>
    public static bool MoveDirectory(string sourcePath, string targetPath, bool old = false)
    {
        var dir = new DirectoryInfo(sourcePath);
        if (!Directory.Exists(sourcePath))
            return true;       
        // Target prefixes are created before anything is moved. A false result here aborts the
        // move with the source untouched.
        if (!CreateDirectory(targetPath,"")) return false;
        
        if (dir.Exists)
        {
            if (!Directory.Exists(targetPath))
            {               
                try
                {                                      
                    // A single MoveTo moves the whole source tree under the new name.
                    dir.MoveTo(targetPath);                 
                }
                catch (Exception e)
                {
                    Debug.LogError("FileManager ERROR MoveDirectory: " + e + ", " + e.StackTrace);
                    // A retry happens only when old is set, or when the exception text contains
                    // both "sharing violation" and ".tsn" (case-insensitive). The retry creates
                    // the target and recurses with old false. Because the target then exists, the
                    // recursion takes the merge branch, which never calls MoveTo, so the retry
                    // cannot loop.
                    if (old || ((e.ToString().ToLower().Contains("sharing violation") && e.ToString().ToLower().Contains(".tsn"))))
                    {
                        Directory.CreateDirectory(targetPath);
                        return MoveDirectory(sourcePath, targetPath, false);
                    }
                    return false;
                }

            }
            else
            {
                // Subfolders are merged before files, so each one is moved or emptied before the
                // emptiness check below.
                foreach (DirectoryInfo subdir in dir.GetDirectories())
                {
                    if (!MoveDirectory(sourcePath + "/" + subdir.Name, targetPath + "/" + subdir.Name, false))
                        return false;
                }
                FileInfo[] fileInfos = dir.GetFiles();
                foreach (FileInfo file in fileInfos)
                {
                    // In this branch, old is whatever the caller passed. Recursive calls from here
                    // and from the retry pass false.
                    if (!MoveFile(sourcePath + "/" + file.Name, targetPath + "/" + file.Name, old))
                        return false;
                }

                try
                {
                    // The source is deleted only when nothing is left in it. A file that MoveFile
                    // tolerated as locked keeps the source folder alive, and the method still
                    // returns true.
                    if (dir.GetFileSystemInfos().Length == 0)
                        dir.Delete(true);
                }
                catch (Exception e)
                {
                    Debug.LogError("FileManager ERROR MoveDirectory: " + e + ", " + e.StackTrace);
                    return false;
                }


            }

        }
        else
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// A missing source counts as success.
    /// </summary>
    public static bool MoveFile(string sourcePath, string targetPath, bool old = false)
    {
        var file = new FileInfo(sourcePath);
        if (file.Exists)
        {
            try
            {
                // FileInfo.MoveTo(string) throws when the destination exists, so an existing
                // target is overwritten by copying and then deleting the source.
                if (File.Exists(targetPath))
                {
                    file.CopyTo(targetPath, true);
                    file.Delete();
                }
                else
                {
                    file.MoveTo(targetPath);
                }
            }
            catch (Exception e)
            {
                Debug.LogError("FileManager ERROR MoveFile: " + e + ", " + e.StackTrace);
                // The tolerance test matches MoveDirectory's. A tolerated failure returns true
                // with the source left in place, so callers cannot tell it apart from a real move.
                if (old || ((e.ToString().ToLower().Contains("sharing violation") && e.ToString().ToLower().Contains(".tsn"))))
                {

                    return true;

                }
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Deletes the top-level files and folders of the folder and skips any whose full path contains
    /// ".svn". Folders are deleted recursively, and individual failures are silently ignored. If
    /// the root path itself contains ".svn", nothing is deleted.
    /// </summary>
    public static void ClearWorkingCopy(string absoluterepositoryPath)
    {
        if (Directory.Exists(absoluterepositoryPath))
        {
            var files = Directory.GetFiles(absoluterepositoryPath);
            foreach (var file in files)
            {
                if (!file.Contains(".svn"))
                {
                    try
                    {
                        File.Delete(file);
                    }
                    catch { }
                }
            }
            var subdirs = Directory.GetDirectories(absoluterepositoryPath);
            foreach (var subdir in subdirs)
            {
                if (!subdir.Contains(".svn"))
                {
                    try
                    {
                        Directory.Delete(subdir, true);
                    }
                    catch { }
                }
            }
        }
    }

    /// <summary>
    /// Directory.CreateDirectory also creates missing parents. Empty paths and paths that already
    /// exist are ignored, and failures are logged, not thrown.
    /// </summary>
    public static void createintermediatefolders(string absoluterepositoryPath)
    {
        var repositoryPath = absoluterepositoryPath;
        if (!string.IsNullOrEmpty(repositoryPath) && !Directory.Exists(repositoryPath))
        {
            Debug.Log("Creating path " + repositoryPath);
            try
            {
                Directory.CreateDirectory(repositoryPath);
            }
            catch (Exception e)
            {
                Debug.LogError("FileManager ERROR createintermediatefolders: " + e);
            }
        }
    }

    /// <summary>
    /// Sets a fixed, very early write time so the folder compares as older in isOlderThan. Errors,
    /// including a missing folder, are swallowed.
    /// </summary>
    public static void DeprecateDirectory(string directory)
    {
        try
        {
            var oldtime = new System.DateTime(1990, 1, 1);
            Directory.SetLastWriteTime(directory, oldtime);
        }
        catch
        {

        }
    }

    /// <summary>
    /// Sets the target's write time to the source's plus five seconds. Afterwards,
    /// isOlderThan(sourcedir, targetdir) returns false. Exceptions propagate.
    /// </summary>
    public static void setolderthan(string sourcedir, string targetdir)
    {
        var sourcetime = Directory.GetLastWriteTime(sourcedir);
        var targetTIme = sourcetime.AddSeconds(5);
        Directory.SetLastWriteTime(targetdir, targetTIme);
    }


    /// <summary>
    /// Splits at the last backslash into folder and name. A path without a backslash makes
    /// LastIndexOf return -1, and Substring then throws outside any catch.
    /// </summary>
    public static void createFile(string file, string content, bool thisone)
    {

        var pathf = file.Substring(0, file.LastIndexOf("\\"));
        var namef = file.Substring(file.LastIndexOf("\\") + 1);


        createFile(pathf, namef, content);

    }
    public static void createFile(string path, string name, string content = "")
    {

        try
        {
            Debug.LogWarning("FileManager createFile: trying to create " + path + "\\" + name);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            // File.Create creates or truncates the file, and Close releases its handle so
            // WriteAllText can open it. Failures are logged, not thrown.
            File.Create(path + @"\" + name).Close();
            File.WriteAllText(path + @"\" + name, content);

        }
        catch (Exception e)
        {
            Debug.LogError("FileManager ERROR createFile: " + e);
        }
    }

    /// <summary>
    /// The file version of setolderthan, with the same five-second offset taken from a folder's
    /// write time.
    /// </summary>
    public static void setolderthanFile(string sourcedir, string filepath)
    {
        var sourcetime = Directory.GetLastWriteTime(sourcedir);
        var targetTIme = sourcetime.AddSeconds(5);
        File.SetLastWriteTime(filepath, targetTIme);
    }

    public static string readRawFile(string path)
    {
        return File.ReadAllText(path);

    }

    /// <summary>
    /// Stamps a fixed, very early time that differs from DeprecateDirectory's, so the folder
    /// compares as older than any normally dated source. Exceptions propagate.
    /// </summary>
    public static void seterror(string targetdir)
    {

        var oldtime = new System.DateTime(1710, 10, 10);

        Directory.SetLastWriteTime(targetdir, oldtime);
    }

    /// <summary>
    /// Returns true only when the target is strictly earlier, so equal times count as not older. A
    /// missing path reads as a fixed far-past time, so a missing target counts as older.
    /// </summary>
    public static bool isOlderThan(string sourcedir, string targetdir)
    {
        var targetTime = Directory.GetLastWriteTime(targetdir);
        var sourcetime = Directory.GetLastWriteTime(sourcedir);

        return (targetTime.CompareTo(sourcetime) < 0);
    }

    /// <summary>
    /// Same strict comparison as isOlderThan, but the target's time comes from a file. Both times
    /// are logged.
    /// </summary>
    public static bool isOlderThanFile(string sourcedir, string targetfile)
    {
        var targetTime = File.GetLastWriteTime(targetfile);
        var sourcetime = Directory.GetLastWriteTime(sourcedir);

        Debug.Log(targetfile + ": " + targetTime);
        Debug.Log(sourcedir + ": " + sourcetime);

        return (targetTime.CompareTo(sourcetime) < 0);
    }

    public static bool existDirectory(string path)
    {
        try { return Directory.Exists(path); }
        catch { return false; }
    }

    /// <summary>
    /// Forward slashes become backslashes, and missing parents are created. Any exception gives
    /// false.
    /// </summary>
    public static bool CreateDirectory(string path)
    {
        try
        {
            Directory.CreateDirectory(path.Replace("/", "\\"));
            return true;
        }
        catch
        {
            return false;
        }
    }

    public static bool DeleteDirectory(string path)
    {
        try
        {
            // Recursive delete. A missing folder throws inside the try, so it also returns false.
            Directory.Delete(path, true);
            return true;
        }
        catch
        {
            return false;
        }
    }

    public static bool existFile(string path)
    {
        try { return File.Exists(path); }
        catch { return false; }
    }

    public static string[] readFile(string path)
    {

        var lines = File.ReadAllText(path);

        // Removing "\r" makes CRLF and LF files split into the same lines. A trailing newline
        // yields a final empty element.
        lines = lines.Replace("\r", "");

        var sep = new string[] { "\n" };

        return lines.Split(sep, System.StringSplitOptions.None);

    }

    /// <summary>
    /// Reads line+1 lines and returns the last one read, so line is zero-based. Reading past the
    /// end returns null, and a negative line returns an empty string.
    /// </summary>
    public static string readline(string path, int line = 0)
    {
        string line_of_text = string.Empty;
        var file = new System.IO.StreamReader(path);
        for (int i = 0; i <= line; i++)
        {
            line_of_text = file.ReadLine();
        }
        file.Close();
        return line_of_text;

    }

    public static bool copyFile(string sourcepath, string destinationpath)
    {
        // Forward slashes become backslashes, and each pair of backslashes becomes one, so a
        // leading "\\" becomes "\".
        sourcepath = sourcepath.Replace(@"/", @"\").Replace(@"\\", @"\");
        destinationpath = destinationpath.Replace(@"/", @"\").Replace(@"\\", @"\");
        try
        {

            // The parent folder is the text before the last backslash. A path with no backslash
            // makes Remove throw, and the catch returns false.
            if (!existDirectory(destinationpath.Remove(destinationpath.LastIndexOf("\\"), destinationpath.Length - destinationpath.LastIndexOf("\\"))))
            {
                CreateDirectory(destinationpath.Remove(destinationpath.LastIndexOf("\\"), destinationpath.Length - destinationpath.LastIndexOf("\\")));
            }

            // File.Copy without an overwrite flag throws on an existing target, so the target is
            // deleted first.
            if (existFile(destinationpath))
            {
                DeleteFile(destinationpath);
            }

            File.Copy(sourcepath, destinationpath);

            return true;
        }
        catch (Exception)
        {
            return false;
        }



    }

    /// <summary>
    /// Returns false both when the file is missing and when deletion fails.
    /// </summary>
    public static bool DeleteFile(string path)
    {
        try
        {
            if (existFile(path))
            {
                File.Delete(path);
                return true;
            }
            else
                return false;
        }
        catch { return false; }
    }

    /// <summary>
    /// With no pattern, only the top level is listed and searchoption is ignored. Any error yields
    /// an empty array.
    /// </summary>
    public static string[] ObtainFilesInADirectory(string path, string pattern = "", SearchOption searchoption = SearchOption.AllDirectories)
    {
        string[] directories;
        if (string.IsNullOrEmpty(pattern))
        {
            try
            {
                directories = Directory.GetFiles(path);
            }
            catch
            {
                directories = new string[0];
            }
        }
        else
        {
            try
            {
                directories = Directory.GetFiles(path, pattern, searchoption);
            }
            catch
            {
                directories = new string[0];
            }
        }

        return directories;

    }

    public static string[] ObtainSubDirectories(string path)
    {
        try { return Directory.GetDirectories(path); }
        catch { return new string[0]; }
    }

    /// <summary>
    /// Deletes only top-level files whose name contains filter, or all of them when filter is
    /// empty. The first error stops the remaining deletions and is logged.
    /// </summary>
    public static void deleteFilesInaDirectory(string path, string filter = "")
    {
        try
        {
            var di = new DirectoryInfo(path);

            foreach (FileInfo file in di.GetFiles())
            {
                if (string.IsNullOrEmpty(filter))
                {
                    file.Delete();
                }
                else if (file.Name.Contains(filter))
                {
                    file.Delete();
                }
            }



        }
        catch (SystemException e)
        {
            Debug.LogError("ERROR deleteFilesInaDirectory: " + e + ", " + e.StackTrace);
        }

    }
    /// <summary>
    /// A missing source only logs a warning and returns. Files are copied before subfolders, and a
    /// false result from copyFile does not stop the walk.
    /// </summary>
    public static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs, bool encrypt = false)
    {
        if (!Directory.Exists(sourceDirName))
        {
            Debug.LogWarning("<color=red>" + sourceDirName + " no se encuentra el directorio</color>");
            return;
        }


        DirectoryInfo dir = new DirectoryInfo(sourceDirName);

        DirectoryInfo[] dirs = dir.GetDirectories();
        if (!dir.Exists)
        {
            throw new DirectoryNotFoundException(
                "Source directory does not exist or could not be found: "
                + sourceDirName);
        }

        if (!Directory.Exists(destDirName))
        {
            Directory.CreateDirectory(destDirName);
        }

        FileInfo[] files = dir.GetFiles();
        foreach (FileInfo file in files)
        {
            string temppath = Path.Combine(destDirName, file.Name);
            if (encrypt)
            {
                Encryption.CreateEncryptedFile(file.FullName, temppath);
            }
            else
            {
                FileManager.copyFile(file.FullName, temppath);
            }

        }

        if (copySubDirs)
        {
            foreach (DirectoryInfo subdir in dirs)
            {
                string temppath = Path.Combine(destDirName, subdir.Name);
                DirectoryCopy(subdir.FullName, temppath, copySubDirs, encrypt);
            }
        }
    }

    /// <summary>
    /// Same walk as the other overload, but it skips every file whose path contains ".meta". It
    /// also skips files and subfolders whose full path matches a filterpaths entry, compared
    /// case-insensitively.
    /// </summary>
    public static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs, List<string> filterpaths, bool encrypt = false)
    {
        if (!Directory.Exists(sourceDirName))
        {
            Debug.LogWarning("<color=red>" + sourceDirName + " no se encuentra el directorio</color>");
            return;
        }


        DirectoryInfo dir = new DirectoryInfo(sourceDirName);

        DirectoryInfo[] dirs = dir.GetDirectories();
        if (!dir.Exists)
        {
            throw new DirectoryNotFoundException(
                "Source directory does not exist or could not be found: "
                + sourceDirName);
        }

        if (!Directory.Exists(destDirName))
        {
            Directory.CreateDirectory(destDirName);
        }

        FileInfo[] files = dir.GetFiles();
        foreach (FileInfo file in files)
        {
            bool deletefile = false;
            if (!file.FullName.ToLower().Contains(".meta"))
            {
                foreach (String itemfile in filterpaths)
                {
                    var f = new FileInfo(itemfile);
                    // Entries are expanded by FileInfo, so relative filter paths are resolved
                    // against the current working directory before comparison.
                    if (f.FullName.ToLower().Equals(file.FullName.ToLower()) || (f.FullName.ToLower() + ".meta").Equals(file.FullName.ToLower()))
                    {
                        deletefile = true;
                        break;
                    }
                }
                if (!deletefile)
                {
                    string temppath = Path.Combine(destDirName, file.Name);
                    if (encrypt)
                    {
                        Encryption.CreateEncryptedFile(file.FullName, temppath);
                    }
                    else
                    {
                        FileManager.copyFile(file.FullName, temppath);
                    }
                }
            }

        }

        if (copySubDirs)
        {
            foreach (DirectoryInfo subdir in dirs)
            {
                bool deletedir = false;
                foreach (String itemfile in filterpaths)
                {
                    var d = new DirectoryInfo(itemfile);
                    if (d.FullName.ToLower().Equals(subdir.FullName.ToLower()) || (d.FullName.ToLower() + ".meta").Equals(subdir.FullName.ToLower()))
                    {
                        deletedir = true;
                        break;
                    }
                }
                if (!deletedir)
                    DirectoryCopy(subdir.FullName, destDirName + @"\" + subdir.Name, copySubDirs, filterpaths, encrypt);
            }
        }
    }

    /// <summary>
    /// Returns files and folders depth-first, with each folder followed by its contents. If dirPath
    /// contains filter, the result is empty. Nested calls always use ".svn", whatever filter the
    /// caller passed.
    /// </summary>
    public static string[] ObtainAllDirectories(string dirPath, string filter = ".svn")
    {

        List<string> results = new List<string>();
        DirectoryInfo dir = new DirectoryInfo(dirPath);
        if (!dirPath.Contains(filter))
        {
            foreach (var file in dir.GetFiles())
            {
                results.Add(file.FullName);
            }

            foreach (var tempdir in dir.GetDirectories())
            {
                results.Add(tempdir.FullName);
                results.AddRange(ObtainAllDirectories(tempdir.FullName, ".svn"));
            }
        }
        return results.ToArray();

    }

    /// <summary>
    /// A SystemException gives an empty string, which is also the result for a folder with no
    /// hashed files.
    /// </summary>
    public static string createCheckSum(string pathtobechecked, string VersionFileName, bool recursive = true)
    {
        try
        {
            return GetDirectoryCheckSum(pathtobechecked, VersionFileName, recursive);
        }
        catch (SystemException e)
        {
            Debug.LogError("Filemanager: ERROR creating CheckSum: " + e + ", " + e.StackTrace);
            return string.Empty;
        }
    }

    /// <summary>
    /// Concatenates subfolder checksums first, then one 64-character hash per file. For example,
    /// three files give a 192-character string. The order follows GetDirectories and GetFiles, and
    /// file names containing VersionFileName are left out.
    /// </summary>
    public static string GetDirectoryCheckSum(string directory, string VersionFileName, bool recursive = true)
    {
        string checkSum = "";
        DirectoryInfo dir;
        FileInfo[] files;
        DirectoryInfo[] directories;
        try
        {
            dir = new DirectoryInfo(directory);
        }
        catch (Exception e)
        {

            Debug.LogError("ERROR GetDirectoryCheckSum: " + e + ", " + e.StackTrace);

            return checkSum;
        }
        files = dir.GetFiles();
        directories = dir.GetDirectories();

        if (recursive)
        {
            foreach (DirectoryInfo subDir in directories)
            {
                if (!subDir.Name.Contains(".svn"))
                {
                    checkSum = checkSum + GetDirectoryCheckSum(subDir.FullName, VersionFileName);
                }

            }
        }

        foreach (FileInfo file in files)
        {
            if (!file.Name.Contains(VersionFileName))
            {
                checkSum = checkSum + GetChecksum(file);
            }

        }
        return checkSum;
    }

    /// <summary>
    /// FileShare.ReadWrite lets the hash be read while other handles still have the file open. The
    /// result is uppercase hex with the dashes removed.
    /// </summary>
    public static String GetChecksum(FileInfo fileinfo)
    {
        FileStream f = fileinfo.Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        f.Position = 0;
        var sha = new SHA256Managed();
        byte[] checkSum = sha.ComputeHash(f);

        f.Close();
        return BitConverter.ToString(checkSum).Replace("-", string.Empty);
    }

}
