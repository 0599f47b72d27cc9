using System;

namespace ZENDARIX.MagicData.Common
{
    /// <summary>
    /// CMM log4net 日志记录器
    /// </summary>
    public sealed class CMMLog
    {
        /// <summary>
        /// Created on first use by the Log property and shared by every caller.
        /// </summary>
        private static log4net.ILog _log;

        /// <summary>
        /// Only the static members are meant to be used.
        /// </summary>
        private CMMLog()
        { }

        private static log4net.ILog Log
        {
            get
            {
                // The first call loads log4net settings from the application config; later calls
                // reuse the "HHMagicData" logger.
                if (_log == null)
                {
                    log4net.Config.XmlConfigurator.Configure();
                    _log = log4net.LogManager.GetLogger("HHMagicData");
                }
                return _log;
            }
        }

        /// <summary>
        /// 记录错误日志
        /// </summary>
        /// <param name="msg">记录错误日志 msg</param>
        public static void Error(string msg, Exception ex)
        {
            Log.Error(msg, ex);
        }

        /// <summary>
        /// 记录错误日志
        /// </summary>
        /// <param name="msg">记录错误日志 msg</param>
        public static void Error(string msg)
        {
            Log.Error(msg);
        }

        /// <summary>
        /// 记录调试信息
        /// </summary>
        /// <param name="msg">记录调试信息 msg</param>
        public static void Info(string msg)
        {
            Log.Info(msg);
        }

        /// <summary>
        /// 记录调试信息
        /// </summary>
        /// <param name="msg">记录调试信息 msg</param>
        public static void Debug(string msg)
        {
            Log.Debug(msg);
        }

        /// <summary>
        /// 记录致命错误
        /// </summary>
        /// <param name="msg">致命错误</param>
        public static void Fatal(string msg)
        {
            Log.Fatal(msg);
        }
    }
}
