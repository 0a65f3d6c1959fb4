/*
 * Exercises the Gamma.Log writers by writing to today's log files and reading them back. ReadToday
 * opens the dated file of one category folder under the startup path. ExcepLinesInLog counts
 * exception entries there, so tests compare counts before and after a call, since the day's file
 * keeps lines from earlier runs. TempLog subclasses BaseLog over a throwaway root, so the cleanup
 * of old files is tested without touching real logs.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Gamma.Log;
using Xunit;

namespace Gamma.Tests
{
    /// <summary>
    /// Every test that writes or reads the folders under Application.StartupPath sits in this
    /// class, so xunit runs them one after another.
    /// </summary>
    public class LogTests
    {
        private static string[] ReadToday(string folder)
        {
            // Each category folder holds one file per local day, named in yyyyMMdd form.
            string path = Path.Combine(Application.StartupPath, folder, DateTime.Now.ToString("yyyyMMdd") + ".log");
            // A missing file means nothing was logged today, so counts start from zero instead of
            // throwing.
            if (!File.Exists(path))
            {
                return new string[0];
            }
            // FileShare.ReadWrite lets the file be read while a logger may still hold it open for
            // writing.
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader reader = new StreamReader(stream))
            {
                // Mono's Encoding.Default writes a byte order mark with every write.
                return reader.ReadToEnd().Replace("\uFEFF", "").Split(new[] { "\r\n" }, StringSplitOptions.None);
            }
        }

        private static int ExcepLinesInLog()
        {
            // Only the Log folder is counted, which is where GetGammaTable's failures are expected
            // to land.
            return ReadToday("Log").Count(l => l.StartsWith("[Excep"));
        }

        [Theory]
        [InlineData("Log")]
        [InlineData("PrintLog")]
        [InlineData("SystemLog")]
        [InlineData("TestLog")]
        public void EachCategoryWritesItsLevelsIntoItsOwnFolder(string folder)
        {
            // The category class is found by its folder name, so each folder name must match a
            // Gamma.Log type whose static methods take one string or exception.
            Type type = typeof(BaseLog).Assembly.GetType("Gamma.Log." + folder);
            // A fresh mark per run tells this run's lines apart from earlier ones in the same
            // day's file.
            string mark = Guid.NewGuid().ToString("N");
            foreach (string method in new[] { "LogInfo", "LogDebug", "LogWarning", "LogError", "LogText" })
            {
                type.GetMethod(method).Invoke(null, new object[] { method + " " + mark });
            }
            try
            {
                throw new InvalidOperationException("thrown for the log");
            }
            catch (Exception ex)
            {
                type.GetMethod("LogException").Invoke(null, new object[] { ex });
            }

            string[] lines = ReadToday(folder);
            // Level tags are padded to one width inside the brackets, and each entry ends with a
            // space after the message; LogText instead writes the content as a bare line.
            Assert.Contains(lines, l => l.StartsWith("[Info  ") && l.EndsWith("] LogInfo " + mark + " "));
            Assert.Contains(lines, l => l.StartsWith("[Debug ") && l.EndsWith("] LogDebug " + mark + " "));
            Assert.Contains(lines, l => l.StartsWith("[Warn  ") && l.EndsWith("] LogWarning " + mark + " "));
            Assert.Contains(lines, l => l.StartsWith("[Error ") && l.EndsWith("] LogError " + mark + " "));
            Assert.Contains("LogText " + mark, lines);
            // The last matching entry is taken, so entries from earlier runs do not matter. The
            // line after it must name this test method, which only the exception's stack trace
            // carries.
            int excep = Array.FindLastIndex(lines, l => l.StartsWith("[Excep") && l.EndsWith("] thrown for the log "));
            Assert.True(excep >= 0);
            Assert.Contains("EachCategoryWritesItsLevelsIntoItsOwnFolder", lines[excep + 1]);
        }

        [Fact]
        public void GetGammaTableLogsAnExceptionAndReturnsFalse()
        {
            DataConfig config = GainGammaTableTests.PanelConfig();
            // An input_source_bit of 31 makes GetGammaTable fail through an exception that it logs
            // rather than rethrows, adding exactly one exception entry.
            config.input_source_bit = 31;
            int before = ExcepLinesInLog();
            int[] table;
            Assert.False(new GainGammaTable().GetGammaTable(out table, config));
            Assert.Null(table);
            Assert.Equal(before + 1, ExcepLinesInLog());
        }

        [Fact]
        public void RunTestRunsThroughTheLibraryWithoutAnException()
        {
            int before = ExcepLinesInLog();
            // RunTest passes only if it adds no exception entry to the Log folder.
            new GainGammaTable().RunTest();
            Assert.Equal(before, ExcepLinesInLog());
        }

        /// <summary>
        /// Writes through BaseLog's protected WriteLine into a TempLog folder under any root, so
        /// the cleanup rule runs on a temporary directory.
        /// </summary>
        private class TempLog : BaseLog
        {
            public TempLog(string rootPath)
                : base(rootPath, "TempLog")
            {
            }

            public void Write(string content)
            {
                WriteLine(GetLogPath(), "Info ", content);
            }
        }

        [Fact]
        public void FirstWriteOfTheDayDeletesFilesThirtyOrMoreDaysOld()
        {
            // A unique temp root keeps this test's files apart from the real log folders and from
            // other runs.
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            try
            {
                TempLog log = new TempLog(root);
                string dir = Path.Combine(root, "TempLog");
                Func<int, string> dated = days => DateTime.Now.AddDays(-days).ToString("yyyyMMdd") + ".log";
                Directory.CreateDirectory(Path.Combine(dir, "old"));
                string[] kept = { dated(29), "notes.log" };
                // The cutoff is inclusive: 29 days old is kept and 30 days is deleted. Files
                // without a date name survive, and subfolders are searched too.
                string[] deleted = { dated(30), Path.Combine("old", dated(40)) };
                foreach (string name in kept.Concat(deleted))
                {
                    File.WriteAllText(Path.Combine(dir, name), "");
                }

                log.Write("first");
                Assert.All(kept, name => Assert.True(File.Exists(Path.Combine(dir, name)), name));
                Assert.All(deleted, name => Assert.False(File.Exists(Path.Combine(dir, name)), name));

                // A 31-day-old file created after the day's first write survives the second write,
                // which shows cleanup runs only on the first write of the day.
                File.WriteAllText(Path.Combine(dir, dated(31)), "");
                log.Write("second");
                Assert.True(File.Exists(Path.Combine(dir, dated(31))));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
