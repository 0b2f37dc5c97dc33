/*
 * Appends a timestamped message and data block to a per-day text file in the machine-wide
 * application data folder. Any failure is caught; the first one also creates the log directory,
 * then each retry waits 100 ms and calls itself again.
 */
namespace LoggerProject
{
  public class Logger
  {
    public static void writeLog(string message, string data, int attempt = 0)
    {
      try
      {
        string commonFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "/";
        string strLogText = message + " .      " + System.DateTime.Now.ToString() + System.Environment.NewLine
          + data + System.Environment.NewLine + System.Environment.NewLine;

        // Month, day and year are not zero-padded, so each calendar day gets its own file.
        System.IO.File.AppendAllText(commonFolder + "TalveVia/Web Client Integration Tool/log/LogFile_" +
          System.DateTime.Now.Month + "-" + System.DateTime.Now.Day + "-" + System.DateTime.Now.Year + ".txt", strLogText);
      }
      catch
      {
        if (attempt == 0)
        {
          string commonFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "/";
          if (!System.IO.Directory.Exists(commonFolder + "TalveVia/Web Client Integration Tool/log"))
          {
            System.IO.Directory.CreateDirectory(commonFolder + "TalveVia/Web Client Integration Tool/log");
          }
        }
        System.Threading.Thread.Sleep(100);
        // Attempts 0 through 10 give at most eleven writes, after which the message is silently
        // dropped.
        if (attempt < 10)
        {
          writeLog(message, data, attempt + 1);
        }
      }
    }
  }
}
