/*
 * Manages where a study's files live and how they are named. A root folder holds image, video,
 * report and autodoc subfolders, and their full paths are rebuilt from the stored parts on every
 * read. Construction loads the saved folder settings, starts the daily image and video counters
 * from files already on disk, opens the user log, and loads or creates the software key file.
 * Login reloads settings from the logged-in user's folder and creates missing folders; logoff and
 * shutdown save the settings, and shutdown also copies the application's XML files into a backup
 * folder. Image and video names come from a dated counter or a save dialog; reports are written as
 * XML into the report folder, or as CSV text and HTML to a path the caller gives.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Diagnostics;
using System.Windows.Forms;
using System.Text;


namespace FileManager
{
	[Serializable()]
	public class fileManager
	{
		//Static, private variable to hold the last index 
		private static int imagefileIndex = 1;
		/// <summary>
		/// Shared by every instance and advanced only by GetNextVideoFilename.
		/// </summary>
		private static int videofileIndex = 1;

		/// <summary>
		/// A blank Word-style HTML paragraph, appended between sections of the cap report to space
		/// them out.
		/// </summary>
		private const string EMPTYLINE = "<p class=MsoNormal><![if !supportEmptyParas]>&nbsp;<![endif]><o:p></o:p></p>";

		/// <summary>
		/// Set during construction by InitializeSoftwareKeys; ValidateLicense calls through it.
		/// </summary>
		private SoftwareOptions KeyValidator = null;

		public UserLog UserLogger;
		public ErrorLog errorLogger = new ErrorLog("ErrorLog.txt");
		public string applicationFolder = "";
		public string backupFolder = "XMLBackup";
		public string UserLogFolder = @"c:\data\UserLogs";
		/// <summary>
		/// The root is kept without a trailing backslash and each subfolder with one leading
		/// backslash, so the FilePath properties can join them directly; the setters enforce this
		/// through CheckMainPaths and CheckSubPaths, while values read by DeserializeFileSettings
		/// are taken as stored.
		/// </summary>
		private string _StudyFolder = @"c:\data";
		private string _ImageSubfolder = @"\images";
		private string _VideoSubfolder = @"\video";
		private string _ReportSubfolder = @"\reports";
		private string _AutodocSubfolder = @"\autodoc";
		protected bool _AutomaticFilenameCreation = true;
		private string _LoginUser = "";

		/// <summary>
		/// The call order matters. Settings must load before the counters start, because
		/// ImageFilePath and VideoFilePath are built from them. LoginUser is still empty here, so
		/// the settings come from the application folder.
		/// </summary>
		public fileManager()
		{
			// The working directory at construction, with a trailing separator, becomes the base
			// for settings, XML and backup paths; SetApplicationFolder and Shutdown later restore
			// it.
			applicationFolder = Directory.GetCurrentDirectory() + Path.DirectorySeparatorChar;

			// These are relative names, so leftover overview bitmaps are removed from the current
			// working directory; names that do not exist are ignored.
			DeleteFile("SlideOverview1.bmp");
			DeleteFile("SlideOverview2.bmp");
			DeleteFile("SlideOverview3.bmp");
			DeleteFile("overview1.bmp");
			DeleteFile("overview2.bmp");
			DeleteFile("overview3.bmp");

			DeserializeFileSettings();
			// InitTodaysFileIndex creates missing study folders before it scans.
			InitTodaysFileIndex(ImageFilePath, out imagefileIndex);
			InitTodaysFileIndex(VideoFilePath, out videofileIndex);

			string logfile = GetUserLogFilename();
			UserLogger = new UserLog(logfile);

			InitializeSoftwareKeys(GetXMLFilename(XMLFile.SoftwareKeys, true));
		}


		#region Public Properties
		[Description("Root file path under which all subfolders and files are stored"), Category("Setting")]
		public string StudyFolder
		{
			get { return _StudyFolder; }
			set 
			{ 
				// Trailing backslashes are stripped. The new root is neither created nor saved
				// here: CheckFolders creates it, and SerializeFileSettings stores it at logoff or
				// shutdown.
				_StudyFolder = CheckMainPaths(value);
			}
		}

		[Description("File path where image files are stored"), Category("File Paths"), Browsable(false)]
		public string ImageFilePath
		{
			get 
			{ 
				// For example, "c:\data" plus "\images" gives "c:\data\images".
				return _StudyFolder + _ImageSubfolder; 
			}
		}

		[Description("Enter sub-folder where image files are stored"), Category("Sub Folders")]
		public string ImageSubfolder
		{
			get { return _ImageSubfolder; }
			set 
			{
				// For example, "images\" is stored as "\images".
				_ImageSubfolder = CheckSubPaths(value);
			}
		}

		[Description("File path where video files are stored"), Category("File Paths"), Browsable(false)]
		public string VideoFilePath
		{
			get 
			{ 
				return _StudyFolder + _VideoSubfolder;
			}
		}

		[Description("Enter sub-folder where video files are stored"), Category("Sub Folders")]
		public string VideoSubfolder
		{
			get { return _VideoSubfolder; }
			set 
			{
				_VideoSubfolder = CheckSubPaths(value);
			}
		}

		[Description("File path where report files are stored"), Category("File Paths"), Browsable(false)]
		public string ReportFilePath
		{
			get 
			{ 
				return _StudyFolder + _ReportSubfolder;
			}
		}

		[Description("Enter sub-folder where report files are stored"), Category("Sub Folders")]
		public string ReportSubfolder
		{
			get { return _ReportSubfolder; }
			set 
			{
				_ReportSubfolder = CheckSubPaths(value);
			}
		}

		[Description("File path where autodoc files are stored"), Category("File Paths"), Browsable(false)]
		public string AutodocFilePath
		{
			get 
			{ 
				return _StudyFolder + _AutodocSubfolder;
			}
		}

		[Description("Enter sub-folder where autodoc files are stored"), Category("Sub Folders")]
		public string AutodocSubfolder
		{
			get { return _AutodocSubfolder; }
			set 
			{
				_AutodocSubfolder = CheckSubPaths(value);
			}
		}

		[Description("Generate filenames automatically with numeric increment?"), Category("Setting")]
		public CommonTypesParms.yesnoType AutomaticFilename
		{
			get
			{
				if (_AutomaticFilenameCreation == false)
					return CommonTypesParms.yesnoType.NO;
				else
					return CommonTypesParms.yesnoType.YES;
			}
			set
			{
				// Any value other than YES turns automatic naming off.
				_AutomaticFilenameCreation = (value == CommonTypesParms.yesnoType.YES);
			}
		}

		[Description("If true, filenames are generated automatically with numeric increment"), Category("Setting"), Browsable(false)]
		private bool AutomaticFilenameCreation
		{
			get { return _AutomaticFilenameCreation; }
			set { _AutomaticFilenameCreation = value; }
		}
		
		[Browsable(false)]
		public string LoginUser
		{
			get
			{
				return _LoginUser;
			}
			set
			{
				_LoginUser = value;
			}
		}

		#endregion

		#region Private Functions

		/// <summary>
		/// Walks back over trailing backslashes and keeps the text before them, so "c:\data\\"
		/// gives "c:\data". An empty string, a string of only backslashes, or a single character
		/// before the backslashes (len ends at 0) gives an empty string.
		/// </summary>
		private string CheckMainPaths(string mainpath)
		{
			string path = "";
			int len = mainpath.Length - 1;

			// ensure no '\' at the end
			while (len >= 0 && mainpath.Substring(len, 1) == @"\")
				len--;

			if (len > 0)
			{
				path = mainpath.Substring(0, len + 1);
			}

			return path;
		}

		/// <summary>
		/// Counts leading backslashes into i and finds the last non-backslash at j, then returns
		/// the text with one leading backslash and none trailing. "images\" has i=0 and j=5 and
		/// gives "\images"; "\\images" has i=2 and j=7, so Substring(1, 7) gives "\images". A
		/// string of only backslashes gives "", and an empty string takes the i==0 branch and gives
		/// "\".
		/// </summary>
		private string CheckSubPaths(string subpath)
		{
			string path = "";
			int i = 0;
			while (i < subpath.Length && subpath.Substring(i, 1) == @"\")
				i++;

			int j = subpath.Length - 1;
			while (j >= 0 && subpath.Substring(j, 1) == @"\")
				j--;

			if (i == 0)
				path = @"\" + subpath.Substring(0, j + 1);
			else if (i < subpath.Length && j >= i)
				path = subpath.Substring(i - 1, j - i + 2);

			return path;
		}

		private bool DeleteFile(string deletefile)
		{
			if (File.Exists(deletefile))
			{
				// Attributes such as read-only are cleared first so that File.Delete does not fail
				// on them.
				File.SetAttributes(deletefile, FileAttributes.Normal);
				File.Delete(deletefile);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Lists files whose names contain today's "yyyy-MM-dd_" and keeps only those whose first
		/// underscore comes right after the date. It then reads the number that follows, up to the
		/// next space, dot or underscore. For a name like "&lt;date&gt;_007_S.tif", the rest is
		/// "007_S.tif", the split gives "007", and the result is 8 if 7 was the highest. Numbers
		/// that cannot be parsed are skipped, and with no matches the index starts at 1.
		/// </summary>
		private void InitTodaysFileIndex(string path, out int startIndex)
		{
			// A missing path makes CheckFolders create the study folders, so Directory.GetFiles
			// does not throw on a missing directory.
			if (Directory.Exists(path) == false)
				CheckFolders();

			DateTime dt = DateTime.Now;
			string strTodayDate = dt.ToString("yyyy-MM-dd") + "_";
			// len is the position where the first underscore must sit, 10 for "yyyy-MM-dd_".
			int len = strTodayDate.Length - 1;

			string[] filenames = Directory.GetFiles(path, "*" + strTodayDate + "*");
			int maxValue = 0;

			foreach (string fullname in filenames)
			{
				string filename = Path.GetFileName(fullname);
				int idx = filename.IndexOf("_");
				if (idx == len)
				{
					string str = filename.Substring(len + 1);
					string split = @" ._";
					string[] strArray = str.Split(split.ToCharArray());
					try
					{
						int startNo = Convert.ToInt32(strArray[0]);
						if (startNo > maxValue)
							maxValue = startNo;
					}
					catch
					{
					}
				}
			}
			startIndex = maxValue + 1;
		}

		/// <summary>
		/// Writes six values in a fixed order into the current user's settings file.
		/// DeserializeFileSettings reads them back in the same order, so any change here must be
		/// made there too. Errors during writing are ignored.
		/// </summary>
		private void SerializeFileSettings()
		{
			// With appFolder false and a logged-in user other than "administrator", this path is
			// inside that user's subfolder.
			string filename = GetFilename(BinaryFile.FileSettings, false);
			if (File.Exists(filename))
				File.Delete(filename);

			FileStream stream = new FileStream(filename, FileMode.Create);
			BinaryFormatter serializer = new BinaryFormatter();
			try
			{
				serializer.Serialize(stream, _StudyFolder);
				serializer.Serialize(stream, _ImageSubfolder);
				serializer.Serialize(stream, _ReportSubfolder);
				serializer.Serialize(stream, _VideoSubfolder);
				serializer.Serialize(stream, _AutodocSubfolder);
				serializer.Serialize(stream, _AutomaticFilenameCreation);
			}
			catch
			{
			}
			finally
			{
				stream.Close();
			}
		}

		/// <summary>
		/// Tries the user's file first and falls back to the copy in the application folder; if
		/// neither exists, the current values stay. A failure partway through is swallowed, so the
		/// fields read before it keep their new values and the rest keep their old ones.
		/// </summary>
		public void DeserializeFileSettings()
		{
			string filename = GetFilename(BinaryFile.FileSettings, false);

			if (!File.Exists(filename))
			{
				filename = GetFilename(BinaryFile.FileSettings, true);
				if (!File.Exists(filename))
					return;
			}

			FileStream stream = new FileStream(filename, FileMode.Open);
			try
			{
				BinaryFormatter deserializer = new BinaryFormatter();
				// Any type outside the binder's list stops the read through the empty catch below.
				deserializer.Binder = new FileSettingsBinder();
				_StudyFolder = (string)deserializer.Deserialize(stream);
				_ImageSubfolder = (string)deserializer.Deserialize(stream);
				_ReportSubfolder = (string)deserializer.Deserialize(stream);
				_VideoSubfolder = (string)deserializer.Deserialize(stream);
				_AutodocSubfolder = (string)deserializer.Deserialize(stream);
				_AutomaticFilenameCreation = (bool)deserializer.Deserialize(stream);
			}
			catch
			{
			}
			finally
			{
				stream.Close();
			}
		}

		// only the value types stored in the settings file may be read back
		private sealed class FileSettingsBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				// Matches on the full type name alone, without looking at assemblyName; any other
				// name throws SerializationException, which DeserializeFileSettings swallows.
				if (typeName == typeof(string).FullName || typeName == typeof(bool).FullName)
					return Type.GetType(typeName);
				throw new SerializationException("Unexpected type in file settings: " + typeName);
			}
		}
		#endregion

		#region Public Functions

		/// <summary>
		/// LoginUser must be set before this call so the settings load from that user's folder; the
		/// result is always true.
		/// </summary>
		public bool UserLogin()
		{
			bool bStatus = true;

			DeserializeFileSettings();

			CheckFolders();

			errorLogger.WriteToLog("Login: " + _LoginUser);
			UserLogger.WriteUserLogin(_LoginUser);
			return bStatus;
		}

		/// <summary>
		/// Saves to the current user's folder, so it must run before LoginUser changes; the result
		/// is always true.
		/// </summary>
		public bool UserLogoff()
		{
			bool bStatus = true;

			SerializeFileSettings();

			errorLogger.WriteToLog("Logoff: " + _LoginUser);
			UserLogger.WriteUserLogoff();
			return bStatus;
		}

		/// <summary>
		/// Logs the logoff and saves the settings before backing up, so the saved state does not
		/// depend on the copy.
		/// </summary>
		public void Shutdown()
		{
			errorLogger.WriteToLog("Logoff: " + _LoginUser);
			UserLogger.WriteUserLogoff();
			
			SerializeFileSettings();

			string backupPath = applicationFolder + backupFolder;

			DirectoryInfo folder = new DirectoryInfo(backupPath);

			if (!folder.Exists)
				Directory.CreateDirectory(backupPath);

			// xcopy is given the relative pattern *.xml, so the working directory must be the
			// application folder.
			Directory.SetCurrentDirectory(applicationFolder);

			ProcessStartInfo start = new ProcessStartInfo();
			start.FileName = "xcopy";
			start.UseShellExecute = true;
			// /Y overwrites existing copies in the backup folder without prompting.
			start.Arguments = @"/Y *.xml xmlbackup\.";

			Process p = Process.Start(start);
			// Polls every millisecond until xcopy exits, so Shutdown returns only after the copy
			// has finished.
			while (p.HasExited == false)
			{
				System.Threading.Thread.Sleep(1);	// pause 1 msec
			}
		}

		/// <summary>
		/// In automatic mode builds "&lt;date&gt;_&lt;index&gt;[_S].tif" or ".jpeg" in the image
		/// folder and moves forward while a file with that name exists; a stitched TIFF with index
		/// 7 ends in "_007_S.tif". The index is moved past the returned name, so a later call will
		/// not offer it again even though no file is created here. Otherwise a save dialog supplies
		/// the name, and false means the user cancelled.
		/// </summary>
		public bool GetNextImageFilename(CommonTypesParms.imageFileExtensions fileExt, bool isStitched, out string fileName)
		{
			fileName = "";
			string path = ImageFilePath;
			DateTime dt;

			if (AutomaticFilenameCreation)
			{
				// The date is read once, so every attempt in the loop uses the same day.
				dt = DateTime.Now;

				do
				{
					// "#000" pads to at least three digits: 7 gives "007", while 1234 stays
					// "1234".
					fileName = path + @"\" + dt.ToString("yyyy-MM-dd") + "_" + imagefileIndex.ToString("#000");
					if (isStitched)
						fileName += "_S";
					if (fileExt == CommonTypesParms.imageFileExtensions.TIFF)
						fileName += ".tif";
					else
						fileName += ".jpeg";
					imagefileIndex++;
				} while (File.Exists(fileName));
			}
			else
			{
				SaveFileDialog saveFileDialog = new SaveFileDialog();
				if (fileExt == CommonTypesParms.imageFileExtensions.TIFF)
					saveFileDialog.Filter = "TIFF files (*.tif)|*.tif";
				else
					saveFileDialog.Filter = "JPEG files (*.jpeg)|*.jpeg";
				saveFileDialog.FilterIndex = 1;
				saveFileDialog.InitialDirectory = path;
				saveFileDialog.RestoreDirectory = true;

				if (saveFileDialog.ShowDialog() == DialogResult.OK)
					fileName = saveFileDialog.FileName;
				else
					return false;
			}

			return true;
		}

		/// <summary>
		/// Uses the same scheme as GetNextImageFilename with a fixed ".avi" extension and no
		/// stitched suffix; unlike the image version, it reads the clock on every pass of the loop.
		/// </summary>
		public bool GetNextVideoFilename(out string fileName)
		{
			fileName = "";
			string path = VideoFilePath;
			DateTime dt;

			if (AutomaticFilenameCreation)
			{
				do
				{
					dt = DateTime.Now;
					fileName = path + @"\" + dt.ToString("yyyy-MM-dd") + "_" + videofileIndex.ToString("#000") + ".avi";
					videofileIndex++;
				} while (File.Exists(fileName));
			}
			else
			{
				SaveFileDialog saveFileDialog = new SaveFileDialog();
				saveFileDialog.Filter = "Movie files (*.avi)|*.avi";
				saveFileDialog.FilterIndex = 1;
				saveFileDialog.InitialDirectory = path;
				saveFileDialog.RestoreDirectory = true;

				if (saveFileDialog.ShowDialog() == DialogResult.OK)
					fileName = saveFileDialog.FileName;
				else
					return false;
			}

			return true;
		}

		public string GetCapReportFilename()
		{
			DateTime dt = DateTime.Now;
			// The name is precise only to the minute, so two calls within the same minute return
			// the same path.
			string fullName = ReportFilePath + @"\" + "CapReport-" + dt.ToString("yyMMdd-HHmm") + ".html";

			return fullName;
		}

		#region write files
		/// <summary>
		/// XML-serializes o as type t into the report folder, replacing any file of that name.
		/// Returns false without writing for a null object or type, an empty name, or a type not
		/// marked serializable. Errors are rethrown as a plain Exception holding the file name and
		/// the original message.
		/// </summary>
		public bool Write(object o, Type t, string filename)
		{
			if (o == null || t == null || filename == "")
				return false;

			if (!t.IsSerializable)
				return false;

			try
			{
				using (FileStream stream = new FileStream(ReportFilePath + @"\" + filename, FileMode.Create))
				{
					XmlSerializer serializer = new XmlSerializer(t);
					serializer.Serialize(stream, o);
					stream.Close();
				}

			}
			catch (Exception ex)
			{
				string str = "Error trying to generate report file [{0}] - {1}";
				throw new Exception(string.Format(str, filename, ex.Message));
			}
			return true;
		}

		/// <summary>
		/// Works like Write, but the array o is what gets handed to the serializer created for t.
		/// </summary>
		public bool WriteArray(object[] o, Type t, string filename)
		{
			if (o == null || t == null || filename == "")
				return false;

			if (!t.IsSerializable)
				return false;

			try
			{
				using (FileStream stream = new FileStream(ReportFilePath + @"\" + filename, FileMode.Create))
				{
					XmlSerializer serializer = new XmlSerializer(t);
					serializer.Serialize(stream, o);
					stream.Close();
				}
			}
			catch (Exception ex)
			{
				string str = "Error trying to generate report file [{0}] - {1}";
				throw new Exception(string.Format(str, filename, ex.Message));
			}
			return true;
		}

		/// <summary>
		/// Appends a header row and one comma-separated row per non-null item, creating the file if
		/// needed. Each call writes its own header, so repeated exports to one file hold several
		/// blocks. GroupIndex indexes A to D and ItemType indexes the name table, so values outside
		/// 0–3 and 0–5 throw and end in the catch. Success shows a message box and returns true;
		/// any exception is logged and returns false with errormsg set.
		/// </summary>
		public bool WriteDrawingItems(string filename, ArrayList itemsInfo, out string errormsg)
		{
			errormsg = "";
			bool bStatus = false;

			try
			{
				FileStream stream;
				if (File.Exists(filename))
				{
					stream = File.Open(filename, FileMode.Append);
					stream.Seek(0, SeekOrigin.End);
				}
				else
				{
					stream = File.Create(filename);
				}

				string[] groupNames = { "A", "B", "C", "D" };
				string[] drawObjNames = { "Unknown", "Freehand", "Circle", "Rectangle", "IR Spot", "LCM Line" };
			
				string ss = "Group, ItemNo, Status, Spots, Cut Area, Capture Area, Type\r\n";
				byte[] bytes = new UTF8Encoding(true).GetBytes(ss);
				stream.Write(bytes, 0, bytes.Length);
				
				string tempStr = "{0}, {1}, {2}, {3}, {4}, {5}, {6}\r\n";
				for (int i = 0; i < itemsInfo.Count; i++)
				{
					CommonTypesParms.DrawItemInfo itemInfo = (CommonTypesParms.DrawItemInfo)itemsInfo[i];
					if (itemInfo != null)
					{
						// An empty status is shown as "New".
						string status = itemInfo.Status == "" ? "New" : itemInfo.Status;
						// "#0" rounds the areas to whole numbers, so 12.6 prints as "13".
						ss = string.Format(tempStr, groupNames[itemInfo.GroupIndex], itemInfo.ID, status, itemInfo.TotalLaserSpots,
											itemInfo.CutArea.ToString("#0"), itemInfo.CaptureArea.ToString("#0"),
											drawObjNames[(int)itemInfo.ItemType]);
						bytes = new UTF8Encoding(true).GetBytes(ss);
						stream.Write(bytes, 0, bytes.Length);
					}
				}
				stream.Close();
				bStatus = true;
				MessageBox.Show("The drawing items has been successfully saved", "Save Drawing Items", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		
			catch(Exception ex)
			{
				errormsg = "Error exporting items...";
				errorLogger.WriteToLog(errormsg + "\r\n" + ex.Message);
				return false;
			}
			return bStatus;
		}

		/// <summary>
		/// The whole page is built in memory before the file is opened, so an error while building
		/// it never touches the target file; StreamWriter then replaces any existing file. Errors
		/// are rethrown with the file name attached.
		/// </summary>
		public bool WriteCapReport(string filename, CommonTypesParms.ContainerReportInfo reportInfo)
		{
			if (filename == "")
				return false;

			try
			{
				StringBuilder htmlCapReport = new StringBuilder();
		
				GenerateCapReport(htmlCapReport, reportInfo);

				StreamWriter stream = new StreamWriter(filename);
				stream.Write(htmlCapReport.ToString());
				stream.Flush();
				stream.Close();
			}
			catch (Exception ex)
			{
				string str = "Error trying to generate cap interaction report: [{0}]\n{1}";
				throw new Exception(string.Format(str, filename, ex.Message));
			}
			return true;
		}

		/// <summary>
		/// The order matters: WriteTitle opens html, body and the Section1 div, and WriteFooter
		/// closes them.
		/// </summary>
		private void GenerateCapReport(StringBuilder htmlCapReport, CommonTypesParms.ContainerReportInfo reportInfo)
		{
			WriteTitle(htmlCapReport);
			WriteBody(htmlCapReport, reportInfo);
			WriteFooter(htmlCapReport);
		}

		/// <summary>
		/// Writes, in order: heading, generation time, load map, cap details, source slides, one
		/// line per capture group, and the total area. Sections are separated by EMPTYLINE; tempStr
		/// formats bold labels and tempStr1 formats indented detail lines.
		/// </summary>
		private void WriteBody(StringBuilder htmlCapReport, CommonTypesParms.ContainerReportInfo reportInfo)
		{
			string tempStr = "";
			string tempStr1 = "";
			string strResult = "";

			int i = 0;

			htmlCapReport.Append(@"<h1><u>Cap Interaction History<o:p></o:p></u></h1>");
			htmlCapReport.Append(EMPTYLINE);

			tempStr = "<p class=MsoNormal>Generated on: {0}<o:p></o:p></p>";
			DateTime dt = DateTime.Now;
			strResult = string.Format(tempStr, dt.ToString());
			htmlCapReport.Append(strResult);
			htmlCapReport.Append(EMPTYLINE);

			tempStr = "<p class=MsoNormal><b>{0}<o:p></o:p></b></p>";
			tempStr1 = "<p class=MsoNormal style='text-indent:.5in'>{0}<o:p></o:p></p>";
			strResult = string.Format(tempStr, @"Load map:");
			htmlCapReport.Append(strResult);
			strResult = string.Format(tempStr1, reportInfo.LoadMap);
			htmlCapReport.Append(strResult);
			htmlCapReport.Append(EMPTYLINE);

			strResult = string.Format(tempStr, @"Load/unload Cap Position: " + reportInfo.CapPosition);
			htmlCapReport.Append(strResult);
			strResult = string.Format(tempStr1, "Cap Name: " + reportInfo.ContainerName);
			htmlCapReport.Append(strResult);
			strResult = string.Format(tempStr1, "Cap Type: " + reportInfo.ContainerType);
			htmlCapReport.Append(strResult);
			strResult = string.Format(tempStr1, "Cap Notes: " + reportInfo.ContainerNotes);
			htmlCapReport.Append(strResult);
			htmlCapReport.Append(EMPTYLINE);

			strResult = string.Format(tempStr, @"Captured from the following slides: ");
			htmlCapReport.Append(strResult);

			// Writes three indented lines per slide; each entry is cast to SlideDetails, so any
			// other type throws and reaches WriteCapReport's catch.
			for (i = 0; i < reportInfo.CaptureOnSlides.Count; i++)
			{
				CommonTypesParms.SlideDetails slideInfo = (CommonTypesParms.SlideDetails)reportInfo.CaptureOnSlides[i];
				strResult = string.Format(tempStr1, "Slide Name: " + slideInfo.SlideName);
				htmlCapReport.Append(strResult);
				strResult = string.Format(tempStr1, "Slide Type: " + slideInfo.SlideType);
				htmlCapReport.Append(strResult);
				strResult = string.Format(tempStr1, "Slide Notes: " + slideInfo.SlideNotes);
				htmlCapReport.Append(strResult);
			}
			htmlCapReport.Append(EMPTYLINE);

			float totalArea = 0;

			strResult = string.Format(tempStr, @"Capture groups/items: ");
			htmlCapReport.Append(strResult);
			// tempStr1 is replaced here with the group row layout: name, item count and area.
			tempStr1 = "<p class=MsoNormal style='text-indent:.5in'>[{0}], {1} items, area: {2} <o:p></o:p></p>";
			for (i = 0; i < reportInfo.CaptureGroups.Count; i++)
			{
				CommonTypesParms.CaptureGroupDetails capInfo = (CommonTypesParms.CaptureGroupDetails)reportInfo.CaptureGroups[i];
				strResult = string.Format(tempStr1, capInfo.CaptureGroupName, capInfo.NumberOfItems, capInfo.CapturedArea.ToString("#0.0000"));
				htmlCapReport.Append(strResult);
				// The total is the sum of the group areas: groups of 1.5 and 2.25 print "3.7500"
				// below.
				totalArea += capInfo.CapturedArea;
			}

			htmlCapReport.Append(EMPTYLINE);
			tempStr = "<p class=MsoNormal><u><b>Total Captured Area (micron**2): {0}</b></u></p>";
			strResult = string.Format(tempStr, totalArea.ToString("#0.0000"));
			htmlCapReport.Append(strResult);
 
		}

		/// <summary>
		/// Writes the head with Word-style CSS for MsoNormal paragraphs, h1 and a letter-size
		/// Section1 page, then opens body and the Section1 div; the pieces are appended without
		/// line breaks.
		/// </summary>
		private void WriteTitle(StringBuilder htmlCapReport)
		{
			htmlCapReport.Append(@"<html>");
			htmlCapReport.Append(@"<head>");
			htmlCapReport.Append(@"<style>");
			htmlCapReport.Append(@"<!--");
			htmlCapReport.Append(@" /* Style Definitions */");
			htmlCapReport.Append(@"p.MsoNormal, li.MsoNormal, div.MsoNormal");
			htmlCapReport.Append(@"	{mso-style-parent:"""";");
			htmlCapReport.Append(@"	margin:0in;");
			htmlCapReport.Append(@"	margin-bottom:.0001pt;");
			htmlCapReport.Append(@"	mso-pagination:widow-orphan;");
			htmlCapReport.Append(@"	font-size:12.0pt;");
			htmlCapReport.Append(@"	font-family:""Times New Roman"";");
			htmlCapReport.Append(@"	mso-fareast-font-family:""Times New Roman"";}");
			htmlCapReport.Append(@"h1");
			htmlCapReport.Append(@"	{mso-style-next:Normal;");
			htmlCapReport.Append(@"	margin:0in;");
			htmlCapReport.Append(@"	margin-bottom:.0001pt;");
			htmlCapReport.Append(@"	mso-pagination:widow-orphan;");
			htmlCapReport.Append(@"	page-break-after:avoid;");
			htmlCapReport.Append(@"	mso-outline-level:1;");
			htmlCapReport.Append(@"	font-size:16.0pt;");
			htmlCapReport.Append(@"	mso-bidi-font-size:12.0pt;");
			htmlCapReport.Append(@"	font-family:""Times New Roman"";");
			htmlCapReport.Append(@"	mso-font-kerning:0pt;}");
			htmlCapReport.Append(@"@page Section1");
			htmlCapReport.Append(@"	{size:8.5in 11.0in;");
			htmlCapReport.Append(@"	margin:1.0in 1.25in 1.0in 1.25in;");
			htmlCapReport.Append(@"	mso-header-margin:.5in;");
			htmlCapReport.Append(@"	mso-footer-margin:.5in;");
			htmlCapReport.Append(@"	mso-paper-source:0;}");
			htmlCapReport.Append(@"div.Section1");
			htmlCapReport.Append(@"	{page:Section1;}");
			htmlCapReport.Append(@"-->");
			htmlCapReport.Append(@"</style>");
			htmlCapReport.Append(@"</head>");
			htmlCapReport.Append(@"<body lang=EN-US style='tab-interval:.5in'>");
			htmlCapReport.Append(@"<div class=Section1>");
		}

		private void WriteFooter(StringBuilder htmlCapReport)
		{
			htmlCapReport.Append(@"</div>");
			htmlCapReport.Append(@"</body>");
			htmlCapReport.Append(@"</html>");
		}

		#endregion

		/// <summary>
		/// When the root is missing, all five folders are created and the method returns early;
		/// otherwise each subfolder is created only if it is missing.
		/// </summary>
		public void CheckFolders()
		{
			DirectoryInfo folder = new DirectoryInfo(StudyFolder);

			if (!folder.Exists)
			{
				Directory.CreateDirectory(StudyFolder);
				Directory.CreateDirectory(ImageFilePath);
				Directory.CreateDirectory(VideoFilePath);
				Directory.CreateDirectory(ReportFilePath);
				Directory.CreateDirectory(AutodocFilePath);
				return;
			}

			folder = new DirectoryInfo(ImageFilePath);
			if (!folder.Exists)
				Directory.CreateDirectory(ImageFilePath);

			folder = new DirectoryInfo(VideoFilePath);
			if (!folder.Exists)
				Directory.CreateDirectory(VideoFilePath);

			folder = new DirectoryInfo(ReportFilePath);
			if (!folder.Exists)
				Directory.CreateDirectory(ReportFilePath);

			folder = new DirectoryInfo(AutodocFilePath);
			if (!folder.Exists)
				Directory.CreateDirectory(AutodocFilePath);

		}

		public void CheckUserLogFolder()
		{
			DirectoryInfo folder = new DirectoryInfo(UserLogFolder);

			if (!folder.Exists)
			{
				Directory.CreateDirectory(UserLogFolder);
				return;
			}
		}

		/// <summary>
		/// Ensures the folder exists before returning; the log file name is fixed, so every user
		/// writes to the same UserLog.txt.
		/// </summary>
		private string GetUserLogFilename()
		{
			CheckUserLogFolder();

			string folderName = UserLogFolder + @"\" + "UserLog.txt";
			return folderName;
		}


		public void SetApplicationFolder()
		{
			Directory.SetCurrentDirectory(applicationFolder);
		}

		/// <summary>
		/// Maps each binary settings kind to a fixed name in the user folder; a kind not listed
		/// returns "". Calling GetUserFolder creates that folder even when only a name is wanted.
		/// </summary>
		public string GetFilename(BinaryFile type, bool appFolder)
		{
			//for binary files
			string userFolder = GetUserFolder(appFolder);
			string fullName = "";

			switch (type)
			{
				case BinaryFile.FileSettings:
					fullName = userFolder + "FileSettings.bin";
					break;
				case BinaryFile.ObserveSettings:
					fullName = userFolder + "ObserveSettings.bin";
					break;
				case BinaryFile.ImageSettings:
					fullName = userFolder + "ImageSettings.bin";
					break;
				case BinaryFile.Containers:
					fullName = userFolder + "Containers.bin";
					break;
				case BinaryFile.CaptureGroupAttr:
					fullName = userFolder + "CaptureGroupAttributes.bin";
					break;
				case BinaryFile.CutAndCapture:
					fullName = userFolder + "CutNCapture.bin";
					break;
				case BinaryFile.EnhCutAndCapture:
					fullName = userFolder + "EnhCutNCapture.bin";
					break;
				case BinaryFile.DrawingItems:
					fullName = userFolder + @"DrawingItems.bin";
					break;
			}
			return fullName;
		}

		/// <summary>
		/// Only InstrumentSettings resolves to the user folder; every other listed kind resolves
		/// under applicationFolder whatever appFolder says. GetUserFolder still runs, so the user
		/// folder gets created either way. An unlisted kind returns "".
		/// </summary>
		public string GetXMLFilename(XMLFile type, bool appFolder)
		{
			//for xml files
			string userFolder = GetUserFolder(appFolder);
			string fullName = "";

			switch (type)
			{
				//config files are always taken from application folder
				case XMLFile.StageConfig:
					fullName = applicationFolder + "StageConfig.XML";
					break;
				case XMLFile.StageGeometries:
					fullName = applicationFolder + "StageGeometries.XML";
					break;
				case XMLFile.SerialComm:
					fullName = applicationFolder + "SerialComm.XML";
					break;
				case XMLFile.StageInsertConfig:
					fullName = applicationFolder + "StageInsertConfig.XML";
					break;
				case XMLFile.TurretConfig:
					fullName = applicationFolder + "TurretConfig.XML";
					break;

				// hardware operation XML files
				case XMLFile.HardwareOperations:
					fullName = applicationFolder + "HardwareOperations.XML";
					break;
				case XMLFile.HardwareLoad:
					fullName = applicationFolder + "HardwareLoad.XML";
					break;

				// software operation XML files
				case XMLFile.SoftwareParameters:
					fullName = applicationFolder + "SoftwareParameters.XML";
					break;
				case XMLFile.SoftwareLoad:
					fullName = applicationFolder + "SoftwareLoad.XML";
					break;

				case XMLFile.ScopeLampConfig:
					fullName = applicationFolder + "ScopeLampConfig.XML";
					break;

				// microscope configuration XML file
				case XMLFile.NikonTiConfig:
					fullName = applicationFolder + "NikonTiConfig.XML";
					break;
				case XMLFile.NikonMotorConfig:
					fullName = applicationFolder + "NikonMotorConfig.XML";
					break;

				case XMLFile.MessageStrings:
					fullName = applicationFolder + "MessageStrings.XML";
					break;

				case XMLFile.InstrumentSettings:
					fullName = userFolder + "InstrumentSettings.XML";
					break;

				case XMLFile.SoftwareKeys:
					fullName = applicationFolder + "SoftwareKeys.XML";
					break;

				case XMLFile.AddSoftwareKeys:
					fullName = applicationFolder + "AddSoftwareKeys.XML";
					break;

				case XMLFile.CameraLoad:
					fullName = applicationFolder + "CameraLoad.XML";
					break;

				case XMLFile.CapDimension:
					fullName = applicationFolder + "CapDimension.XML";
					break;

				case XMLFile.CapRobotConfig:
					fullName = applicationFolder + "CapRobotConfig.XML";
					break;

				case XMLFile.FocusConfig:
					fullName = applicationFolder + "FocusConfig.XML";
					break;

				case XMLFile.HardwareSettings:
					fullName = applicationFolder + "HardwareSettings.XML";
					break;

				case XMLFile.LaserSettings:
					fullName = applicationFolder + "LaserSettings.XML";
					break;

				case XMLFile.EnhLaserThrehold:
					fullName = applicationFolder + "EnhLaserThrehold.XML";
					break;

			}
			return fullName;
		}

		/// <summary>
		/// With applicationFolder "C:\app\" and LoginUser "op1", appFolder false gives
		/// "C:\app\op1\". An empty user or "administrator" stays on the application folder. The
		/// folder is created if it is missing.
		/// </summary>
		private string GetUserFolder(bool appFolder)
		{
			String folder = applicationFolder;
			if (!appFolder)
			{
				//for user settings
				if (_LoginUser != "" && _LoginUser != "administrator")
					folder += _LoginUser + @"\";
			}
			DirectoryInfo folderInfo = new DirectoryInfo(folder);
			if (!folderInfo.Exists)
				Directory.CreateDirectory(folder);
			return folder;
		}


		#region Software wide - validate license and activation keys

		/// <summary>
		/// Loads the key file, or creates and saves defaults when loading yields null. It then
		/// writes the file back when the key check fails, when the stored MAC differs from the
		/// current one, or when an add-on key file changes any key.
		/// </summary>
		private void InitializeSoftwareKeys(string filename)
		{
			KeyValidator = DeserializeSoftwareKeys(filename);
			if (KeyValidator == null)
			{
				KeyValidator = new SoftwareOptions();
				SerializeSoftwareKeys(filename, KeyValidator);
			}
			else if (KeyValidator.CheckMACAddrAndKeys(true) == false)
			{
				SerializeSoftwareKeys(filename, KeyValidator);
			}

			string tmp = this.KeyValidator.GetMACAddress();
			if (tmp != KeyValidator.HardwareInformation.MAC)
			{
				KeyValidator.HardwareInformation.MAC = tmp;
				SerializeSoftwareKeys(filename, KeyValidator);
			}

			// Entries in the optional add-on file are merged one by one; the main file is saved
			// only when KeyAddedOrUpdated reports a change, and the add-on file stays where it is.
			string addKeys = GetXMLFilename(XMLFile.AddSoftwareKeys, false);
			if (File.Exists(addKeys))
			{
				SoftwareOptions tmpKeys = DeserializeSoftwareKeys(addKeys);
				if (tmpKeys.SoftwareKey.Length > 0)
				{
					foreach (SoftwareOption skey in tmpKeys.SoftwareKey)
						KeyValidator.AddOrUpdateSoftwareKey(skey);
					if (this.KeyValidator.KeyAddedOrUpdated)
						SerializeSoftwareKeys(filename, KeyValidator);
				}
			}
		}

		/// <summary>
		/// Returns null when the file is missing or cannot be parsed, which InitializeSoftwareKeys
		/// treats as the cue to create defaults.
		/// </summary>
		private SoftwareOptions DeserializeSoftwareKeys(string filename)
		{
			SoftwareOptions softOptions = null;
			if (File.Exists(filename))
			{
				FileStream stream = new System.IO.FileStream(filename, System.IO.FileMode.Open);
				try
				{
					XmlSerializer deserializer = new XmlSerializer(typeof(SoftwareOptions));
					softOptions = (SoftwareOptions)deserializer.Deserialize(XmlReader.Create(stream));
					stream.Close();
				}
				catch
				{
					stream.Close();
				}
			}
			return softOptions;
		}

		/// <summary>
		/// The old file is deleted before writing, and any write error is swallowed.
		/// </summary>
		private void SerializeSoftwareKeys(string filename, SoftwareOptions so)
		{
			if (File.Exists(filename))
				File.Delete(filename);

			try
			{
				XmlSerializer serializer = new XmlSerializer(typeof(SoftwareOptions));
				using (TextWriter writer = new StreamWriter(filename))
				{
					serializer.Serialize(writer, so);
					writer.Close();
				}
			}
			catch (Exception)
			{
			}
		}


		/// <summary>
		/// Delegates to KeyValidator; the MAC address it reports is discarded, and the outcome is
		/// passed back through result.
		/// </summary>
		public bool ValidateLicense(FeatureID keyID, out KeyResult result)
		{
			string mac;
			return KeyValidator.ValidateOptionKey(keyID, out mac, out result);
		}
		#endregion

		#endregion

	}
}
