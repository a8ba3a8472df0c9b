/*
 * Checks that ErrorLog reads its texts and severities from messageStrings.xml, tracks the current
 * and the highest severity, and writes timestamped entries. Also checks that ErrorLog and UserLog
 * move a file of more than 500000 bytes aside before writing.
 */
using System;
using System.IO;
using Xunit;

namespace FileManager.Tests
{
    [Collection("WorkingFolder")]
    public class ErrorLogTests
    {
        [Fact]
        public void MessagesAndSeveritiesComeFromTheShippedStringsAndAreLogged()
        {
            using (WorkingFolder folder = new WorkingFolder())
            {
                ErrorLog log = new ErrorLog("ErrorLog.txt");
                // GetMessage puts "[id]" in front and keeps the {0} placeholder. Each lookup sets
                // the current severity, and the highest error stays at -1 after the later
                // severity-0 lookup.
                Assert.Equal("[4001] Instrument error: {0}", log.GetMessage(msgID.HW_ErrInst_1));
                Assert.Equal(-1, log.GetCurrentSeverity());
                Assert.Equal("Homing.", log.GetLogMessage(msgID.HW_Homing));
                Assert.Equal(0, log.GetCurrentSeverity());
                Assert.Equal(-1, log.GetHighestError());
                Assert.Equal(msgID.HW_ErrInst_1, log.GetHighestErrorID());
                Assert.Equal("[4001] Instrument error: {0}", log.GetHighestErrorMessage());

                log.WriteToLog(msgID.FIL_ErrLoadStage);
                log.WriteToLog("plain text");
                Assert.Equal("", log.GetMessage(msgID.MSG_Undefined));

                // Each entry starts with "\r\n", so the first piece is empty, and three entries
                // split into four pieces.
                string[] entries = File.ReadAllText("ErrorLog.txt").Split(new[] { "\r\n" }, StringSplitOptions.None);
                Assert.Equal("", entries[0]);
                Assert.Equal(4, entries.Length);
                // Each entry is a timestamp, a colon and the text. The timestamp must parse and
                // fall within the last minute. The undefined id returned "" from GetMessage but
                // was still logged.
                foreach (string entry in new[] { "[2003] Cannot load the stage settings.", "plain text", "Error: message 0 not found." })
                    Assert.Contains(entries, e => e.EndsWith(": " + entry) && DateTime.Parse(e.Substring(0, e.Length - entry.Length - 2)) > DateTime.Now.AddMinutes(-1));
            }
        }

        [Fact]
        public void MessageAndLogMessageStandInForEachOtherAndNegativeSeveritiesStick()
        {
            using (WorkingFolder folder = new WorkingFolder(false))
            {
                // Id 1001 has only a LogMessage, 1002 only a Message and 1003 both. The lookups
                // below show each method falling back to the other text when its own is missing,
                // with the escaped "\n" turned into a real newline.
                File.WriteAllText("messageStrings.xml", "<messageSerializer>" +
                    "<MessageString><Id>1001</Id><LogMessage>only\\nlogged</LogMessage></MessageString>" +
                    "<MessageString><Id>1002</Id><Severity>2</Severity><Message>shown</Message></MessageString>" +
                    "<MessageString><Id>1003</Id><Severity>-3</Severity><Message>worse</Message><LogMessage>worse in log</LogMessage></MessageString>" +
                    "</messageSerializer>");
                ErrorLog log = new ErrorLog("log.txt");

                Assert.Equal("only\nlogged", log.GetMessage(msgID.GEN_Password));
                Assert.Equal("[1002] shown", log.GetLogMessage(msgID.GEN_LoadOptions));
                Assert.Equal(2, log.GetHighestError());
                Assert.Equal(msgID.GEN_LoadOptions, log.GetHighestErrorID());
                // After severity 2 becomes the highest, -3 replaces it, and the later severity-2
                // lookup changes only the current severity. So a negative highest error stays.
                Assert.Equal("[1003] worse in log", log.GetLogMessage(msgID.GEN_UserAbort));
                log.GetMessage(msgID.GEN_LoadOptions);
                Assert.Equal(2, log.GetCurrentSeverity());
                Assert.Equal(-3, log.GetHighestError());
                Assert.Equal("[1003] worse", log.GetHighestErrorMessage());

                // An id that is absent from this file returns "" and creates no log file.
                // GetLogMessage on the undefined id does write a "log message 0 not found" entry.
                Assert.Equal("", log.GetMessage(msgID.GEN_ShutdownStart));
                Assert.False(File.Exists("log.txt"));
                log.GetLogMessage(msgID.MSG_Undefined);
                Assert.EndsWith(": Error: log message 0 not found.", File.ReadAllText("log.txt"));
            }
        }

        [Fact]
        public void LogsPast500000BytesStartANewFile()
        {
            using (WorkingFolder folder = new WorkingFolder())
            {
                // 500001 bytes is over the limit, so the old text moves to a file named
                // ErrorLog-*.txt and the new file holds only the one short entry.
                string full = new string('x', 500001);
                File.WriteAllText("ErrorLog.txt", full);
                new ErrorLog("ErrorLog.txt").WriteToLog("after");
                Assert.EndsWith(": after", File.ReadAllText("ErrorLog.txt"));
                Assert.True(File.ReadAllText("ErrorLog.txt").Length < 100);
                Assert.Equal(full, File.ReadAllText(Assert.Single(Directory.GetFiles(".", "ErrorLog-*.txt"))));

                File.WriteAllText("users.txt", full);
                UserLog users = new UserLog("users.txt");
                users.WriteUserLoginFailed("eve");
                Assert.EndsWith(" [Login failed] eve", File.ReadAllText("users.txt"));
                Assert.Equal(full, File.ReadAllText(Assert.Single(Directory.GetFiles(".", "UserLog-*.txt"))));

                // Exactly 500000 bytes is not over the limit, so the file is kept and appended to.
                File.WriteAllText("small.txt", new string('x', 500000));
                new ErrorLog("small.txt").WriteToLog("kept");
                Assert.StartsWith("xxx", File.ReadAllText("small.txt"));
            }
        }
    }
}
