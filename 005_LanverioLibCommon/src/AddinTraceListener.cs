/*
 * A trace listener that sends trace lines to a log4net rolling file. The constructor builds a
 * layout and a file appender, attaches them to the root logger at Info level and marks the
 * repository configured. WriteLine forwards each message as an Info event.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using log4net;
using log4net.Appender;
using log4net.Layout;

namespace Lanverio.LibCommon
{
    public class AddinTraceListener : TextWriterTraceListener
    {
        private static ILog log = LogManager.GetLogger(typeof(AddinTraceListener));

        public AddinTraceListener(String fileName)
            : base()
        {
            var layout = new PatternLayout();
            // Each line gets a timestamp, the thread in brackets and the message.
            layout.ConversionPattern = "%date [%thread] %message%newline";
            layout.ActivateOptions();

            var fileAppender = new RollingFileAppender();
            // The existing file is truncated rather than appended to when the appender starts.
            fileAppender.AppendToFile = false;
            fileAppender.Encoding = Encoding.UTF8;
            fileAppender.File = fileName;
            fileAppender.Layout = layout;
            // Once the file passes 20MB it rolls over by size and at most 10 backups are kept, so
            // there are up to 11 files.
            fileAppender.MaxSizeRollBackups = 10;
            fileAppender.MaximumFileSize = "20MB";
            fileAppender.RollingStyle = RollingFileAppender.RollingMode.Size;
            fileAppender.StaticLogFileName = true;
            // The appender settings only take effect after ActivateOptions, so this call must come
            // after every property is set.
            fileAppender.ActivateOptions();

            var hierarchy = (log4net.Repository.Hierarchy.Hierarchy)LogManager.GetRepository();
            hierarchy.Root.AddAppender(fileAppender);
            hierarchy.Root.Level = log4net.Core.Level.Info;
            hierarchy.Configured = true;
        }

        /// <summary>
        /// Only WriteLine is overridden, so Write calls go through the base class.
        /// </summary>
        public override void WriteLine(string message)
        {
            log.Info(message);
        }
    }
}
