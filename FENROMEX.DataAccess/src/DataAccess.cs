/*
 * Wraps one fixed pair of connection string and ADO.NET provider factory so callers can run SQL
 * text and stored procedures without dealing with provider classes. The constructors set that pair
 * once, either from a named configuration entry or from given values. CreateConnection builds and
 * opens a connection from it for every method that takes no connection argument. Those methods
 * close what they open; overloads that take a connection leave its lifetime to the caller, except
 * that readers opened with CommandBehavior.CloseConnection close it when the reader closes.
 * Parameters from CreateParameter come from the same factory as the commands, so their types
 * match.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using FENROMEX.Util;

namespace FENROMEX.DataAccess
{
    /// <summary>
    /// 数据库访问
    /// </summary>
    public class DataAccess
    {

        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        private readonly string ConnectionString;

        /// <summary>
        /// 数据工厂所属大类字符串
        /// </summary>
        private readonly string ProviderString;

        /// <summary>
        /// 当前数据工厂类
        /// </summary>
        private readonly DbProviderFactory Provider;

        #region 构造函数

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public DataAccess()
            : this(String.Empty)
        {
        }

        /// <summary>
        /// 构造函数，信息从指定的节点名读取
        /// </summary>
        /// <param name="dataSourceName">Configuration节点名称</param>
        public DataAccess(string dataSourceName)
        {
            // The default constructor passes an empty string as the name, and the lookup result
            // decides the settings. The result must hold exactly two strings: index 0 is the
            // connection string and index 1 is the provider invariant name.
            string[] connectionInfo = ConfigHelper.GetConnection(dataSourceName);
            if (connectionInfo.Length == 2)
            {
                ConnectionString = connectionInfo[0];
                ProviderString = connectionInfo[1];
                // GetFactory resolves the invariant name against the registered
                // DbProviderFactories entries and throws if the name is unknown. The factory then
                // supplies every connection, adapter and parameter this instance makes.
                Provider = DbProviderFactories.GetFactory(ProviderString);
            }
            else
            {
                // Any array length other than two stops construction, so no instance exists with
                // unset connection fields.
                throw new Exception("获取数据库连接信息失败,");
            }

        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="connectionString"></param>
        /// <param name="providerName"></param>
        public DataAccess(string connectionString, string providerName)
        {
            ConnectionString = connectionString;
            ProviderString = providerName;
            // A null or empty provider name leaves Provider null. Every member that calls Provider
            // (CreateConnection, CreateParameter, QuerySql, QueryProc) and every member built on
            // them then throws NullReferenceException.
            if (!String.IsNullOrEmpty(providerName))
            {
                Provider = DbProviderFactories.GetFactory(providerName);
            }
        }

        #endregion

        #region 基本属性

        /// <summary>
        /// 创建数据库连接
        /// </summary>
        /// <returns></returns>
        public DbConnection CreateConnection()
        {
            try
            {
                // The connection is returned already open, and the caller owns it and must dispose
                // it. A failure in Open leaves the method through the catch.
                DbConnection connection = Provider.CreateConnection();
                connection.ConnectionString = ConnectionString;
                connection.Open();
                return connection;
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// 创建一个命令
        /// </summary>
        /// <param name="sql">sql字符串</param>
        /// <returns></returns>
        public DbCommand CreateCommand(string sql)
        {
            // The command gets a newly opened connection, and cmd.Connection is the only reference
            // to it. The caller must therefore dispose cmd.Connection as well as the command.
            return CreateCommand(sql, CommandType.Text, null, CreateConnection());
        }

        /// <summary>
        /// 创建一个命令
        /// </summary>
        /// <param name="sql">SQL字符串</param>
        /// <param name="connection">DB连接</param>
        /// <returns></returns>
        public DbCommand CreateCommand(string sql, DbConnection connection)
        {
            return CreateCommand(sql, CommandType.Text, null, connection);
        }

        /// <summary>
        /// 创建一个命令
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="type">命令类型</param>
        /// <param name="parameters">DB SQL命令参数</param>
        /// <returns></returns>
        public DbCommand CreateCommand(string sql, CommandType type, DbParameter[] parameters)
        {
            // Passing null as the connection makes the four-argument overload open a fresh
            // connection through CreateConnection.
            return CreateCommand(sql, type, parameters, null);
        }

        /// <summary>
        /// 创建一个命令
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="type">命令类型</param>
        /// <param name="parameters">DB SQL命令参数</param>
        /// <param name="connection">DB连接</param>
        /// <returns></returns>
        public DbCommand CreateCommand(string sql, CommandType type, DbParameter[] parameters, DbConnection connection)
        {
            DbCommand cmd = null;

            // A null connection means a new, already opened connection. A given connection is used
            // as it is, and its state is not checked.
            if (connection == null)
            {
                cmd = CreateConnection().CreateCommand();
            }
            else
            {
                cmd = connection.CreateCommand();
            }
            cmd.CommandType = type;
            cmd.CommandText = sql;

            // A null or empty array is skipped. The parameter objects are attached by reference,
            // so output values the provider writes after execution are visible in the caller's
            // array. With SqlClient, a parameter still held by another command's collection cannot
            // be added again.
            if (parameters != null && parameters.Length > 0)
            {
                cmd.Parameters.AddRange(parameters);
            }

            return cmd;
        }

        /// <summary>
        /// 创建一个输入参数
        /// </summary>
        /// <param name="name">参数名称</param>
        /// <param name="value">参数值</param>
        /// <returns></returns>
        public DbParameter CreateParameter(string name, object value)
        {
            // The input parameter is typed DbType.Object. Callers that need a specific database
            // type use the overload that takes a DbType.
            return CreateParameter(name, DbType.Object, ParameterDirection.Input, value);
        }

        /// <summary>
        /// 创建一个输入参数
        /// </summary>
        /// <param name="name">参数名称</param>
        /// <param name="value">参数值</param>
        /// <param name="type">参数数据类型</param>
        /// <returns></returns>
        public DbParameter CreateParameter(string name, object value, DbType type)
        {
            return CreateParameter(name, type, ParameterDirection.Input, value);
        }

        /// <summary>
        /// 创建一个输出参数
        /// </summary>
        /// <param name="name">参数名称</param>
        /// <returns></returns>
        public DbParameter CreateParameter(string name)
        {
            // This builds an output parameter with no value; after execution the provider writes
            // the result into Value.
            return CreateParameter(name, DbType.Object, ParameterDirection.Output);
        }

        /// <summary>
        /// 创建一个输出参数
        /// </summary>
        /// <param name="name">参数名称</param>
        /// <param name="type">参数的数据类型</param>
        /// <returns></returns>
        public DbParameter CreateParameter(string name, DbType type)
        {
            // The value is left as null because output parameters receive their value from the
            // database.
            return CreateParameter(name, type, ParameterDirection.Output, null);
        }

        /// <summary>
        /// 创建一个参数
        /// </summary>
        /// <param name="name">参数名称</param>
        /// <param name="type">参数的数据类型</param>
        /// <param name="direct"></param>
        /// <param name="value">参数值</param>
        /// <returns></returns>
        private DbParameter CreateParameter(string name, DbType type, ParameterDirection direct, object value = null)
        {
            DbParameter p = Provider.CreateParameter();
            p.ParameterName = name;
            // A null value leaves the provider's default Value in place instead of sending SQL
            // NULL. Callers who want NULL pass DBNull.Value.
            if (value != null)
            {
                p.Value = value;
            }
            p.DbType = type;
            p.Direction = direct;
            return p;
        }

        #endregion

        #region 方法

        #region SQL执行

        /// <summary>
        /// 执行无返回结果的语句
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <returns>返回受影响行的数量</returns>
        public int ExecuteSql(string sql)
        {

            // The connection and command are both disposed when the method returns, after
            // ExecuteNonQuery has produced the affected-row count. CommandType stays at its
            // default, Text.
            using (DbConnection conn = CreateConnection())
            {
                using (DbCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    return cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// 执行无返回结果的语句
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="connection">联机SQL连接</param>
        /// <returns>返回受影响行的数量</returns>
        public int ExecuteSql(string sql, DbConnection connection)
        {
            // Only the command is disposed. The caller's connection must already be open and stays
            // open afterwards.
            using (DbCommand cmd = connection.CreateCommand())
            {
                cmd.CommandText = sql;
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 执行返回结果集首行首列的语句
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <returns>返回结果集首行首列</returns>
        public object ExecuteScalar(string sql)
        {
            // ExecuteScalar returns the first column of the first row, or null when there are no
            // rows. DBNull.Value means the cell itself was NULL; for example, "select max(x) from
            // empty_table" gives DBNull.Value.
            using (DbConnection conn = CreateConnection())
            {
                using (DbCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    return cmd.ExecuteScalar();
                }
            }
        }

        /// <summary>
        /// 执行返回结果集首行首列的语句
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="connection">联机SQL连接</param>
        /// <returns>返回结果集首行首列</returns>
        public object ExecuteScalar(string sql, DbConnection connection)
        {
            using (DbCommand cmd = connection.CreateCommand())
            {
                cmd.CommandText = sql;
                cmd.Connection = connection;
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// 执行返回数据读取类对象的语句
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <returns>返回数据读取类对象</returns>
        public DbDataReader ExecuteReader(string sql)
        {
            // The connection is not put in a using block, because CloseConnection ties its
            // lifetime to the reader. Closing or disposing the returned reader closes the
            // connection; if the statement fails, the command and connection are disposed here.
            DbConnection conn = CreateConnection();
            DbCommand cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            try
            {
                return cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                cmd.Dispose();
                conn.Dispose();
                throw;
            }
        }

        /// <summary>
        /// 执行返回数据读取类对象的语句
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="connection">联机SQL连接</param>
        /// <returns>返回数据读取类对象</returns>
        public DbDataReader ExecuteReader(string sql, DbConnection connection)
        {
            // With CloseConnection, closing the returned reader also closes the caller's
            // connection, which must be reopened before it is used again.
            using (DbCommand cmd = connection.CreateCommand())
            {
                cmd.CommandText = sql;
                return cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
        }

        /// <summary>
        /// 执行有返回数据集的语句
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <returns>返回包含数据集的DataTable</returns>
        public DataTable QuerySql(string sql)
        {
            // Fill leaves an already open connection open. This outer using closes the connection
            // after the table is filled.
            using (DbConnection conn = CreateConnection())
            {
                using (DbDataAdapter da = Provider.CreateDataAdapter())
                {
                    // The using on cmd disposes the adapter's SelectCommand, and the adapter is
                    // disposed after it.
                    using (DbCommand cmd = da.SelectCommand = conn.CreateCommand())
                    {
                        da.SelectCommand.CommandText = sql;

                        DataTable dt = new DataTable();
                        da.Fill(dt);
                        return dt;
                    }
                }
            }
        }

        /// <summary>
        /// 执行有返回数据集的语句
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="connection">联机SQL连接</param>
        /// <returns>返回包含数据集的DataTable</returns>
        public DataTable QuerySql(string sql, DbConnection connection)
        {
            // Fill opens a closed caller connection only for the duration of the fill and closes
            // it again. A connection that was already open stays open.
            using (DbDataAdapter da = Provider.CreateDataAdapter())
            {
                using (DbCommand cmd = da.SelectCommand = connection.CreateCommand())
                {
                    da.SelectCommand.CommandText = sql;
                    DataTable dt = new DataTable();
                    da.Fill(dt);
                    return dt;
                }
            }
        }


        #endregion

        #region SP执行

        /// <summary>
        /// 执行存储过程，返回返回值(int)以外的参数结果集，执行方式为无返回记录集
        /// </summary>
        /// <param name="procName">存储过程名</param>
        /// <param name="parameters">参数集</param>
        /// <returns>以数组方式返回参数结果集</returns>
        public ArrayList ExecuteProc(string procName, DbParameter[] parameters)
        {
            // CreateCommand opens a connection of its own here, and the finally block releases it
            // through cmd.Connection.
            DbCommand cmd = CreateCommand(procName, CommandType.StoredProcedure, parameters);

            // The initial capacity assumes about half the parameters are outputs. This is only a
            // sizing hint, and the list grows as needed.
            ArrayList rtnList = new ArrayList(parameters == null ? 0 : parameters.Length / 2);

            try
            {
                cmd.ExecuteNonQuery();
                foreach (DbParameter param in parameters ?? new DbParameter[0])
                {
                    // Only Direction Output is collected, so InputOutput and ReturnValue
                    // parameters are skipped, and values keep the order of the parameters array.
                    // Example: [in @a, out @b, return @r, out @c] gives [value of @b, value of
                    // @c].
                    if (param.Direction == ParameterDirection.Output)
                    {
                        rtnList.Add(param.Value);
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // The connection opened by CreateCommand is disposed whether execution succeeded
                // or threw.
                cmd.Connection.Dispose();
                cmd.Dispose();
            }

            return rtnList;
        }

        /// <summary>
        /// 执行存储过程，返回返回值(int)以外的参数结果集，执行方式为无返回记录集
        /// </summary>
        /// <param name="procName">存储过程名</param>
        /// <param name="parameters">参数集</param>
        /// <returns>以数组方式返回参数结果集</returns>
        public int[] ExecuteProcGetInt(string procName, DbParameter[] parameters)
        {
            // Each output value is unboxed straight to int. An output holding DBNull, a long or a
            // decimal therefore raises InvalidCastException.
            ArrayList outPutList = ExecuteProc(procName, parameters);
            int[] rtnList = new int[outPutList.Count];
            for (int i = 0; i < outPutList.Count; i++)
                rtnList[i] = (int)outPutList[i];

            return rtnList;
        }

        /// <summary>
        /// 执行存储过程，返回返回值(int)以外的参数结果集，执行方式为无返回记录集
        /// </summary>
        /// <param name="procName">存储过程名</param>
        /// <param name="parameters">参数集</param>
        /// <returns>以string方式返回参数结果集</returns>
        public string[] ExecuteProcGetString(string procName, DbParameter[] parameters)
        {
            ArrayList outPutList = ExecuteProc(procName, parameters);
            string[] rtnList = new string[outPutList.Count];

            // DBNull.ToString returns an empty string, so a NULL output appears as "" in the
            // result.
            for (int i = 0; i < outPutList.Count; i++)
                rtnList[i] = outPutList[i].ToString();

            return rtnList;
        }

        /// <summary>
        /// 执行存储过程，返回参数结果集中的记录集游标，执行方式为返回记录集
        /// </summary>
        /// <param name="procName">存储过程名</param>
        /// <param name="parameters">参数集</param>
        /// <returns>返回记录集</returns>
        public DbDataReader ExecuteProcGetDataReader(string procName, DbParameter[] parameters)
        {
            // The command's own freshly opened connection goes to the reader through
            // CloseConnection. The caller must close the reader to release that connection; if
            // the procedure fails, it is released here.
            DbCommand cmd = CreateCommand(procName, CommandType.StoredProcedure, parameters);

            DbDataReader cursor = null;

            try
            {
                cursor = cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                cmd.Connection.Dispose();
                cmd.Dispose();
                throw;
            }

            return cursor;
        }

        /// <summary>
        /// 执行存储过程，返回参数结果集中的数据表，执行方式为返回记录集
        /// </summary>
        /// <param name="procName">存储过程名</param>
        /// <param name="parameters">参数集</param>
        /// <returns>返回DataTable结果集</returns>
        public DataTable QueryProc(string procName, DbParameter[] parameters)
        {
            DataTable dt = new DataTable();
            DbDataAdapter da = null;

            try
            {
                da = Provider.CreateDataAdapter();
                // CreateCommand opens a connection. Fill sees it already open and leaves it open,
                // so the finally block disposes it explicitly.
                da.SelectCommand = CreateCommand(procName, CommandType.StoredProcedure, parameters);
                da.Fill(dt);
            }
            catch
            {
                throw;
            }
            finally
            {
                // The cleanup order is the connection, then the command, then the adapter, and it
                // runs after both success and failure.
                // SelectCommand is null when CreateCommand failed to open its connection.
                da.SelectCommand?.Connection.Dispose();
                da.SelectCommand?.Dispose();
                da.Dispose();
            }

            return dt;
        }

        #endregion

        #region 事务执行

        /// <summary>
        ///  执行事务操作（事务）
        /// </summary>
        /// <param name="SQLStringList">在事务中执行的SQL语句列表</param>
        public void ExecuteSqlTran(ArrayList SQLStringList)
        {
            // All statements run on one command inside one transaction. Either every statement
            // commits, or on a DbException all of them are rolled back and the exception is
            // rethrown.
            using (DbConnection conn = CreateConnection())
            {
                using (DbCommand cmd = conn.CreateCommand())
                {
                    using (DbTransaction trans = conn.BeginTransaction())
                    {
                        cmd.Transaction = trans;
                        try
                        {
                            for (int n = 0; n < SQLStringList.Count; n++)
                            {
                                string strsql = SQLStringList[n].ToString();
                                // Strings whose trimmed length is 0 or 1, such as "" or ";", are
                                // skipped. A list with trailing separators therefore does not send
                                // empty commands.
                                if (strsql.Trim().Length > 1)
                                {
                                    cmd.CommandText = strsql;
                                    cmd.ExecuteNonQuery();
                                }
                            }
                            trans.Commit();
                        }
                        catch (DbException e)
                        {
                            // The rollback runs before the connection is closed, because a
                            // transaction cannot be rolled back on a closed connection.
                            trans.Rollback();
                            conn.Close();
                            conn.Dispose();
                            throw e;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 执行存储过程（事务）
        /// </summary>
        /// <param name="SQLStringList">存储过程哈希表（K为执行该存储过程所需参数的集合，V为存储过程名）</param>
        /// <returns></returns>
        public bool ExecuteProcTran(Hashtable SQLStringList)
        {
            // Each Hashtable entry maps a parameter array (the key) to a procedure name (the
            // value). The entries run in the Hashtable's enumeration order, on one command and in
            // one transaction.
            using (DbConnection conn = CreateConnection())
            {
                using (DbTransaction trans = conn.BeginTransaction())
                {
                    using (DbCommand cmd = conn.CreateCommand())
                    {
                        try
                        {
                            foreach (DictionaryEntry myDE in SQLStringList)
                            {
                                cmd.Connection = conn;
                                string procName = myDE.Value.ToString();
                                // Every key must be a DbParameter[] (null is allowed), otherwise
                                // the cast throws. That exception, like any other, is caught below
                                // and turned into a rollback and a false result.
                                DbParameter[] cmdParms = (DbParameter[])myDE.Key;

                                cmd.Transaction = trans;
                                cmd.CommandText = procName;
                                cmd.CommandType = CommandType.StoredProcedure;

                                if (cmdParms != null)
                                {
                                    foreach (DbParameter parm in cmdParms)
                                        cmd.Parameters.Add(parm);
                                }

                                cmd.ExecuteNonQuery();
                                // Clearing detaches this entry's parameters, so the next procedure
                                // starts with an empty collection and the same parameter objects
                                // can join another command later.
                                cmd.Parameters.Clear();
                            }

                            trans.Commit();
                            return true;
                        }
                        catch
                        {
                            // Any exception, not only DbException, rolls back and returns false
                            // instead of rethrowing. Callers therefore see failure only through
                            // the result.
                            trans.Rollback(); conn.Close(); conn.Dispose(); return false;
                        }
                    }
                }
            }
        }

        #endregion

        #endregion
    }
}
