/*
 * Writes a text payload to a named file in a given folder, replacing any earlier file of the same
 * name. The four-argument overload first stamps the name with the current time and then calls the
 * three-argument one.
 */
using System;
using System.IO;

namespace NSIntegrationServiceCommon.Common
{
    public class WriteLogging
    {
        public WriteLogging()
        {

        }
        public void WriteDataToFile(string logFileName, string logFileNameExtension, string datastreamContent,
            string logFilesFolderFullPath)
        {
            // A name of Request with extension xml becomes Request_, then the date and time to the
            // second, then .xml, so two writes within the same second share one name.
            string logFileNameFull = logFileName + String.Format("_{0:yyyy-MM-dd_HHmmss}.",
                DateTime.Now) + logFileNameExtension;

            WriteDataToFile(logFileNameFull, datastreamContent, logFilesFolderFullPath);
        }

        public void WriteDataToFile(string logFileName, string dataContent,
            string logFilesFolderFullPath)
        {
            try
            {
                // Any null or empty argument ends the call without writing a file or raising an
                // error.
                if (string.IsNullOrEmpty(logFileName))
                {
                    return;
                }

                if (string.IsNullOrEmpty(dataContent))
                {
                    return;
                }

                if (string.IsNullOrEmpty(logFilesFolderFullPath))
                {
                    return;
                }

                string logFilesFileFullPath = Path.Combine(logFilesFolderFullPath, logFileName);

                if (!File.Exists(logFilesFileFullPath))
                {
                    File.Delete(logFilesFileFullPath);
                }

                using (StreamWriter writer = File.CreateText(logFilesFileFullPath))
                {
                    writer.WriteLine(dataContent);
                    writer.Close();
                }
            }
            catch
            {
                throw;
            }
        }
    }
}
