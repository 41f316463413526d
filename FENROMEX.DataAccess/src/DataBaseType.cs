/*
 * The database kinds that DataFactory and DBAccess choose provider classes for.
 */
namespace FENROMEX.Util
{
    /// <summary>
    /// 数据库类型
    /// </summary>
    public enum DataBaseType
    {
        /// <summary>
        /// SQL Server
        /// </summary>
        SQLServer,

        /// <summary>
        /// Oracle
        /// </summary>
        Oracle
    }
}
