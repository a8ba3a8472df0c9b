using System;
using System.Text;
using System.Xml.Serialization;
using System.Data;
using System.IO;

namespace FileManager
{
    // ErrorLog - class to write error messages to a log

    public class ErrorLog
    {

        #region member_vars
        public string fileName = "";
        /// <summary>
        /// Stays null if loading fails, because the constructor then throws.
        /// </summary>
        private messageSerializer mser;
        private int hiSevLevel = 0;
        private int curSevLevel = 0;
        private msgID hiSevID = msgID.MSG_Undefined;
        #endregion
        

        #region Public_Methods
        /// <summary>
        /// Throws if messageStrings.xml cannot be opened or parsed.
        /// </summary>
        public ErrorLog(string s)
        {
            fileName = s;
            Initialize();
        }

        public int GetHighestError()
        {
            return hiSevLevel;
        }

        public msgID GetHighestErrorID()
        {
            return hiSevID;
        }

        public string GetHighestErrorMessage()
        {
            return GetMessage(hiSevID);
        }

        public int GetCurrentSeverity()
        {
            return curSevLevel;
        }


        /// <summary>
        /// A known ID with no catalogue entry returns "" and logs nothing; only MSG_Undefined or a
        /// missing catalogue writes the "not found" line.
        /// </summary>
        public string GetMessage(msgID errID)
        {
            string retstr = "";
            // Looking up a message also updates the severity tracking, so a plain lookup counts as
            // an error occurrence.
            if (mser != null && errID != msgID.MSG_Undefined)
            {
                int sevLevel;
                if (mser.GetMessage(errID, out retstr, out sevLevel))
                {
                    UpdateSevLevel(sevLevel, errID);
                }
            }
            else
            {
                WriteToLog(String.Format("Error: message {0} not found.", (int)errID));
            }
            return retstr;
        }

        public string GetLogMessage(msgID errID)
        {
            string retstr = "";

            if (mser != null && errID != msgID.MSG_Undefined)
            {
                int sevLevel;
                if (mser.GetLogMessage(errID, out retstr, out sevLevel))
                {
                    UpdateSevLevel(sevLevel, errID);
                }
            }
            else
            {
                WriteToLog(String.Format("Error: log message {0} not found.", (int)errID));
            }
            return retstr;
        }

        public void WriteToLog(msgID errID)
        {
            string main; int s;
            if (fileName == "")
                return;
            if (errID == msgID.MSG_Undefined)
                return;
            // If the ID is not in the catalogue, main is "" and the string overload skips writing.
            if (mser.GetLogMessage(errID, out main, out s))
            {
                UpdateSevLevel(s, errID);
            }
            WriteToLog(main);
        }

        
        public string GetNewLogFilename()
        {
            string fn = "";
            DateTime timenow = System.DateTime.Now;
            // Two rotations in the same second produce the same name, and File.Move then throws;
            // the empty catch drops that entry.
            fn = string.Format("ErrorLog-{0}.txt", timenow.ToString("yyyyMMddHHmmss"));

            return fn;
        }

        public void WriteToLog(string s)
        {
            if (fileName == "")
                return;

            if (s == "")
                return;
            // open the file....append to it....
            if (File.Exists(fileName))
            {
                FileStream fs = null;
                try
                {
                    fs = File.Open(fileName, FileMode.Append);    // not thread safe but we'll take a chance

                    // if the file is "too big", start a new one.
                    if (fs.Length > 500000)
                    {
                        // close the file
                        fs.Close();

                        // create a time+date filename that should be very unique
                        string newfn = GetNewLogFilename();

                        // move(rename) the existing file, beside it
                        File.Move(fileName, Path.Combine(Path.GetDirectoryName(fileName), newfn));

                        // create a new file with same old filename
                        using (FileStream fs2 = File.Create(fileName))
                        {
                            AddText(fs2, s);
                            fs2.Close();
                        }

                    }
                    else
                    {
                        // just add to the existing file
                        fs.Seek(0, SeekOrigin.End);
                        AddText(fs, s);
                        fs.Close();
                    }

                }
                catch
                {
                    if (fs != null)
                        fs.Close();
                }
            }
            else
            {
                // The first write creates the file; exceptions here are not caught.
                using (FileStream fs = File.Create(fileName))
                {
                    AddText(fs, s);
                    fs.Close();
                }
            }

        }
        #endregion

        #region Private_Methods
        private bool Initialize()
        {
            // read our messageStrings
            XmlSerializer xs;
            string fn = "messageStrings.xml";
            // The relative path resolves against the current working directory.
            FileStream fs = new FileStream(fn, FileMode.Open);
            try
            {
                xs = new XmlSerializer(typeof(messageSerializer));
                mser = (messageSerializer)xs.Deserialize(fs as Stream);
                // added this step, to replace any \n w/ real Linefeeds.
                // this way each public function does not have to do this on each access.
                mser.ReplaceLFs();  

                fs.Close();
            }
            catch
            {
                fs.Close();
                throw new Exception("Problem reading " + fn);
            }
            
            return true;
        }

        private void UpdateSevLevel(int sevLevel, msgID errID)
        {
            curSevLevel = sevLevel;
            // Positive levels only raise the maximum while it is still non-negative; any negative
            // level lower than the current one takes precedence and then sticks.
            if (sevLevel > hiSevLevel && hiSevLevel >= 0)
            {
                hiSevLevel = sevLevel;
                hiSevID = errID;
            }
            else if (sevLevel < hiSevLevel && sevLevel < 0)
            {
                hiSevLevel = sevLevel;
                hiSevID = errID;
            }
        }

        private void AddText(FileStream fs, string v)
        {
            // add a timestamp
            DateTime timenow = System.DateTime.Now;
            // Each entry begins with CRLF, so the file starts with a blank line.
            string s = "\r\n" + timenow.ToString() + ": " + v;
            // UTF8Encoding(true) sets the preamble option, but GetBytes adds no BOM.
            Byte[] info = new UTF8Encoding(true).GetBytes(s);
            fs.Write(info, 0, info.Length);
        }
        #endregion

    }   // end of class
}
