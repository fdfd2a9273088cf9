/*
 * Drives an external command-line tool to load the current user's account and two template lists,
 * and to encrypt a file for a list of recipients. GetUserInfo must run first. It creates the
 * shared work directory, runs the tool three times in sequence, and parses each tab-separated
 * UTF-16 output into the static userinfo. The lookup methods and Encrypt read that userinfo.
 * Encrypt writes the recipients to a file, picks the encrypt mode and default destination from the
 * preset, and runs the tool once. Each tool exit code is translated into the smaller MFCCmdRET
 * set, and CleanRalraLixWorkDir empties the work directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;

namespace BraviTor
{
	public static class ManagedFCCmd
	{
		/// <summary>
		/// Exit codes the tool returns, read only through FCCmdErrToMFCCmdErr. Gaps in the
		/// numbering, such as -9, -19 or -45 to -49, have no member, so those codes fall to the
		/// default case there.
		/// </summary>
		private enum FCCmdRET
		{
			RETURN_SUCCESS = 0,
			RETURN_ERROR_UNKNOWN = -1,
			RETURN_E_INVALID_PARAM = -2,
			RETURN_E_INTERNAL = -3,
			RETURN_E_DATABASE = -4,
			RETURN_E_ENVIRONMENT_CHANGE = -5,
			RETURN_E_ENVIRONMENT_FAULT = -6,
			RETURN_E_PATH_TOO_LONG = -7,
			RETURN_E_INTEGRITY_FAULT = -8,
			RETURN_S_TIMEOUT = -10,
			RETURN_S_CANCELED = -11,
			RETURN_E_ISFFF = -12,
			RETURN_E_FILE_NOT_FOUND = -13,
			RETURN_E_FILE_LOCKED = -14,
			RETURN_E_FILE_IO = -15,
			RETURN_E_FILE_EXIST = -16,
			RETURN_E_ISFBFF = -17,
			RETURN_E_PROHIBITION_FBFF_EXT = -18,
			RETURN_E_MULTIPOLICIES_UNSPPORTED = -20,
			RETURN_E_USERTYPE_FORBIDDEN = -21,
			RETURN_E_CRYPTOUSER_UNSPPORTED = -22,
			RETURN_E_DISALLOWED = -23,
			RETURN_E_PROHIBITION_EXT = -24,
			RETURN_E_MULTIPRESET_OVER = -25,
			RETURN_E_NOT_CAD_LICENSED = -26,
			RETURN_E_AUTH = -30,
			RETURN_E_NETWORK = -31,
			RETURN_E_SERVER = -32,
			RETURN_E_UNKNOWN_RESPONSE = -33,
			RETURN_E_USER_NOT_FOUND = -34,
			RETURN_E_INVALID_LIMITDATE = -35,
			RETURN_E_INVALID_PRESET = -36,
			RETURN_E_INVALID_WATERMARK = -37,
			RETURN_E_NOT_LICENSED = -38,
			RETURN_E_CMDR_AUTH = -39,
			RETURN_E_INVALID_DEVICEID = -40,
			RETURN_E_USER_DEVICE_DELETE = -41,
			RETURN_E_REGISTER_DEVICE_OVER = -42,
			RETURN_E_NOT_REGISTERED_DEVICE_INFO = -43,
			RETURN_E_RECIPIENTS_OVER = -44,
			RETURN_FBFF_E_INTERNAL = -50,
			RETURN_FBFF_E_ISFFF = -51,
			RETURN_FBFF_E_NOTFFF = -52,
			RETURN_FBFF_E_FILE_NOT_FOUND = -53,
			RETURN_FBFF_E_FILE_LOCKED = -54,
			RETURN_FBFF_E_FILE_IO = -55,
			RETURN_FBFF_E_OVERWRITE = -56,
		};


		/// <summary>
		/// Account data loaded by GetUserInfo; the mail address, server address and cid are passed
		/// back to the tool on every later command.
		/// </summary>
		internal struct userInfo
		{
			internal string mailAddress;
			internal string serverURL;
			internal ulong cid;
			/// <summary>
			/// Both lists are replaced with new empty ones at the start of each GetUserInfo call,
			/// so a call that stops early leaves them empty or partly filled.
			/// </summary>
			internal List<templateInfo> templateList;
			internal List<templateInfo> bv_templateList;
		};

		/// <summary>
		/// Held in a static field, so its members are assigned in place through userinfo rather
		/// than on a copy.
		/// </summary>
		internal static userInfo userinfo = new userInfo();

		internal static List<templateInfo> TemplateList
		{
			get { 
				return userinfo.templateList;
			}
		}

		internal static List<templateInfo> BVTemplateList
		{
			get { 
				return userinfo.bv_templateList;
			}
		}

		/// <summary>
		/// One line of the tool's template output. recipientsType stays 0 when the line has no
		/// fourth column.
		/// </summary>
		public struct templateInfo {
			internal string name;
			internal ulong id;
			internal bool isPersonal;
			internal int  recipientsType;
		}

		/// <summary>
		/// Id 0 means no template is selected and yields the button label. Otherwise the regular
		/// list is searched before the second one, and an id found in neither gives an empty
		/// string.
		/// </summary>
		public static string GetPresetName(ulong id)
		{
			if (id == 0)
			{
				return Properties.Resources.BUTTON_LABEL_001;
			}

			templateInfo info;
			info = userinfo.templateList.Find(delegate(templateInfo x){
				return x.id == id;
			});
			// Find returns default(templateInfo) when nothing matches. Because id 0 was handled
			// above, a real match has a nonzero id and can never equal that default.
			if( !info.Equals(default(templateInfo)) )
			{
				return info.name;
			}

			info = userinfo.bv_templateList.Find(delegate(templateInfo x){
				return x.id == id;
			});
			if( !info.Equals(default(templateInfo)) )
			{
				return info.name;
			}
			return string.Empty;
		}

		/// <summary>
		/// Only the second list decides, so an id present in both lists still counts as true; a
		/// null list, before GetUserInfo has run, gives false.
		/// </summary>
		public static bool isBVPreset(ulong presetID)
		{
			if(userinfo.bv_templateList != null && userinfo.bv_templateList.Exists(delegate(templateInfo bv_template){return bv_template.id == presetID;}))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same search order as GetPresetName, so an id in both lists takes the regular list's
		/// value; -1 means the id is in neither list.
		/// </summary>
		public static int GetRecipientsType(ulong presetID)
		{
			int index;
			index = userinfo.templateList.FindIndex(delegate(templateInfo temp){return temp.id==presetID;});
			if(-1<index)
			{
				return userinfo.templateList[index].recipientsType;
			}

			index = userinfo.bv_templateList.FindIndex(delegate(templateInfo temp){return temp.id==presetID;});
			if(-1<index)
			{
				return userinfo.bv_templateList[index].recipientsType;
			}
			return -1;
		}

		/// <summary>
		/// The caller gets the destination back through ref, including the default chosen here when
		/// it passed null or empty.
		/// </summary>
		public static MFCCmdRET Encrypt(ulong presetID, string srcPath, ref string destPath, List<string> recipients)
		{
			Logger.LogOut(Logger.LOG_LEVEL.INFO, 16301, string.Format("Start encrypt: preset={0}, src={1}, dest={2}", presetID, srcPath, destPath) );

			string recipientsFilePath;

			// An empty recipients list still produces an empty file and a path; only a failed
			// write returns an empty path and stops here.
			recipientsFilePath = createRecipientsFile(recipients);
			if( string.IsNullOrEmpty(recipientsFilePath) )
			{
				Logger.LogOut(Logger.LOG_LEVEL.ERROR, 16302, "No recipients");
				return MFCCmdRET.E_INVALID_COMMAND;
			}
			Logger.LogOut(Logger.LOG_LEVEL.INFO, 16303, string.Format("RecipientsFilePath={0}", recipientsFilePath) );

			bool isBVEncrypt;
			int RecipientsType;

			// The mode comes from which list holds the preset, not from the source file.
			isBVEncrypt = isBVPreset(presetID);
			RecipientsType = GetRecipientsType(presetID);

			Logger.LogOut(Logger.LOG_LEVEL.INFO, 16304, string.Format("isBVEncrypt={0}", isBVEncrypt) );

			// Default destination: in the second-list mode an .fcl source has its extension
			// replaced, so report.fcl becomes report.html, while report.docx becomes
			// report.docx.html; the other mode always appends, giving report.docx.fcl.
			if( string.IsNullOrEmpty(destPath))
			{
				if(isBVEncrypt)
				{
					if( string.Equals( Path.GetExtension(srcPath), ".fcl", StringComparison.OrdinalIgnoreCase) )
					{
						destPath = Path.ChangeExtension( srcPath, ".html");
					}
					else
					{
						destPath = srcPath + ".html";
					}
				}
				else
				{
					destPath = srcPath + ".fcl";
				}
			}
			Logger.LogOut(Logger.LOG_LEVEL.INFO, 16300, string.Format("destPath={0}", destPath) );

			string commandPath = GetRalraLixCmd();

			ProcessStartInfo psi = new ProcessStartInfo();
			psi.FileName = commandPath;
			// File paths are quoted so spaces survive; the preset id and cid are written as
			// decimal numbers.
			psi.Arguments = 
				(isBVEncrypt ? " -bv_encrypt " : " -encrypt ") +
				" -user " + userinfo.mailAddress +
				" -fcaddr " + userinfo.serverURL +
				" -cid " + userinfo.cid +
				" -src \"" + srcPath + "\"" +
				(string.IsNullOrEmpty(destPath)? "" : (" -dest \"" + destPath + "\"")) +
				" -preset " + presetID +
				" -rcpt -fmail \"" + recipientsFilePath + "\"";
			// CreateNoWindow only takes effect when the process is started directly rather than
			// through the shell.
			psi.UseShellExecute = false;
			psi.CreateNoWindow = true;

			Logger.LogOut(Logger.LOG_LEVEL.INFO, 16300, string.Format("psi={0}", psi.Arguments));

			int exitCode;
			using (Process p = Process.Start(psi))
			{
				// The wait is capped at 60 seconds. A tool still running then counts as the
				// tool's own timeout code.
				exitCode = p.WaitForExit(60000) ? p.ExitCode : (int)FCCmdRET.RETURN_S_TIMEOUT;
			}
			// Example: a tool exit of -31 maps to E_NETWORK, and the -10 substituted for a
			// timed-out wait maps to E_TIMEOUT.
			if (exitCode != 0)
			{
				Logger.LogOut(Logger.LOG_LEVEL.ERROR, 16334, string.Format("exit={0}, psi={1}", exitCode, psi.Arguments ));

				return FCCmdErrToMFCCmdErr(exitCode);
			}

			return MFCCmdRET.SUCCESS;
		}

		/// <summary>
		/// Writes one trimmed address per line to a fixed file name in the work directory,
		/// overwriting the previous call's file. Returns the full path, or an empty string if
		/// anything in the write throws, which includes a null list.
		/// </summary>
		private static string createRecipientsFile(List<string> recipients)
		{
			string workDir = GetWorkDirPath();
			string recipientsFilePath = Path.Combine(workDir , STR_FILE_RECIPIENTS);
			try
			{
				using (System.IO.StreamWriter writer = new StreamWriter(recipientsFilePath, false))
				{
					foreach (string r in recipients)
					{
						writer.WriteLine(r.Trim());
					}
				}
			}
			catch
			{
				Logger.LogOut(Logger.LOG_LEVEL.ERROR, 16300, string.Format("Failed to Write recipientsFilePath={0}", recipientsFilePath));
				return string.Empty;
			}
			return recipientsFilePath;
		}

		/// <summary>
		/// The steps depend on their order: the account line supplies the user, server and cid that
		/// both template commands need. defaultFlag true omits -recipientsType, so the tool emits
		/// three columns and every recipientsType stays 0. The method returns at the first failure,
		/// leaving the later data unloaded.
		/// </summary>
		public static MFCCmdRET GetUserInfo(bool defaultFlag = false)
		{
			Logger.LogOut(Logger.LOG_LEVEL.INFO, 16331, "Start GetUserInfo");

			// Fresh lists before anything can fail, so the lookup methods never see an earlier
			// load's templates after a reload.
			userinfo.templateList = new List<templateInfo>();
			userinfo.bv_templateList = new List<templateInfo>();

			string workDir = GetWorkDirPath();
			try
			{
				if(false == Directory.Exists( workDir ))
				{
					DirectoryInfo info = new DirectoryInfo( workDir );
					info.Create();
				}
			}
			catch(Exception ex )
			{
				Logger.LogOut(Logger.LOG_LEVEL.ERROR, 16332, string.Format("Failed to prepare work dir. ex={0}, dir={1}", ex.Message, workDir ));
				return MFCCmdRET.E_MFC_WORKDIR;
			}

			// Checked before any launch, so a missing tool yields its own code rather than an
			// exception from Process.Start.
			if ( false == File.Exists(GetRalraLixCmd()))
			{
				Logger.LogOut(Logger.LOG_LEVEL.ERROR, 16333, string.Format("Failed to get fc_cmd.exe. path={0}", GetRalraLixCmd()) );
				return MFCCmdRET.E_MFC_FCCMD_NOTFOUND;
			}

			string fcCmdOutput ;

			// All three commands write to this same file; each output is read completely before
			// the next command overwrites it.
			fcCmdOutput = Path.Combine(workDir, STR_FILE_CMDOUT);

			ProcessStartInfo psi ;
			psi = new ProcessStartInfo();
			psi.FileName = GetRalraLixCmd();
			psi.Arguments = " -user_info -current -S -dest \"" + fcCmdOutput + "\"";
			Logger.LogOut(Logger.LOG_LEVEL.INFO, 16300, psi.Arguments );

			int exitCode;
			using (Process p = Process.Start(psi))
			{
				exitCode = p.WaitForExit(60000) ? p.ExitCode : (int)FCCmdRET.RETURN_S_TIMEOUT;
			}
			if (exitCode != 0)
			{
				Logger.LogOut(Logger.LOG_LEVEL.INFO, 16334, string.Format("exit={0}, psi={1}", exitCode, psi.Arguments) );

				return FCCmdErrToMFCCmdErr(exitCode);
			}

			string[] splitted;
			// Only the first line is read. It holds three tab-separated fields, each prefixed by
			// its tag, and the text after the tag is kept, so -cid:42 gives cid 42.
			using (System.IO.StreamReader reader = new StreamReader(fcCmdOutput, System.Text.Encoding.GetEncoding("utf-16le")))
			{
				splitted = reader.ReadLine().Split('\t');
				userinfo.mailAddress = splitted[0].Substring(splitted[0].IndexOf("-user:") + "-user:".Length);
				userinfo.serverURL = splitted[1].Substring(splitted[1].IndexOf("-fcaddr:") + "-fcaddr:".Length);
				userinfo.cid = ulong.Parse(splitted[2].Substring(splitted[2].IndexOf("-cid:") + "-cid:".Length));
				Logger.LogOut(Logger.LOG_LEVEL.ERROR, 16335, string.Format("addr={0}, fcaddr={1}, cid={2}",userinfo.mailAddress, userinfo.serverURL, userinfo.cid));
			}
			Logger.LogOut(Logger.LOG_LEVEL.INFO, 16339, "Finish GetUserInfo");

			Logger.LogOut(Logger.LOG_LEVEL.INFO, 16349, "Start GetTemplateInfo");
			string fclCmdOutput;
			fclCmdOutput = Path.Combine(workDir, STR_FILE_CMDOUT);
			psi.FileName = GetRalraLixCmd();
			// The start info is reused: only the arguments are rebuilt, and FileName is set again
			// to the same path.
			psi.Arguments = " -preset_info -S -isPersonal";
			if(!defaultFlag)
			{
				psi.Arguments += (" -recipientsType");
			}
			psi.Arguments += (" -user " + userinfo.mailAddress +
				" -fcaddr " + userinfo.serverURL +
				" -cid " + userinfo.cid +
				" -dest \"" + fclCmdOutput + "\"");
			Logger.LogOut(Logger.LOG_LEVEL.INFO, 16336, string.Format("psi={0}", psi.Arguments));

			using (Process p = Process.Start(psi))
			{
				exitCode = p.WaitForExit(60000) ? p.ExitCode : (int)FCCmdRET.RETURN_S_TIMEOUT;
			}
			if (exitCode != 0)
			{
				Logger.LogOut(Logger.LOG_LEVEL.INFO, 16300, string.Format("exit={0}, psi={1}", exitCode, psi.Arguments) );

				return FCCmdErrToMFCCmdErr(exitCode);
			}
			else
			{
				using (System.IO.StreamReader reader = new StreamReader( fclCmdOutput, System.Text.Encoding.GetEncoding("utf-16le")))
				{
					// Peek returns -1 at the end of the stream, so every remaining line becomes
					// one template.
					while (reader.Peek() > -1)
					{
						string line = reader.ReadLine();
						string[] splittedLine = line.Split('\t');
						templateInfo ti;
						
						ti = new templateInfo();
						// Example: the fields -preset:7, -pname:Plain and -isPersonal:1, separated
						// by tabs, give id 7, name Plain and isPersonal true, since the text 1
						// converts to the number 1 and nonzero converts to true.
						ti.id = ulong.Parse(splittedLine[0].Substring(splittedLine[0].IndexOf("-preset:") + "-preset:".Length));
						ti.name = splittedLine[1].Substring(splittedLine[1].IndexOf("-pname:") + "-pname:".Length);
						ti.isPersonal = Convert.ToBoolean(Convert.ToInt16(splittedLine[2].Substring(splittedLine[2].IndexOf("-isPersonal:") + "-isPersonal:".Length)));

						// Three columns mean the tool was not asked for -recipientsType, as
						// happens when defaultFlag is true.
						if(splittedLine.Length == 3)
						{
							ti.recipientsType = 0;
						}
						else
						{
							ti.recipientsType = Convert.ToInt16(splittedLine[3].Substring(splittedLine[3].IndexOf("-recipientsType:") + "-recipientsType:".Length));
						}

						userinfo.templateList.Add(ti);
						Logger.LogOut(Logger.LOG_LEVEL.DEBUG, 16300, string.Format("FCLTemplateInfo : {0}", line) );
					}
				}
			}

			// Same command pattern and line format as above, but this output fills the second
			// list.
			string bvCmdOutput;
			bvCmdOutput = Path.Combine(workDir, STR_FILE_CMDOUT);
			psi.FileName = GetRalraLixCmd();
			psi.Arguments = " -bv_preset_info -S -isPersonal";
			if(!defaultFlag)
			{
				psi.Arguments += " -recipientsType";
			}
			psi.Arguments += (" -user " + userinfo.mailAddress +
				" -fcaddr " + userinfo.serverURL +
				" -cid " + userinfo.cid +
				" -dest \"" + bvCmdOutput + "\"");
			Logger.LogOut(Logger.LOG_LEVEL.INFO, 16300, string.Format("psi={0}", psi.Arguments));

			using (Process p = Process.Start(psi))
			{
				exitCode = p.WaitForExit(60000) ? p.ExitCode : (int)FCCmdRET.RETURN_S_TIMEOUT;
			}
			if (exitCode != 0)
			{
				Logger.LogOut(Logger.LOG_LEVEL.INFO, 16300, string.Format("exit={0}, psi={1}", exitCode, psi.Arguments) );

				return FCCmdErrToMFCCmdErr(exitCode);
			}
			else
			{
				using (System.IO.StreamReader reader = new StreamReader( bvCmdOutput, System.Text.Encoding.GetEncoding("utf-16le")))
				{
					while (reader.Peek() > -1)
					{
						string line = reader.ReadLine();
						string[] splittedLine = line.Split('\t');
						templateInfo ti;
						
						ti = new templateInfo();
						ti.id = ulong.Parse(splittedLine[0].Substring(splittedLine[0].IndexOf("-preset:") + "-preset:".Length));
						ti.name = splittedLine[1].Substring(splittedLine[1].IndexOf("-pname:") + "-pname:".Length);
						ti.isPersonal = Convert.ToBoolean(Convert.ToInt16(splittedLine[2].Substring(splittedLine[2].IndexOf("-isPersonal:") + "-isPersonal:".Length)));

						if(splittedLine.Length == 3)
						{
							ti.recipientsType = 0;
						}
						else
						{
							ti.recipientsType = Convert.ToInt16(splittedLine[3].Substring(splittedLine[3].IndexOf("-recipientsType:") + "-recipientsType:".Length));
						}

						userinfo.bv_templateList.Add(ti);
						Logger.LogOut(Logger.LOG_LEVEL.DEBUG, 16300, string.Format("BVtemplateInfo : {0}", line) );
					}
				}
			}
			// Success needs at least one template across both lists.
			if( userinfo.templateList.Count == 0 && userinfo.bv_templateList.Count == 0 )
			{
				Logger.LogOut(Logger.LOG_LEVEL.INFO, 16300, "The user has no template.");
				return MFCCmdRET.E_MFC_USER_HAS_NO_PRESET;
			}
			Logger.LogOut(Logger.LOG_LEVEL.INFO, 0, "Finish GetTemplateInfo");

			return MFCCmdRET.SUCCESS;
		}

		/// <summary>
		/// Log files go under the per-user application data folder, while the work directory and
		/// the tool live under the machine-wide one.
		/// </summary>
		private static readonly string STR_DIR_RALRALIX   = "RalraLix";
		private static readonly string STR_DIR_APPLICATION = "Application";
		private static readonly string STR_DIR_LOG         = "Logs";

		private static readonly string STR_DIR_OUTLOOK_WORK	= "BraviTor";
		public static string GetLogDir()
		{
			return Path.Combine(
				Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
				STR_DIR_RALRALIX,
				STR_DIR_LOG
				);
		}

		/// <summary>
		/// Yields CommonApplicationData, then BraviTor, then Temp; the Temp part is appended with a
		/// literal backslash rather than through Path.Combine.
		/// </summary>
		public static string GetWorkDirPath()
		{
			return Path.Combine(
				Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
				STR_DIR_OUTLOOK_WORK) + "\\Temp";
		}

		private static readonly string STR_FILE_COMMAND   = "fc_cmd.exe";
		/// <summary>
		/// The tool sits in the BraviTor folder, one level above the work directory.
		/// </summary>
		private static string GetRalraLixCmd()
		{
			return Path.Combine(
					Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
					STR_DIR_OUTLOOK_WORK,
					STR_FILE_COMMAND
					);
		}

		/// <summary>
		/// Fixed names inside the work directory; each call overwrites the file left by the
		/// previous one.
		/// </summary>
		private static readonly string STR_FILE_CMDOUT		= "OUT";
		private static readonly string STR_FILE_RECIPIENTS	= "RCPT";
		/// <summary>
		/// Results reported to callers. The codes from -101 down lie outside the tool's 0 to -56
		/// range, so a caller can tell them apart from translated tool codes.
		/// </summary>
		public enum MFCCmdRET
		{
			SUCCESS = 0,
			E_MFC_WORKDIR = -101,
			E_MFC_FCCMD_NOTFOUND = -102,
			E_MFC_USER_HAS_NO_PRESET = -103,
			E_UNKNOWN = -104,
			E_INVALID_COMMAND = -105,
			E_CLIENT_DATA = -106,
			E_TIMEOUT = -107,
			E_FILE_IO = -108,
			E_FILE_IS_FFF = -109,
			E_FILE_IS_FBFF = -110,
			E_PROHIBITION_FBFF_EXT = -111,
			E_DISALLOWED_POLICY = -112,
			E_NOT_CAD_LICENSED = -113,
			E_NETWORK = -114,
			E_LICENSE = -115,
			E_RECIPIENTS_OVER = -116,
			E_DEVICE_PROHIBITED = -117,
		};

		/// <summary>
		/// Enum.ToObject accepts values that are not defined in the enum, so unlisted exit codes
		/// reach the default case and become E_UNKNOWN. The code is read as a signed byte, since
		/// an exit status that is one byte wide turns -13 into 243.
		/// </summary>
		private static MFCCmdRET FCCmdErrToMFCCmdErr(int exitcode)
		{
			return FCCmdErrToMFCCmdErr((FCCmdRET)Enum.ToObject(typeof(FCCmdRET), (sbyte)exitcode));
		}
		/// <summary>
		/// Collapses the tool's codes into families. File errors become E_FILE_IO; policy and
		/// template errors become E_DISALLOWED_POLICY; server and authentication errors become
		/// E_NETWORK; device and licence errors become E_LICENSE. Any value without a case, such as
		/// -19, returns E_UNKNOWN.
		/// </summary>
		private static MFCCmdRET FCCmdErrToMFCCmdErr(FCCmdRET FCCmdErr)
		{
			switch(FCCmdErr)
			{
				case FCCmdRET.RETURN_SUCCESS :
					return MFCCmdRET.SUCCESS;

				case FCCmdRET.RETURN_ERROR_UNKNOWN:
					return MFCCmdRET.E_UNKNOWN;

				case FCCmdRET.RETURN_E_INVALID_PARAM:
					return MFCCmdRET.E_INVALID_COMMAND;

				case FCCmdRET.RETURN_E_ENVIRONMENT_FAULT:
				case FCCmdRET.RETURN_E_ENVIRONMENT_CHANGE:
				case FCCmdRET.RETURN_E_DATABASE:
				case FCCmdRET.RETURN_E_INTERNAL:
					return MFCCmdRET.E_CLIENT_DATA;

				case FCCmdRET.RETURN_E_PATH_TOO_LONG:
					return MFCCmdRET.E_INVALID_COMMAND;

				case FCCmdRET.RETURN_E_INTEGRITY_FAULT:
					return MFCCmdRET.E_CLIENT_DATA;

				case FCCmdRET.RETURN_S_TIMEOUT:
					return MFCCmdRET.E_TIMEOUT;

				case FCCmdRET.RETURN_S_CANCELED:
					return MFCCmdRET.E_UNKNOWN;

				case FCCmdRET.RETURN_E_ISFFF:
					return MFCCmdRET.E_FILE_IS_FFF;

				case FCCmdRET.RETURN_E_FILE_EXIST:
				case FCCmdRET.RETURN_E_FILE_IO:
				case FCCmdRET.RETURN_E_FILE_LOCKED:
				case FCCmdRET.RETURN_E_FILE_NOT_FOUND:
					return MFCCmdRET.E_FILE_IO;

				case FCCmdRET.RETURN_E_ISFBFF:
					return MFCCmdRET.E_FILE_IS_FBFF;

				case FCCmdRET.RETURN_E_PROHIBITION_FBFF_EXT:
					return MFCCmdRET.E_PROHIBITION_FBFF_EXT;

				case FCCmdRET.RETURN_E_MULTIPRESET_OVER:
				case FCCmdRET.RETURN_E_PROHIBITION_EXT:
				case FCCmdRET.RETURN_E_DISALLOWED:
				case FCCmdRET.RETURN_E_CRYPTOUSER_UNSPPORTED:
				case FCCmdRET.RETURN_E_USERTYPE_FORBIDDEN:
				case FCCmdRET.RETURN_E_MULTIPOLICIES_UNSPPORTED:
					return MFCCmdRET.E_DISALLOWED_POLICY;

				case FCCmdRET.RETURN_E_NOT_CAD_LICENSED:
					return MFCCmdRET.E_NOT_CAD_LICENSED;

				case FCCmdRET.RETURN_E_USER_NOT_FOUND:
				case FCCmdRET.RETURN_E_UNKNOWN_RESPONSE:
				case FCCmdRET.RETURN_E_SERVER:
				case FCCmdRET.RETURN_E_NETWORK:
				case FCCmdRET.RETURN_E_AUTH:
					return MFCCmdRET.E_NETWORK;

				case FCCmdRET.RETURN_E_INVALID_WATERMARK:
				case FCCmdRET.RETURN_E_INVALID_PRESET:
				case FCCmdRET.RETURN_E_INVALID_LIMITDATE:
					return MFCCmdRET.E_DISALLOWED_POLICY;

				case FCCmdRET.RETURN_E_NOT_REGISTERED_DEVICE_INFO:
				case FCCmdRET.RETURN_E_REGISTER_DEVICE_OVER:
				case FCCmdRET.RETURN_E_USER_DEVICE_DELETE:
				case FCCmdRET.RETURN_E_INVALID_DEVICEID:
				case FCCmdRET.RETURN_E_CMDR_AUTH:
				case FCCmdRET.RETURN_E_NOT_LICENSED:
					return MFCCmdRET.E_LICENSE;

				case FCCmdRET.RETURN_E_RECIPIENTS_OVER:
					return MFCCmdRET.E_RECIPIENTS_OVER;

				case FCCmdRET.RETURN_FBFF_E_INTERNAL :
					return MFCCmdRET.E_UNKNOWN;
				case FCCmdRET.RETURN_FBFF_E_ISFFF    :
					return MFCCmdRET.E_FILE_IS_FFF;
				case FCCmdRET.RETURN_FBFF_E_NOTFFF   :
					return MFCCmdRET.E_PROHIBITION_FBFF_EXT;

				case FCCmdRET.RETURN_FBFF_E_OVERWRITE         :
				case FCCmdRET.RETURN_FBFF_E_FILE_NOT_FOUND :
				case FCCmdRET.RETURN_FBFF_E_FILE_LOCKED     :
				case FCCmdRET.RETURN_FBFF_E_FILE_IO      :
					return MFCCmdRET.E_FILE_IO;
				default:
					return MFCCmdRET.E_UNKNOWN;
			}
		}

		/// <summary>
		/// Removes the files in each immediate subdirectory, then the subdirectory itself, then the
		/// files at the top level. Each failure is logged and skipped, so one file that can't be
		/// deleted does not stop the rest.
		/// </summary>
		public static void CleanRalraLixWorkDir()
		{
			DirectoryInfo workDir = new DirectoryInfo(GetWorkDirPath());
			Logger.LogOut(Logger.LOG_LEVEL.INFO, 160100, string.Format("clean workDir={0}", workDir.Name) );

			foreach(var subDir in workDir.GetDirectories())
			{
				foreach(var item in subDir.GetFiles())
				{
					try
					{
						item.Delete();
					}
					catch(Exception ex)
					{
						Logger.LogOut(Logger.LOG_LEVEL.ERROR, 160100, string.Format("failed to remove={0}, ex={1}", item.ToString(), ex.Message) );
					}
				}
				try
				{
					// Delete without recursion fails on a subdirectory that still has contents,
					// such as a nested folder or a file that could not be removed; that failure is
					// logged.
					subDir.Delete();
				}
				catch(Exception ex)
				{
					Logger.LogOut(Logger.LOG_LEVEL.ERROR, 160100, string.Format("failed to remove={0}, ex={1}", subDir.ToString(), ex.Message) );
				}
			}
			foreach(var item in workDir.GetFiles())
			{
				try
				{
					item.Delete();
				}
				catch(Exception ex)
				{
					Logger.LogOut(Logger.LOG_LEVEL.ERROR, 160100, string.Format("failed to remove={0}, ex={1}", item.ToString(), ex.Message) );
				}
			}
		}
	}
}
