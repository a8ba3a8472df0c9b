/*
 * Holds the message table read from XML and looks up entries by numeric id. ReplaceLFs turns the
 * two-character escapes into control characters in place, so calling it once after loading spares
 * each lookup that work. Each lookup takes the first entry whose Id equals the msgID and falls
 * back between the screen and log texts when one is empty. When the severity is nonzero, it
 * prefixes the result with "[nnnn] ".
 */
using System;
using System.Xml.Serialization;

namespace FileManager
{
    [Serializable]
    public class messageSerializer
    {
        [XmlElementAttribute]
        public MessageStrings[] MessageString;

        public void ReplaceLFs()
        {
            string lf = "\n";
            string tab = "\t";
            // Expects MessageString to be non-null, and each Message and LogMessage too. The \n
            // escape is converted in both texts, but \t only in Message.
            for (int i = 0; i < MessageString.Length; i++)
            {
                MessageString[i].Message = MessageString[i].Message.Replace(@"\n", lf);
                MessageString[i].LogMessage = MessageString[i].LogMessage.Replace(@"\n", lf);
                MessageString[i].Message = MessageString[i].Message.Replace(@"\t", tab);
            }
        }

        public bool GetMessage(msgID errID, out string s, out int errLevel)
        {
            bool found = false;
            s = "";
            errLevel = 0;

            // The loop stops at the first match, so with duplicate Ids the earlier entry wins.
            // With no match, it returns false with "" and level 0.
            for (int i = 0; i < MessageString.Length && !found; i++)
            {
                if (MessageString[i].Id == (int)errID)
                {
                    s = MessageString[i].Message;

                    if (s == "" && MessageString[i].LogMessage != "")
                        s = MessageString[i].LogMessage;

                    errLevel = MessageString[i].Severity;
                    if (errLevel != 0)
                        s = string.Format("[{0:0000}] ", (int)errID) + s;
                    found = true;
                }
            }

            return found;
        }

        public bool GetLogMessage(msgID errID, out string ls, out int errLevel)
        {
            bool found = false;
            ls = "";
            errLevel = 0;

            for (int i = 0; i < MessageString.Length && !found; i++)
            {
                if (MessageString[i].Id == (int)errID)
                {
                    // This prefers LogMessage and falls back to Message, the reverse of
                    // GetMessage.
                    ls = (MessageString[i].LogMessage == "") ? MessageString[i].Message : MessageString[i].LogMessage;
                    errLevel = MessageString[i].Severity;
                    if (errLevel != 0)
                        ls = string.Format("[{0:0000}] ", (int)errID) + ls;
                    found = true;
                }
            }

            return found;

        }
        /// <summary>
        /// Fills both texts in one pass, with the same fallbacks and id prefix as the two
        /// single-text lookups.
        /// </summary>
        public bool GetMessage(msgID errID, out string s, out string ls, out int errLevel)
        {
            bool found = false;
            s = "";
            ls = "";
            errLevel = 0;

            for (int i = 0; i < MessageString.Length && !found; i++)
            {
                if (MessageString[i].Id == (int)errID)
                {
                    ls = (MessageString[i].LogMessage == "") ? MessageString[i].Message : MessageString[i].LogMessage;
                    s = MessageString[i].Message;

                    if (s == "" && MessageString[i].LogMessage != "")
                        s = MessageString[i].LogMessage;

                    errLevel = MessageString[i].Severity;
                    if (errLevel != 0)
                    {
                        ls = string.Format("[{0:0000}] ", (int)errID) + ls;
                        s = string.Format("[{0:0000}] ", (int)errID) + s;
                    }
                    found = true;
                }
            }

            return found;

        }

        /// <summary>
        /// XmlSerializer fills these from elements of the same name. Missing elements keep the
        /// defaults, so absent texts read as "" rather than null.
        /// </summary>
        public class MessageStrings
        {
            [XmlElementAttribute]
            public int Id = 0;
            [XmlElementAttribute]
            public int Severity = 0;
            [XmlElementAttribute]
            public string Message = "";
            [XmlElementAttribute]
            public string LogMessage = "";
        }

        

    }
}
