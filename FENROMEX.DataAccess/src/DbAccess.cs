/*
 * Static helpers that run SQL text and stored procedures on a connection the caller supplies,
 * choosing SqlClient or Oracle classes by the connection's runtime type. Each call first resolves
 * a DataBaseType through ReturnDataType, then asks DataFactory for a command, passing the
 * transaction along where one is given. It attaches any parameters and executes the command
 * directly or through a data adapter. Nothing here disposes connections, transactions, commands or
 * returned readers. Adapter-based calls work on a closed connection because Fill opens it briefly,
 * while reader and non-query calls need it already open. SaveDataTable also attaches a command
 * builder to write a table's pending row changes back.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using Oracle.ManagedDataAccess.Client;
using FENROMEX.Util;

namespace FENROMEX.DataAccess
{
    /// <summary>
    /// 数据库访问类
    /// </summary>
    public class DBAccess
    {
        /// <summary>
        /// The class holds no state, because every member is static.
        /// </summary>
        public DBAccess()
        {
        }

        /// <summary>
        /// 得到数据库连接对象
        /// </summary>
        /// <param name="connectionString">数据库连接字符串</param>
        /// <param name="dbtype">数据库类型</param>
        /// <returns></returns>
        public static IDbConnection CreateConnection(String connectionString, DataBaseType dbtype)
        {
            // This delegates unchanged to DataFactory; the returned connection is not yet open.
            return DataFactory.CreateConnection(connectionString, dbtype);
        }

        /// <summary>
        /// 得到数据库命令对象
        /// </summary>
        /// <param name="commandText">命令字符串</param>
        /// <param name="connection"></param>
        /// <returns></returns>
        public static IDbCommand CreateCommand(string commandText, IDbConnection connection, IDbTransaction transaction)
        {
            // The provider is taken from the connection's own type, so callers never name it. The
            // transaction is passed on only when it is not null.
            DataBaseType dbtype = ReturnDataType(connection);

            if (transaction != null)
            {
                return DataFactory.CreateCommand(commandText, dbtype, connection, transaction);
            }
            else
            {
                return DataFactory.CreateCommand(commandText, dbtype, connection);
            }

        }

        /// <summary>
        /// 得到数据库命令对象
        /// </summary>
        /// <param name="commandText">命令字符串</param>
        /// <param name="connection"></param>
        /// <returns></returns>
        public static IDbCommand CreateCommand(string commandText, IDbConnection connection)
        {
            return CreateCommand(commandText, connection, null);
        }

        /// <summary>
        /// A given command must belong to the same provider as the connection, because the adapter
        /// constructor casts it.
        /// </summary>
        public static IDbDataAdapter CreateAdapter(IDbConnection connection, IDbCommand cmd)
        {
            DataBaseType dbtype = ReturnDataType(connection);
            return DataFactory.CreateAdapter(cmd, dbtype);
        }

        public static IDbDataAdapter CreateAdapter(IDbConnection connection)
        {
            DataBaseType dbtype = ReturnDataType(connection);
            // The adapter is created without a SelectCommand, as SaveDataTable uses it before
            // assigning one.
            return DataFactory.CreateAdapter(null, dbtype);
        }

        /// <summary>
        /// 得到数据库连接的种类
        /// </summary>
        /// <param name="connection"></param>
        /// <returns></returns>
        private static DataBaseType ReturnDataType(IDbConnection connection)
        {
            // Types are tested in order: OracleConnection first, then SqlConnection. Any other
            // IDbConnection implementation is treated as Oracle, so later casts to Oracle classes
            // throw InvalidCastException for it.
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            if (connection is OracleConnection)
            {
                return DataBaseType.Oracle;
            }

            if (connection is SqlConnection)
            {
                return DataBaseType.SQLServer;
            }

            return DataBaseType.Oracle;
        }

        /// <summary>
        /// 构建DataSet
        /// </summary>
        /// <param name="connection">数据库连接</param>
        /// <param name="dbtype">数据类型《Oracle/SQLServer/》</param>
        /// <param name="sqlQuery">sql查询语句</param>
        /// <param name="dataParameterCollection">sql查询参数</param>
        /// <returns></returns>
        public static DataSet GetDataSet(string sqlQuery, IDbConnection connection, IDataParameterCollection dataParameterCollection, IDbTransaction transaction)
        {
            IDbCommand cmd = null;
            DataBaseType dbtype = ReturnDataType(connection);
            DataSet dsRet = new DataSet();

            // The text is split at every ';', and each non-blank piece runs as its own command on
            // the same connection and transaction. A ';' inside a string literal also splits.
            string[] sqlquerys = sqlQuery.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

            foreach (string sqlq in sqlquerys)
            {
                if (transaction != null)
                {
                    cmd = DataFactory.CreateCommand(sqlq, dbtype, connection, transaction);
                }
                else
                {
                    cmd = DataFactory.CreateCommand(sqlq, dbtype, connection);
                }


                // Items of the collection are added as plain objects, and each must be a parameter
                // of the connection's provider type. They are cleared after the fill, so that the
                // next piece's command can take them.
                if (dataParameterCollection != null)
                {
                    foreach (object o in dataParameterCollection)
                    {
                        cmd.Parameters.Add(o);
                    }
                }

                //fill dataset
                IDbDataAdapter adpt = DataFactory.CreateAdapter(cmd, dbtype);
                DataSet ds = new DataSet();
                // Fill opens a closed connection for the fill and restores its state, and it puts
                // the first result set into Tables[0].
                adpt.Fill(ds);
                cmd.Parameters.Clear();

                // A single statement returns Fill's DataSet as it is, including any further result
                // sets. With several statements, only Tables[0] of each is kept.
                if (sqlquerys.Length == 1)
                {
                    dsRet = ds;
                }
                else
                {
                    //import table
                    DataTable dt = ds.Tables[0].Clone();
                    // Clone copies only the schema, so the rows are imported one by one, and
                    // ImportRow keeps each row's values and RowState. A copy is needed because a
                    // DataTable can belong to only one DataSet.
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        dt.ImportRow(dr);
                    }

                    // Each table is named as Fill names its tables: Table, Table1, Table2, ...
                    dt.TableName = "Table" + (dsRet.Tables.Count > 0 ? dsRet.Tables.Count.ToString() : String.Empty);
                    dsRet.Tables.Add(dt);
                }
            }

            return dsRet;
        }

        /// <summary>
        /// 构建DataSet
        /// </summary>
        /// <param name="connection">数据库连接</param>
        /// <param name="dbtype">数据类型</param>
        /// <param name="sqlQuery">sql查询语句</param>
        /// <param name="dataParameterCollection">sql查询参数</param>
        /// <returns></returns>
        public static DataSet GetDataSet(string sqlQuery, IDbConnection connection, IDataParameterCollection dataParameterCollection)
        {
            return GetDataSet(sqlQuery, connection, dataParameterCollection, null);
        }

        public static DataSet GetDataSet(string sqlQuery, IDbConnection connection, IDbTransaction transaction)
        {
            return GetDataSet(sqlQuery, connection, null, transaction);
        }

        public static DataSet GetDataSet(string sqlQuery, IDbConnection connection)
        {
            return GetDataSet(sqlQuery, connection, null, null);
        }






        /// <summary>
        /// 构建DataSet
        /// </summary>
        /// <param name="sqlQuery"></param>
        /// <returns></returns>
        public static DataTable GetDataTable(string sqlQuery, IDbConnection connection, IDataParameterCollection dataParameterCollection, IDbTransaction transaction)
        {
            IDbCommand cmd = null;
            DataBaseType dbtype = ReturnDataType(connection);
            DataSet dsRet = new DataSet();

            // Unlike GetDataSet, the text is not split, so the whole string is sent as one
            // command.
            if (transaction == null)
            {
                cmd = DataFactory.CreateCommand(sqlQuery, dbtype, connection);
            }
            else
            {
                cmd = DataFactory.CreateCommand(sqlQuery, dbtype, connection, transaction);
            }

            if (dataParameterCollection != null)
            {
                foreach (object o in dataParameterCollection)
                {
                    cmd.Parameters.Add(o);
                }
            }

            //fill dataset
            IDbDataAdapter adpt = DataFactory.CreateAdapter(cmd, dbtype);
            DataSet ds = new DataSet();
            // Fill runs with the connection in whatever state the caller left it, opening and
            // restoring a closed one.
            adpt.Fill(ds);

            if (sqlQuery.Length == 1)
            {
                dsRet = ds;
            }
            else
            {
                //import table
                DataTable dt = ds.Tables[0].Clone();
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    dt.ImportRow(dr);
                }

                dsRet.Tables.Add(dt);
            }

            // Only the first table is returned, and any further result sets from the query are
            // dropped.
            return dsRet.Tables[0];
        }

        /// <summary>
        /// 构建DataSet
        /// </summary>
        /// <param name="sqlQuery">查询语句</param>
        /// <returns></returns>
        public static DataTable GetDataTable(string sqlQuery, IDbConnection connection, IDataParameterCollection dataParameterCollection)
        {
            return GetDataTable(sqlQuery, connection, dataParameterCollection, null);
        }

        public static DataTable GetDataTable(string sqlQuery, IDbConnection connection, IDbTransaction transaction)
        {
            return GetDataTable(sqlQuery, connection, null, transaction);
        }

        public static DataTable GetDataTable(string sqlQuery, IDbConnection connection)
        {
            return GetDataTable(sqlQuery, connection, null, null);
        }

        /// <summary>
        /// 封装DataReader方法，执行SQL语句
        /// </summary>
        /// <param name="dbtype">数据类型</param>
        /// <param name="sqlQuery">sql语句</param>
        /// <param name="dataParameterCollection">数据参数集合</param>
        /// <returns>受影响的行数</returns> 
        public static int ExecuteNonQuery(string sqlQuery, IDbConnection connection, IDataParameterCollection dataParameterCollection, IDbTransaction transaction)
        {
            // ExecuteNonQuery does not open the connection, so the caller must open it first. The
            // result is the provider's affected-row count.
            IDbCommand cmd;
            DataBaseType dbtype = ReturnDataType(connection);
            if (transaction != null)
            {
                cmd = DataFactory.CreateCommand(sqlQuery, dbtype, connection, transaction);
            }
            else
            {
                cmd = DataFactory.CreateCommand(sqlQuery, dbtype, connection);
            }
            // The parameters stay attached to this command after execution, because the collection
            // is not cleared.
            if (dataParameterCollection != null)
            {
                foreach (object o in dataParameterCollection)
                {
                    cmd.Parameters.Add(o);
                }
            }

            return cmd.ExecuteNonQuery();
        }
        /// <summary>
        /// 封装DataReader方法，执行SQL语句
        /// </summary>
        /// <param name="sqlQuery">sql语句</param>
        /// <param name="dataParameterCollection">数据参数集合</param>
        /// <returns>受影响的行数</returns>  
        public static int ExecuteNonQuery(string sqlQuery, IDbConnection connection, IDataParameterCollection dataParameterCollection)
        {
            return ExecuteNonQuery(sqlQuery, connection, dataParameterCollection, null);
        }

        public static int ExecuteNonQuery(string sqlQuery, IDbConnection connection, IDbTransaction transaction)
        {
            return ExecuteNonQuery(sqlQuery, connection, null, transaction);
        }


        /// <summary>
        /// 封装DataReader方法，执行SQL语句
        /// </summary>
        /// <param name="sqlQuery">sql语句</param>
        /// <param name="dataParameterCollection">数据参数集合</param>
        /// <param name="dbtype">数据类型</param>
        /// <returns>DataReader</returns>  
        public static IDataReader GetDataReader(string sqlQuery, IDbConnection connection, IDataParameterCollection dataParameterCollection, IDbTransaction transaction)
        {
            DataBaseType dbtype = ReturnDataType(connection);

            IDbCommand cmd;
            if (transaction != null)
            {
                cmd = DataFactory.CreateCommand(sqlQuery, dbtype, connection, transaction);
            }
            else
            {
                cmd = DataFactory.CreateCommand(sqlQuery, dbtype, connection);
            }
            if (dataParameterCollection != null)
            {
                foreach (object o in dataParameterCollection)
                {
                    cmd.Parameters.Add(o);
                }
            }
            // No CommandBehavior is passed, so closing the reader leaves the connection open.
            // While the reader is open, the connection cannot run another command unless the
            // provider allows multiple active result sets.
            return cmd.ExecuteReader();
        }

        public static IDataReader GetDataReader(string sqlQuery, IDbConnection connection, IDbTransaction transaction)
        {
            return GetDataReader(sqlQuery, connection, null, transaction);
        }

        public static IDataReader GetDataReader(string sqlQuery, IDbConnection connection, IDataParameterCollection dataParameterCollection)
        {
            return GetDataReader(sqlQuery, connection, dataParameterCollection, null);
        }

        /// <summary>
        /// 建立查询Command对象
        /// </summary>
        /// <param name="storedProcName">存储过程名称</param>
        /// <param name="connection">SQL连接</param>
        /// <param name="parameters">参数</param>
        /// <returns>Command对象</returns>
        private static IDbCommand CreateQueryCommand(string storedProcName, IDbConnection connection, IDbTransaction transaction, params IDataParameter[] parameters)
        {
            DataBaseType dbtype = ReturnDataType(connection);

            IDbCommand cmd;
            if (transaction != null)
            {
                cmd = DataFactory.CreateCommand(storedProcName, dbtype, connection, transaction);
            }
            else
            {
                cmd = DataFactory.CreateCommand(storedProcName, dbtype, connection);
            }

            // Setting StoredProcedure makes the text be sent as a procedure name rather than as
            // SQL.
            cmd.CommandType = CommandType.StoredProcedure;

            // Because of params, callers may pass no parameters at all; a null array skips the
            // loop.
            if (parameters != null)
            {
                foreach (IDataParameter p in parameters)
                {
                    cmd.Parameters.Add(p);
                }
            }
            return cmd;
        }

        /// <summary>
        /// 将GUID类型值转换为字节数组
        /// </summary>
        /// <param name="value">GUID类型值</param> 
        /// <returns></returns>
        private static object ConvertGuidToByteArray(object value)
        {
            // Null and DBNull both map to DBNull.Value, so the parameter sends SQL NULL. Any other
            // value must be a boxed Guid, or the unbox throws InvalidCastException.
            if (value is DBNull || value == null)
            {
                return DBNull.Value;
            }

            Guid newValue = (Guid)value;
            // ToByteArray yields 16 bytes in .NET's Guid layout, where the first three groups are
            // little-endian. The bytes therefore differ in order from the Guid's string form.
            return newValue.ToByteArray();
        }

        /// <summary>
        /// 建立带缓冲参数
        /// </summary>
        /// <param name="connection">数据库连接对象</param>
        /// <param name="ParameterName">参数名字</param>
        /// <param name="direction">参数方向</param>
        /// <param name="type">参数类型</param>
        /// <param name="size">参数大小</param>
        /// <param name="value">参数值</param>
        /// <returns></returns>
        public static DbParameter BuildCommProcParameter(IDbConnection connection, string parameterName, ParameterDirection direction, DbType type, int size, object value)
        {
            DataBaseType dbtype = ReturnDataType(connection);
            // Guid values are sent as 16-byte arrays. Size is set to 16 to match the length of the
            // array from ConvertGuidToByteArray.
            if (DbType.Guid.Equals(type))
            {
                object oValue = ConvertGuidToByteArray(value);
                // The cast to OracleParameter throws InvalidCastException when dbtype selects
                // SqlClient, so this branch works only on an Oracle connection.
                DbParameter oraGuidParameter = (OracleParameter)DataFactory.CreateParameter(dbtype);
                oraGuidParameter.ParameterName = parameterName;
                oraGuidParameter.Direction = direction;
                oraGuidParameter.Value = oValue;
                oraGuidParameter.Size = 16;
                return oraGuidParameter;
            }
            else
            {
                // For non-Guid types, the name, size, type, direction and value are copied from
                // the arguments unchanged.
                DbParameter dbParameter = (DbParameter)DataFactory.CreateParameter(dbtype);
                dbParameter.ParameterName = parameterName;
                dbParameter.Size = size;
                dbParameter.DbType = type;
                dbParameter.Direction = direction;
                dbParameter.Value = value;
                return dbParameter;
            }
        }

        public static IDataParameter BuildOracleProcCursorParameter(string parameterName, ParameterDirection direction)
        {
            // This builds an Oracle REF CURSOR parameter. With Output direction, running the
            // procedure through a reader or an adapter returns the cursor's rows as a result set.
            IDataParameter dbParameter = new OracleParameter(parameterName, OracleDbType.RefCursor);
            dbParameter.Direction = direction;
            return dbParameter;
        }

        /// <summary>
        /// 执行储存过程
        /// </summary>
        /// <param name="storeProcName">存储过程名</param>
        /// <param name="connection">连接</param>
        /// <param name="parameters">参数集</param>
        /// <param name="dataSet">将数据填入ds</param>
        /// <returns></returns>
        public static int RunProcedure(string storeProcName, IDbConnection connection, IDbTransaction transaction, IDataParameter[] parameters, DataSet dataSet)
        {
            DataBaseType dbtype = ReturnDataType(connection);
            IDataAdapter adapter = null;
            if (transaction != null)
            {
                adapter = DataFactory.CreateAdapter(CreateQueryCommand(storeProcName, connection, transaction, parameters), dbtype);
            }
            else
            {
                adapter = DataFactory.CreateAdapter(CreateQueryCommand(storeProcName, connection, null, parameters), dbtype);
            }
            // Fill adds or refreshes tables in the caller's DataSet and returns the number of rows
            // it added or refreshed.
            return adapter.Fill(dataSet);
        }

        public static int RunProcedure(string storeProcName, IDbConnection connection, IDataParameter[] parameters, DataSet dataSet)
        {
            return RunProcedure(storeProcName, connection, null, parameters, dataSet);
        }



        /// <summary>
        /// 执行储存过程
        /// </summary>
        /// <param name="storeProcName">存储过程名</param>
        /// <param name="connection">数据库连接对象</param>
        /// <param name="transaction"></param>
        /// <param name="parameters">参数集合</param>
        /// <param name="dataTable">数据以数据表填充</param>
        /// <returns></returns>
        public static int ExecuteProcedure(string storeProcName, IDbConnection connection, IDbTransaction transaction, IDataParameter[] parameters, out DataTable dataTable)
        {
            DataSet ds = new DataSet();
            DataBaseType dbtype = ReturnDataType(connection);
            IDataAdapter dataAdapter;

            if (transaction != null)
            {
                dataAdapter = DataFactory.CreateAdapter(CreateQueryCommand(storeProcName, connection, transaction, parameters), dbtype);
            }
            else
            {
                dataAdapter = DataFactory.CreateAdapter(CreateQueryCommand(storeProcName, connection, null, parameters), dbtype);
            }

            // dataTable is the first result table. Tables[0] throws IndexOutOfRangeException when
            // the procedure returns no result set.
            int returnValue = dataAdapter.Fill(ds);
            dataTable = ds.Tables[0];
            return returnValue;
        }

        /// <summary>
        /// 执行储存过程
        /// </summary>
        /// <param name="storeProcName">存储过程名</param>
        /// <param name="connection">数据库连接对象</param>
        /// <param name="parameters">参数集</param>
        /// <param name="dataTable">数据以数据表填充</param>
        /// <returns></returns>
        public static int ExecuteProcedure(string storeProcName, IDbConnection connection, IDataParameter[] parameters, out DataTable dataTable)
        {
            return ExecuteProcedure(storeProcName, connection, null, parameters, out dataTable);
        }


        /// <summary>
        /// 执行存储过程，返回IDataReader(连接状态为Open)
        /// </summary>
        /// <param name="storedProcName">存储过程名</param>
        /// <param name="connection">数据库连接</param>
        /// <param name="transaction">事务</param>
        /// <param name="parameters">参数集合</param>
        /// <returns>IDataReader</returns>
        public static IDataReader ExecuteProcedure(string storedProcName, IDbConnection connection, IDbTransaction transaction, IDataParameter[] parameters)
        {
            IDbCommand cmd;
            if (transaction != null)
            {
                cmd = CreateQueryCommand(storedProcName, connection, transaction, parameters);
            }
            else
            {
                cmd = CreateQueryCommand(storedProcName, connection, null, parameters);
            }
            // With SqlClient, output values are written to the parameters only once the reader is
            // closed, and only to those still on the command.
            IDataReader returnReader = cmd.ExecuteReader();
            // Clearing lets the same parameter objects be added to another command afterwards; it
            // is done only when all of them are inputs, so that output values still arrive.
            bool inputsOnly = true;
            foreach (IDataParameter p in cmd.Parameters)
            {
                inputsOnly = inputsOnly && p.Direction == ParameterDirection.Input;
            }
            if (inputsOnly)
            {
                cmd.Parameters.Clear();
            }
            return returnReader;
        }

        /// <summary>
        /// 执行存储过程，返回IDataReader(连接状态为Open)
        /// </summary>
        /// <param name="storedProcName">存储过程名</param>
        /// <param name="connection">数据库连接</param>
        /// <param name="parameters">参数集合</param>
        /// <returns>IDataReader</returns>
        public static IDataReader ExecuteProcedure(string storedProcName, IDbConnection connection, IDataParameter[] parameters)
        {
            return ExecuteProcedure(storedProcName, connection, null, parameters);
        }


        /// <summary>
        /// 执行存储过程，返回影响的行数
        /// </summary>
        /// <param name="storedProcName">存储过程名</param>
        /// <param name="connection">数据库连接</param>
        /// <param name="transaction">事务</param>
        /// <param name="parameters">参数集合</param>
        /// <returns>影响的行数</returns>
        public static int ExecuteProcedureNoQuery(string storedProcName, IDbConnection connection, IDbTransaction transaction, IDataParameter[] parameters)
        {
            IDbCommand cmd;
            if (transaction != null)
            {
                cmd = CreateQueryCommand(storedProcName, connection, transaction, parameters);
            }
            else
            {
                cmd = CreateQueryCommand(storedProcName, connection, null, parameters);
            }
            // For procedures, the count depends on the provider and on the statements inside the
            // procedure; with SET NOCOUNT ON, SQL Server returns -1.
            int val = cmd.ExecuteNonQuery();
            cmd.Parameters.Clear();
            return val;
        }

        /// <summary>
        /// 执行存储过程，返回影响的行数
        /// </summary>
        /// <param name="storedProcName">存储过程名</param>
        /// <param name="connection">数据库连接</param>
        /// <param name="parameters">参数集合</param>
        /// <returns>影响的行数</returns>
        public static int ExecuteProcedureNoQuery(string storedProcName, IDbConnection connection, IDataParameter[] parameters)
        {
            return ExecuteProcedureNoQuery(storedProcName, connection, null, parameters);
        }



        #region /* 更新数据集到数据库 */

        /// <summary>
        /// 保存DATATABLE到数据库
        /// </summary>
        /// <param name="connection">连接</param>
        /// <param name="dt">数据集</param>
        /// <param name="tran">事务对象</param>
        /// <returns></returns>
        public static bool SaveDataTable(IDbConnection connection, DataTable dt, IDbTransaction tran)
        {
            DataBaseType dbtype = ReturnDataType(connection);
            IDbDataAdapter dbda = DataFactory.CreateAdapter(null, dbtype);
            // The condition 1=2 is always false, so the select returns no rows. It only gives the
            // command builder the table's schema and key columns, from which it derives INSERT,
            // UPDATE and DELETE. dt.TableName must therefore name the database table, and UPDATE
            // and DELETE need a primary key or unique column.
            dbda.SelectCommand = CreateCommand(String.Format("select * from {0} where 1=2", dt.TableName), connection, tran);
            //表名设为适配器默认的源表名Table
            dt.TableName = "Table";

            // The table has just been renamed to Table, the adapter's default source table name,
            // so that Update finds it. The builder is kept only in a local variable, because
            // creating it attaches it to the adapter, which is how Update gets its generated
            // commands.
            DbCommandBuilder builder = GetCommandBuilder(dbda, dbtype);

            //若DataTable对象已经存在，请先移除再添加进去
            if (dt.DataSet != null)
            {
                // A DataTable can belong to only one DataSet, so the table is removed first.
                // Afterwards, the caller's original DataSet no longer contains it.
                dt.DataSet.Tables.Remove(dt);
            }

            DataSet ds = new DataSet { Tables = { dt } };
            // Update sends one command per Added, Modified or Deleted row, skips Unchanged rows,
            // and marks successfully saved rows Unchanged. A closed connection is opened for the
            // update and closed again.
            dbda.Update(ds);
            // The method returns true whenever Update did not throw; failures surface as
            // exceptions.
            return true;
        }

        /// <summary>
        /// 初始DbCommandBuilder对象
        /// </summary>
        /// <param name="da">父类对象</param>
        /// <param name="dataType">数据类型</param>
        /// <returns>DbCommandBuilder对象</returns>
        private static DbCommandBuilder GetCommandBuilder(IDbDataAdapter da, DataBaseType dataType)
        {
            // The as casts return null when the adapter is of another provider. SaveDataTable
            // creates the adapter from the same dbtype, so the types match there.
            switch (dataType)
            {
                case DataBaseType.SQLServer:
                    return new SqlCommandBuilder(da as SqlDataAdapter);

                case DataBaseType.Oracle:
                    return new OracleCommandBuilder(da as OracleDataAdapter);

                default:
                    return new OracleCommandBuilder(da as OracleDataAdapter);
            }
        }
        #endregion
    }
}
