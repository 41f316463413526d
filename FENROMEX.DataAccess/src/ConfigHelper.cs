/*
 * Reads connection settings from the application's config file. A connectionStrings entry gives
 * its connection string and provider name; an empty name stands for the entry that the appSettings
 * key DataSourceName names.
 */
using System;
using System.Configuration;

namespace FENROMEX.Util
{
    /// <summary>
    /// 配置文件助手
    /// </summary>
    public static class ConfigHelper
    {
        /// <summary>
        /// 读取数据库连接信息
        /// </summary>
        /// <param name="dataSourceName">connectionStrings节点名称，为空时取appSettings的DataSourceName</param>
        /// <returns>{ 连接字符串, 提供程序名 }，找不到节点时为空数组</returns>
        public static string[] GetConnection(string dataSourceName)
        {
            if (String.IsNullOrEmpty(dataSourceName))
            {
                dataSourceName = ConfigurationManager.AppSettings["DataSourceName"];
            }
            ConnectionStringSettings settings = String.IsNullOrEmpty(dataSourceName) ? null : ConfigurationManager.ConnectionStrings[dataSourceName];
            if (settings == null)
            {
                return new string[0];
            }
            return new string[] { settings.ConnectionString, settings.ProviderName };
        }
    }
}
