/*
 * Starts the program path stored in settings through the shell, working in its own folder, or
 * shows a translated message when the file is missing.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;

namespace App
{
  public class RunProgram
  {
    public RunProgram()
    {
    }

    // Run the application
    public static void RunApplication()
    {
      string progFilePath = AppSettings.ProgramPath;
      // A whitespace-only path counts as unset and returns without any message.
      if (progFilePath.Trim().Length == 0)
        return;

      if (File.Exists(progFilePath))
      {
        // The working directory is the program's folder, so C:\Tools\a.exe runs in C:\Tools.
        string progPath = Path.GetDirectoryName(progFilePath);

        Process process = new Process();
        process.StartInfo.FileName = progFilePath;
        process.StartInfo.WorkingDirectory = progPath;
        process.StartInfo.UseShellExecute = true;
        process.Start();
        // Disposing frees only this handle; the started program keeps running.
        process.Dispose();
      }
      else
      {
        string caption = AppLanguage.Translate("runApp", "runProgram");
        string text = AppLanguage.Translate("runApp", "pathNotFound");
        MessageBox.Show(text, caption);
      }
    }
  }
}
