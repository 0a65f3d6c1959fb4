/*
 * Static front end for the general log in a Log folder under the application's startup directory.
 * One instance is built on first use of the class. Each static method locks that instance,
 * resolves today's file and writes one entry. Errors while writing are swallowed, so a failed
 * write is silently lost.
 */
using System;
using System.Windows.Forms;

namespace Gamma.Log
{
    public class Log : BaseLog
    {
        /// <summary>
        /// Building this creates the Log folder. If that fails, calls into this class throw a type
        /// initialization error before any try block runs.
        /// </summary>
        private static Log s_instance = new Log(Application.StartupPath);

        public Log(string rootPath)
            : base(rootPath, "Log")
        {
        }

        #region 静态方法

        /// <summary>
        /// 记录Info日志
        /// </summary>
        public static void LogInfo(string content)
        {
            // The lock keeps the existence check, file creation and pruning inside WriteLine from
            // overlapping between threads in this process. The lock is separate from the other log
            // classes, which write to their own folders.
            lock (s_instance)
            {
                try
                {
                    s_instance.WriteLine(s_instance.GetLogPath(), "Info ", content);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 记录Debug日志
        /// </summary>
        public static void LogDebug(string content)
        {
            lock (s_instance)
            {
                try
                {
                    s_instance.WriteLine(s_instance.GetLogPath(), "Debug", content);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 记录Warn日志
        /// </summary>
        public static void LogWarning(string content)
        {
            lock (s_instance)
            {
                try
                {
                    s_instance.WriteLine(s_instance.GetLogPath(), "Warn ", content);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 记录Error日志
        /// </summary>
        public static void LogError(string content)
        {
            lock (s_instance)
            {
                try
                {
                    s_instance.WriteLine(s_instance.GetLogPath(), "Error", content);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 记录Excep日志
        /// </summary>
        public static void LogException(Exception ex)
        {
            lock (s_instance)
            {
                try
                {
                    string path = s_instance.GetLogPath();
                    // The path is taken once, so the message and the stack trace land in the same
                    // file even if midnight passes between the two writes.
                    s_instance.WriteLine(path, "Excep", ex.Message);
                    // An exception that was never thrown has a null StackTrace, which leaves only
                    // a line break.
                    s_instance.WriteText(path, ex.StackTrace);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 记录文本Log
        /// </summary>
        public static void LogText(string content)
        {
            lock (s_instance)
            {
                try
                {
                    // Written with no level or timestamp, for free-form text.
                    s_instance.WriteText(s_instance.GetLogPath(), content);
                }
                catch
                {
                }
            }
        }
        #endregion
    }
}
