/*
 * Base for the file loggers. Each subclass names a folder under a root path, and entries go to one
 * file per day, named yyyyMMdd.log, in that folder. WriteLine adds a level and timestamp, and
 * WriteText appends raw text. Both create the day's file on its first write, and only at that
 * point they prune files under the folder whose eight-character names parse as dates 30 or more
 * days old. This class does no locking, so subclasses serialize the calls.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Gamma.Log
{
    /// <summary>
    /// 日志抽象类
    /// </summary>
    public abstract class BaseLog
    {
        /// <summary>
        /// 日志保留的天数
        /// </summary>
        private readonly int C_MaxLogFileDays = 30;

        /// <summary>
        /// Set once in the constructor. Both the daily file path and the pruning scan are built
        /// from it.
        /// </summary>
        private string m_logFileDir = String.Empty;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="rootPath">根目录。比如：E:\\Log</param>
        /// <param name="logFolderName">日志文件夹的名字。比如：SystemLog</param> 
        protected BaseLog(string rootPath, string logFolderName)
        {
            // Joined with a backslash, so root E:\Log and folder SystemLog give E:\Log\SystemLog.
            m_logFileDir = rootPath + "\\" + logFolderName;
            if (!Directory.Exists(m_logFileDir))
            {
                Directory.CreateDirectory(m_logFileDir);
            }
        }

        /// <summary>
        /// 得到日志File路径
        /// </summary>
        protected string GetLogPath()
        {
            // The date is read on every call, so a process that runs past midnight starts a new
            // file on its next write.
            return String.Format("{0}\\{1}.log", m_logFileDir, DateTime.Now.ToString("yyyyMMdd"));
        }

        protected void WriteLine(string filePath, string level, string content)
        {
            FileInfo file = new FileInfo(filePath);

            if (!file.Exists)
            {
                // Pruning runs before today's file exists, so it never touches the file about to
                // be written. Writes to an existing file skip it.
                ClearLogFiles(m_logFileDir, C_MaxLogFileDays);
                FileStream fileStream = file.Create();
                fileStream.Close();
            }
            // FileMode.Open does not truncate, and FileShare.ReadWrite lets other handles keep the
            // file open while this one appends.
            using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
            {
                StreamWriter sw = new StreamWriter(fileStream, Encoding.Default);
                // Seeking to the end turns the write into an append onto earlier entries.
                sw.BaseStream.Seek(0, SeekOrigin.End);
                // Produces lines like "[Error <local time>] content" ending in CRLF. The
                // five-character level names passed by subclasses keep the columns aligned.
                sw.Write(String.Format("[{0} {1}] {2} \r\n", level, DateTime.Now, content));
                sw.Flush();
                sw.Close();
            }
        }

        protected void WriteText(string filePath, string content)
        {
            FileInfo file = new FileInfo(filePath);

            if (!file.Exists)
            {
                ClearLogFiles(m_logFileDir, C_MaxLogFileDays);
                FileStream fileStream = file.Create();
                fileStream.Close();
            }
            using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
            {
                StreamWriter sw = new StreamWriter(fileStream, Encoding.Default);
                sw.BaseStream.Seek(0, SeekOrigin.End);
                sw.Write(content);
                // The CRLF follows the content even when it is null or empty, so each call adds at
                // least a line break.
                sw.Write("\r\n");
                sw.Flush();
                sw.Close();
            }
        }

        private void DeleteFile(string filePath)
        {
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }

        /// <summary>
        /// 清理日志。根据相差的天数删除过期的日志
        /// </summary>
        /// <param name="logRootPath">日志文件夹</param>
        /// <param name="saveDays">保留日志的天数</param>
        private void ClearLogFiles(string logRootPath, int saveDays)
        {
            //得到日志目录下所以的文件
            string[] files = Directory.GetFiles(logRootPath, "*", SearchOption.AllDirectories);

            // The scan includes subfolders, so any dated file anywhere under the log folder can be
            // deleted.
            foreach (var path in files)
            {
                //得到路径下所有名字
                string[] names = path.Split(new char[] { '\\', '/' });
                if (names == null || names.Length < 2)
                {
                    continue;
                }
                // A failure on one file, such as an unparsable eight-character name or a file in
                // use, is swallowed so the scan goes on to the rest.
                try
                {
                    int days = 0;
                    //转换文件名，2014-12-12
                    string fileName = names.Last().Replace(".log", "");

                    //日志文件只能是8位数字，不然不予考虑
                    if (fileName.Length == 8)
                    {
                        fileName = fileName.Substring(0, 4) + "-" + fileName.Substring(4, 2) + "-" + fileName.Substring(6, 2);
                        // The parsed date is midnight, so Days is the calendar-day gap. With
                        // saveDays 30, a file 30 days old is deleted, leaving today plus the 29
                        // days before it.
                        days = DateTime.Now.Subtract(DateTime.Parse(fileName)).Days;
                        if (days >= saveDays) DeleteFile(path);
                    }
                }
                catch { }
            }
        }
    }
}
