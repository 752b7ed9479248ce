/*
 * Caches log text as files named after the log ID in the temp data folder, reads them back, and
 * opens them with the shell's default program. Errors go to the exception handler and are not
 * rethrown, so callers see an empty result or nothing happening instead of an exception.
 */
using System;
using System.IO;
using System.Windows;
using Torroto.Core.Constants;
using Torroto.Core.Exceptions;
using Torroto.Core.Services;

namespace Torroto.UI.ManagementStudio
{
  class DocumentCache
  {
    private static string sTempFolder = FolderConstants.TempDataFolderPath;

    public static void StoreLogFile(string sLogText, string sLogID)
    {
      FileStream fs = null;
      // Uses the same pattern as GetLogFilePath, so the two must change together for stored logs
      // to be found again.
      string sFilePath = string.Format(@"{0}\{1}.txt", sTempFolder, sLogID);

      try
      {
        // An existing file is kept as it is, so the first text stored for an ID wins and later
        // calls for that ID write nothing.
        if (!FileService.FileExists(sFilePath))
        {
          fs = FileService.CreateFile(sFilePath, FileShare.None, false);
          StreamWriter sw = new StreamWriter(fs);
          sw.Write(sLogText);
          sw.Flush();
        }
      }
      catch (Exception ex)
      {
        ExceptionHandler.HandleException(ex, false);
      }
      finally
      {
        FileService.CloseFile(fs);
      }
    }

    public static string GetLogFile(string sLogID)
    {
      FileStream fs = null;
      string sLogFilePath = string.Empty;
      string sReturnText = string.Empty;
      
      try
      {
        sLogFilePath = GetLogFilePath(sLogID);
        if (FileService.FileExists(sLogFilePath))
        {
          // The result stays empty when the file is missing or reading fails.
          sReturnText = FileService.ReadTextFile(sLogFilePath);
        }
      }
       catch (Exception ex)
      {
        ExceptionHandler.HandleException(ex, false);
      }
      finally
      {
        FileService.CloseFile(fs);
      }

       return sReturnText;
    }

    public static void OpenLogFile(Window win,string sLogID)
    {
      string sLogFilePath = string.Empty;

      try
      {
        sLogFilePath = GetLogFilePath(sLogID);
        if (FileService.FileExists(sLogFilePath))
        {
          // Starting a .txt path hands it to the shell, which opens it in the program associated
          // with that extension.
          System.Diagnostics.Process.Start(sLogFilePath);
        }
      }
      catch (Exception ex)
      {
        ExceptionHandler.HandleException(ex, false);
        UiHelper.ShowError(win, "Error opening log file");
      }
    }

    private static string GetLogFilePath(string sLogID)
    {
      return string.Format(@"{0}\{1}.txt", sTempFolder, sLogID);
    }
  }
}
