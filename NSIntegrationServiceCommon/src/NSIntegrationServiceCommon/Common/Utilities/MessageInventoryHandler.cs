using System.IO;


namespace NSIntegrationServiceCommon.Common.Utilities
{
    public static class MessageInventoryHandler
    {
        
        static MessageInventoryHandler()
        {
        }

        
        public static string LoadMessage(string key, ServiceConfig settings)
        {
            string fileName = key;

            StreamReader sr = new StreamReader(key);
            string message = sr.ReadToEnd();
            sr.Close();
            File.Delete(fileName);

            return message;
        }

        public static string SaveMessage(string nsMessage, ServiceConfig settings)
        {
            string key = System.Guid.NewGuid().ToString();
            string fileName = settings.MessageTempFiles + key + ".xml";

            StreamWriter sw = new StreamWriter(fileName);
            sw.Write(nsMessage);
            sw.Close();

            return fileName;
        }
    }
}
