/*
 * Appends timestamped login, failed-login and logoff lines to a text file and times each session.
 * The login call records the user and starts the timer; the logoff call reads that timer, writes
 * the session length and clears the user, so a logoff is paired with the most recent login. All
 * writes go through one private writer that creates the file when absent and appends otherwise.
 * Once the file exceeds 500000 bytes, the writer renames it beside itself under a timestamped name
 * and starts a fresh one.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.Data;
using System.IO;
using CommonTypesParms;

namespace FileManager
{
    // UserLog - class to write user login info ... 

    public class UserLog
    {

        #region Member_Vars
        private string fileName = "UserLog.txt";
        /// <summary>
        /// Empty means no session is open; WriteUserLogoff checks this to skip a logoff that has no
        /// login.
        /// </summary>
        private string CurrentUser = "";
        private TestTimer useTimer = new TestTimer();
        #endregion

        #region Methods
        public UserLog(string filepath)
        {
            // The default name above is always replaced here, and an empty path turns every write
            // into a no-op.
            fileName = filepath;
            Initialize();
        }

        public void WriteUserLoginFailed(string userid)
        {
            // A failed attempt is logged without touching CurrentUser or the timer, so a session
            // that is already open stays open.
            string logdata = string.Format("[Login failed] {0}", userid);
            WriteToLog(logdata, true);
        }

        public void WriteUserLogin(string userid )
        {
            CurrentUser = userid;
            // reset the timer
            useTimer.Start();
            string logdata = string.Format("[Login] {0}", userid);
            WriteToLog(logdata, true);
        }

        public void WriteUserLogoff()
        {
            if (CurrentUser == "")
                return;

            double elapsedsecs = useTimer.GetElapsedTime();

            // Seconds are truncated to a whole number before formatting, e.g. 3725.9 becomes 3725,
            // which prints as 01:02:05.
            TimeSpan ts = new TimeSpan(0, 0, (int)elapsedsecs);
            string logdata = string.Format("[Logoff] {0} (time: {1})", CurrentUser, ts.ToString());
            WriteToLog(logdata, true);
            // Clearing the user makes a second logoff without a new login write nothing.
            CurrentUser = "";
        }


        private bool Initialize()
        {
            return true;
        }

        private void WriteToLog(string s, bool newLine)
        {
            if (fileName == "")
            {
                return;
            }

            if (s == "")
            {
                return;
            }

            if (File.Exists(fileName))
            {
                FileStream fs = null;
                // Any exception while opening, rotating or writing is swallowed after the stream
                // is closed, so that entry is lost without notice.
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
                            AddText(fs2, s, newLine);
                            fs2.Close();
                        }

                    }
                    else
                    {
                        // just add to the existing file
                        fs.Seek(0, SeekOrigin.End);
                        AddText(fs, s, newLine);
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
                using (FileStream fs = File.Create(fileName))
                {
                    AddText(fs, s, newLine);
                    fs.Close();
                }
            }
        }

        private void AddText(FileStream fs, string v, bool newLine)
        {
            // add a timestamp
            DateTime timenow = System.DateTime.Now;
            
            // year month day and time first, so that lines sort properly
            string s = (newLine) ? "\r\n" : "";
            s += timenow.ToString("yyyy/MM/dd HH:mm:ss ") + v;

            // GetBytes never emits the byte order mark, even though the true argument is passed,
            // so appended entries carry no BOM.
            Byte[] info = new UTF8Encoding(true).GetBytes(s);
            fs.Write(info, 0, info.Length);

        }

        public string GetNewLogFilename()
        {
            string fn = "";
            DateTime timenow = System.DateTime.Now;
            // The name only has one-second resolution, so two rotations within the same second
            // produce the same name.
            fn = string.Format("UserLog-{0}.txt", timenow.ToString("yyyyMMddHHmmss"));

            return fn;
        }

        #endregion
    }

}
