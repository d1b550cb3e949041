using System;
using System.IO;

namespace JobVersioning
{
    public class LogWriter
    {
        // Appends the message with its time as one line, or starts the file anew when overwrite
        // is true.
        public void LogWrite(string fileName, string message, bool overwrite)
        {
            using (StreamWriter logFile = new StreamWriter(fileName, !overwrite))
            {
                logFile.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message);
            }
        }
    }
}
