/*
 * Writes tab-separated diagnostic lines to a per-day log file, dropping any message whose level is
 * more verbose than the configured one. InitLog stores the level and picks the file path once, and
 * LogOut then appends to that path. Writes from different threads are serialized by a shared
 * mutex, and the file is opened and closed on each call.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using System.IO;

namespace BraviTor {
    public static class Logger {
        /// <summary>
        /// The numeric order is what LogOut filters by: a message passes only when its value is not
        /// above the configured level.
        /// </summary>
        public enum LOG_LEVEL {
            OFF = 0,
            FATAL = 1,
            ERROR = 2,
            WARN = 3,
            INFO = 4,
            DEBUG = 5,
            TRACE = 6
        };
        /// <summary>
        /// An unnamed mutex only serializes writers inside this process.
        /// </summary>
        static Mutex mutex = new Mutex ();
        /// <summary>
        /// 2048 * 1024 * 1024 = 2147483648 bytes, which still fits in a uint.
        /// </summary>
        private const uint FILESIZE_MAX = (2048u * 1024 * 1024);

        static LOG_LEVEL _logLevel;
        static string _logPath;

        /// <summary>
        /// Call this before LogOut, which appends to the path chosen here.
        /// </summary>
        public static bool InitLog (LOG_LEVEL level, string basedir, string basename, string ext) {
            _logLevel = level;
            return SetLogPath (basedir, basename, ext);
        }

        static bool SetLogPath (string basedir, string basename, string ext) {
            try {
                // Appending a backslash makes GetDirectoryName return basedir itself rather than
                // its parent.
                Directory.CreateDirectory (Path.GetDirectoryName (basedir + (@"\")));
            } catch {
                /* nop */
                // Directory.CreateDirectory()が失敗しても無視する。
            }
            string filename = @".";
            string maskdate = @"{0:D2}";
            string s_num;
            string path;
            DateTime now = DateTime.Now;
            // For example, on day 7 with basename "app" and ext ".log", the first candidate is
            // "app.07.log".
            s_num = filename + string.Format (maskdate, now.Day);
            // The loop ends only at the break. Each later candidate adds a two-digit counter, as
            // in "app.07.01.log".
            for (int i = 0; i <= Int32.MaxValue; i++) {
                if (i == 0) {
                    path = Path.Combine (basedir, basename + s_num + ext);
                } else {
                    String tmp = filename + string.Format ("{0:D2}", i);
                    path = Path.Combine (basedir, basename + s_num + tmp + ext);
                }
                // The size is checked only here, so the chosen file can grow past the limit until
                // this runs again.
                if (File.Exists (path) && new FileInfo (path).Length > FILESIZE_MAX) {
                    continue;
                }
                _logPath = path;
                break;
            }
            return true;
        }

        /// <summary>
        /// Each string in format is written as its own tab-separated field, not used as a format
        /// string. The result is false only when the level filters the message out.
        /// </summary>
        public static bool LogOut (LOG_LEVEL level, uint id, params string[] format) {
            // レベルを満たしていなければ、ログ出力しない
            if (level > _logLevel) {
                return false;
            }

            // ログ出力処理
            int nProcessID = Process.GetCurrentProcess ().Id;
            int nThreadID = Thread.CurrentThread.ManagedThreadId;
            DateTime nowLocal = (System.DateTime.Now).ToLocalTime();
            char cnvLevel = GetLogChar (level);
            // The mutex is released in finally, so a failed write still unlocks the other threads.
            mutex.WaitOne ();
            try {
                using (StreamWriter sw = new StreamWriter (_logPath, true, Encoding.Unicode)) {
                    // The header holds the process and thread IDs padded to four digits, the local
                    // time to the millisecond, the level letter, and id padded to eight digits.
                    // For example, process 312, thread 9 and id 42 become "0312-0009" and
                    // "00000042".
                    sw.Write (string.Format (@"{0:D4}-{1:D4}" + "\t" + @"{2:D2}/{3:D2}/{4:D2} {5:D2}:{6:D2}:{7:D2}.{8:D3}" + "\t" + @"{9}" + "\t" + @"{10:D8}", new Object[] { nProcessID, nThreadID, nowLocal.Year, nowLocal.Month, nowLocal.Day, nowLocal.Hour, nowLocal.Minute, nowLocal.Second, nowLocal.Millisecond, cnvLevel, id }));
                    foreach (string elem in format) {
                        sw.Write ("\t" + elem);
                    }
                    sw.WriteLine ();
                }
            } catch (Exception) {
                /* nop */
            } finally {
                mutex.ReleaseMutex ();
            }
            return true;
        }
        /// <summary>
        /// OFF, and any value not listed, maps to a space.
        /// </summary>
        static Char GetLogChar (LOG_LEVEL level) {
            char inChar;
            switch (level) {
                case LOG_LEVEL.FATAL:
                    inChar = 'F';
                    break;
                case LOG_LEVEL.ERROR:
                    inChar = 'E';
                    break;
                case LOG_LEVEL.WARN:
                    inChar = 'W';
                    break;
                case LOG_LEVEL.INFO:
                    inChar = 'I';
                    break;
                case LOG_LEVEL.DEBUG:
                    inChar = 'D';
                    break;
                case LOG_LEVEL.TRACE:
                    inChar = 'T';
                    break;
                default:
                    inChar = ' ';
                    break;
            }
            return inChar;
        }
        // Test code
        public static void TESTCODE () {
            // At INFO level, the DEBUG and TRACE lines below are dropped.
            InitLog (LOG_LEVEL.INFO, @"C:/Users/example.user/AppData/Roaming/RalraLix/Logs/", @"OutlookAddIn", ".log");

            LogOut (LOG_LEVEL.FATAL, 9999, "FATAL");
            LogOut (LOG_LEVEL.ERROR, 9999, "ERROR");
            LogOut (LOG_LEVEL.WARN, 9999, "WARN");
            LogOut (LOG_LEVEL.INFO, 9999, "INFO");
            LogOut (LOG_LEVEL.DEBUG, 9999, "DEBUG");
            LogOut (LOG_LEVEL.TRACE, 9999, "TRACE");

            // With no extra strings, only the header is written.
            LogOut (LOG_LEVEL.FATAL, 9999);
            LogOut (LOG_LEVEL.FATAL, 9999, "hoge");
            LogOut (LOG_LEVEL.FATAL, 9999, "hoge", "elem1");
            LogOut (LOG_LEVEL.FATAL, 9999, "hoge", "elem1", "elem2");
            LogOut (LOG_LEVEL.FATAL, 9999, "hoge", "elem1", "elem2", "elem3");

            // Three parallel workers each write four lines, so the order in which lines interleave
            // varies from run to run.
            Parallel.For (0, 3, (int id) => {
                Random r = new Random ();
                for (int i = 0; i < 4; i++) {
                    Thread.Sleep (r.Next (50, 100));
                    LogOut (LOG_LEVEL.ERROR, 99999999, "th:" + i.ToString (), "ID:" + id.ToString ());
                }
            }
            );
        }
    }
}
