/*
 * Static file helpers that write a text file, replacing any previous copy, and read a whole text
 * file back. Busy is raised while either call runs. Writing reports its outcome as a message
 * string, while reading reports it as a bool plus a ref result.
 */
using UnityEngine;

using System;
using System.IO;
using System.Xml;

namespace V_Lib
{
    public class XmlHelper : MonoBehaviour
    {
        /// <summary>
        /// Static, so it is shared by every caller. It is set true on entry and reset before each
        /// normal return.
        /// </summary>
        public static bool Busy { get; private set; }

        /// <summary>
        /// The path is built by plain concatenation, so fileLocation must end with a separator (for
        /// example ".../XML/" + "XML_Pais.xml"). An existing file is deleted before writing. Errors
        /// come back as message text instead of exceptions, so callers cannot tell success from
        /// failure by the return type.
        /// </summary>
        private static string CreateXmlLocal(string fileLocation, string fileName, string data)
        {
            Busy = true;
            try
            {
                if (!Directory.Exists(fileLocation))
                    Directory.CreateDirectory(fileLocation);

                FileInfo theSourceFile = new FileInfo(fileLocation + fileName);

                if (theSourceFile.Exists)
                {
                    try
                    {
                        theSourceFile.Delete();
                    }
                    catch (IOException e)
                    {
                        Busy = false;
                        return "Erro ao tentar deletar o arquivo: " + e.Message;
                    }
                }

                // CreateText writes UTF-8. The delete above means the file holds only the new
                // data.
                StreamWriter writer = theSourceFile.CreateText();

                writer.Write(data);
                writer.Close();

                Busy = false;
                Debug.Log("Xml Created at " + theSourceFile.Directory + "\\" + fileName);

                return "Xml Created at " + theSourceFile.Directory + "\\" + fileName;
            }
            catch (Exception e)
            {
                Busy = false;
                Debug.Log("Error: " + e.Message);
                return e.Message;
            }
        }

        /// <summary>
        /// Unlike LoadXML, this takes the folder and the file name separately.
        /// </summary>
        public static string CreateXML(string fileLocation, string fileName, string data)
        {
            return CreateXmlLocal(fileLocation, fileName, data);
        }

        /// <summary>
        /// Takes the full file path. A missing file returns false and leaves data unchanged, and
        /// read errors are not caught.
        /// </summary>
        public static bool LoadXML(string fileLocation, ref string data)
        {
            Busy = true;

            FileInfo theSourceFile = new FileInfo(fileLocation);

            if (!theSourceFile.Exists)
            {
                Busy = false;
                return false;
            }

            StreamReader reader = File.OpenText(fileLocation);

            string answer = reader.ReadToEnd();
            reader.Close();

            data = answer;

            Debug.Log("Xml Loaded from " + fileLocation);

            Busy = false;

            return true;
        }
    }
}
