/*
 * SaveMessage writes message text to a new GUID-named file and returns its path; LoadMessage reads
 * that file back and deletes it, so each saved message can be loaded once.
 */
using System.IO;


namespace NSIntegrationServiceCommon.Common.Utilities
{
    public static class MessageInventoryHandler
    {
        
        static MessageInventoryHandler()
        {
        }

        
        public static string LoadMessage(string fileName, ServiceConfig settings)
        {
            StreamReader sr = new StreamReader(fileName);
            string message = sr.ReadToEnd();
            sr.Close();
            File.Delete(fileName);

            return message;
        }

        public static string SaveMessage(string nsMessage, ServiceConfig settings)
        {
            string key = System.Guid.NewGuid().ToString();
            // The parts are joined by plain concatenation, so MessageTempFiles needs a trailing
            // separator for the file to land inside that folder.
            string fileName = settings.MessageTempFiles + key + ".xml";

            StreamWriter sw = new StreamWriter(fileName);
            sw.Write(nsMessage);
            sw.Close();

            return fileName;
        }
    }
}
