/*
 * Maps a DataBaseType value to the SqlClient or Oracle managed provider classes and returns them
 * behind the provider-neutral ADO.NET interfaces. Each method switches on the type: SQLServer
 * selects the Sql classes, and Oracle or any other value selects the Oracle classes. Nothing is
 * opened or executed here. Connections come back closed, and commands, adapters and parameters are
 * new objects that DBAccess wires together and runs.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using FENROMEX.Util;


namespace FENROMEX.DataAccess
{ 
	#region 

    /// <summary>
    /// 数据库访问助手
    /// </summary>
    public class DataFactory
    {

        /// <summary>
        /// Every member is static, so instances carry no state.
        /// </summary>
        public DataFactory() 
        { } 
     

        /// <summary>
        /// 根据不同类型创建数据库连接
        /// </summary>
        /// <param name="ConnectionString"></param>
        /// <param name="dbtype"></param>
        /// <returns></returns>
        public static IDbConnection CreateConnection(String ConnectionString, DataBaseType dbtype)
        {
            // The connection is only constructed; the caller opens and disposes it.
            IDbConnection dbConnection;
            switch (dbtype)
            {
                
                case DataBaseType.SQLServer:
                    dbConnection = new SqlConnection(ConnectionString);
                    break;
                case DataBaseType.Oracle:
                    dbConnection = new OracleConnection(ConnectionString);
                    break;
                // Any value other than SQLServer falls back to the Oracle provider.
                default:
                    dbConnection = new OracleConnection(ConnectionString);
                    break;
            }

            return dbConnection;
        }

        /// <summary>
        /// 根据不同类型创建Command对象
        /// </summary>
        /// <param name="CommandText"></param>
        /// <param name="dbtype"></param>
        /// <returns></returns>
        public static IDbCommand CreateCommand(String CommandText, DataBaseType dbtype)
        {
            IDbCommand dbCommand;
            switch (dbtype)
            {

                case DataBaseType.SQLServer:
                    // The command has no connection yet, and one must be assigned before it can
                    // run.
                    dbCommand = new SqlCommand(CommandText);
                    break;
                case DataBaseType.Oracle:
                    dbCommand = new OracleCommand(CommandText);
                    break;
                default:
                    dbCommand = new OracleCommand(CommandText);
                    break;
            }
            return dbCommand;
        }

        /// <summary>
        /// 根据不同类型创建Command对象
        /// </summary>
        /// <param name="cnn"> 数据库连接对象</param>
        /// <param name="dbtype">数据库类型</param>
        /// <returns></returns>
        public static IDbCommand CreateCommand(String CommandText, DataBaseType dbtype, IDbConnection cnn)
        {
            // This passes a null transaction, so the command is created on the connection alone.
            return CreateCommand(CommandText, dbtype, cnn, null);
        }

        /// <summary>
        /// 根据不同类型创建Command对象
        /// </summary>
        /// <param name="cnn"> 数据库连接对象</param>
        /// <param name="dbtype">数据库类型</param>
        /// <returns></returns>
        public static IDbCommand CreateCommand(String CommandText, DataBaseType dbtype, IDbConnection cnn, IDbTransaction tran)
        {
            IDbCommand dbCommand;
            switch (dbtype)
            {

                case DataBaseType.SQLServer:
                    // With a transaction, the SqlCommand is enlisted at construction. SqlClient
                    // requires a command on a connection that has a pending local transaction to
                    // carry that transaction.
                    if (tran != null)
                    {
                        // The casts throw InvalidCastException when cnn or tran are not SqlClient
                        // objects, for example an OracleConnection passed with SQLServer.
                        dbCommand = new SqlCommand(CommandText, (SqlConnection)cnn, (SqlTransaction)tran);
                    }
                    else
                    {
                        dbCommand = new SqlCommand(CommandText, (SqlConnection)cnn);
                    }
                    break;
                case DataBaseType.Oracle:
                    if (tran != null)
                    {
                        dbCommand = new OracleCommand(CommandText, (OracleConnection)cnn);
                    }
                    else
                    {
                        dbCommand = new OracleCommand(CommandText, (OracleConnection)cnn);
                    }
                    break;
                default:
                    if (tran != null)
                    {
                        dbCommand = new OracleCommand(CommandText, (OracleConnection)cnn);
                    }
                    else
                    {
                        dbCommand = new OracleCommand(CommandText, (OracleConnection)cnn);
                    }
                    break;
            }
            return dbCommand;
        }

        /// <summary>
        /// 根据不同类型创建DataAdapter
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="dbtype">数据库类型</param>
        /// <returns></returns>
        public static IDbDataAdapter CreateAdapter(IDbCommand cmd, DataBaseType dbtype)
        {
			IDbDataAdapter dbAdapter;
			// A given command becomes the adapter's SelectCommand and must be of the provider
			// chosen by dbtype, otherwise the cast throws. Without a command, the adapter has no
			// commands until the caller assigns them.
			if (cmd != null)
			{
				switch (dbtype)
				{
					case DataBaseType.SQLServer:
						dbAdapter = new SqlDataAdapter((SqlCommand)cmd);
						break;
					case DataBaseType.Oracle:
						dbAdapter = new OracleDataAdapter((OracleCommand)cmd);
						break;
					default:
						dbAdapter = new OracleDataAdapter((OracleCommand) cmd);
						break;
				}
			}
			else
			{
				switch (dbtype)
				{
					case DataBaseType.SQLServer:
						dbAdapter = new SqlDataAdapter();
						break;
					case DataBaseType.Oracle:
						dbAdapter = new OracleDataAdapter();
						break;
					default:
						dbAdapter = new OracleDataAdapter();
						break;
				}
			}
            return  dbAdapter;
        }

        /// <summary>
        /// 根据不同类型创建CreateParameter
        /// </summary>
        /// <param name="dbtype"></param>
        /// <returns></returns>
        public static IDataParameter CreateParameter(DataBaseType dbtype)
        {
            // The parameter comes back with no name, type, direction or value set, and callers
            // fill those in.
            IDataParameter dbParameter = null;
            switch (dbtype)
            {
                case DataBaseType.SQLServer:
                    dbParameter = new SqlParameter();
                    break;
                case DataBaseType.Oracle:
                    dbParameter = new OracleParameter();
                    break;
                default:
                    dbParameter = new OracleParameter();
                    break;
            }
            return dbParameter;
        }

    }
	#endregion
}
