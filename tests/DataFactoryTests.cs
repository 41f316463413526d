/*
 * Checks that DataFactory, driven by a DataBaseType value, and DBAccess, driven by the runtime
 * type of a connection, return SQL Server or Oracle ADO.NET classes. Objects are only constructed
 * and inspected, never opened, so the dummy data sources are never resolved. The tests also check
 * how created objects are linked: a command to its connection, an adapter to its select command.
 * Parameter builders are checked field by field, including the special handling of Guid values.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using FENROMEX.DataAccess;
using FENROMEX.Util;
using Oracle.ManagedDataAccess.Client;
using Xunit;

namespace FENROMEX.Tests
{
    /// <summary>
    /// DataFactory and DBAccess build provider objects without a server: these need no database.
    /// </summary>
    public class DataFactoryTests
    {
        /// <summary>
        /// The third case passes an undefined value, 99, and expects Oracle classes, so any value
        /// other than SQLServer selects Oracle.
        /// </summary>
        [Theory]
        [InlineData(DataBaseType.SQLServer, typeof(SqlConnection), typeof(SqlCommand), typeof(SqlDataAdapter), typeof(SqlParameter))]
        [InlineData(DataBaseType.Oracle, typeof(OracleConnection), typeof(OracleCommand), typeof(OracleDataAdapter), typeof(OracleParameter))]
        [InlineData((DataBaseType)99, typeof(OracleConnection), typeof(OracleCommand), typeof(OracleDataAdapter), typeof(OracleParameter))]
        public void DataFactory_MapsDataBaseTypeToProviderClasses(DataBaseType dbtype, Type connectionType, Type commandType, Type adapterType, Type parameterType)
        {
            IDbConnection cnn = DataFactory.CreateConnection("Data Source=nowhere", dbtype);
            Assert.IsType(connectionType, cnn);
            // A new connection starts closed; nothing here opens it.
            Assert.Equal(ConnectionState.Closed, cnn.State);

            // Without a connection argument the command's Connection stays null; with one, it is
            // the same instance.
            IDbCommand plain = DataFactory.CreateCommand("select 1", dbtype);
            Assert.IsType(commandType, plain);
            Assert.Equal("select 1", plain.CommandText);
            Assert.Null(plain.Connection);

            IDbCommand onConnection = DataFactory.CreateCommand("select 2", dbtype, cnn);
            Assert.IsType(commandType, onConnection);
            Assert.Same(cnn, onConnection.Connection);

            // A null command still gives an adapter; a given command becomes its SelectCommand.
            Assert.IsType(adapterType, DataFactory.CreateAdapter(null, dbtype));
            IDbDataAdapter adapter = DataFactory.CreateAdapter(onConnection, dbtype);
            Assert.IsType(adapterType, adapter);
            Assert.Same(onConnection, adapter.SelectCommand);

            Assert.IsType(parameterType, DataFactory.CreateParameter(dbtype));
        }

        [Fact]
        public void DBAccess_PicksProviderFromConnectionType()
        {
            SqlConnection sql = new SqlConnection("Data Source=nowhere");
            OracleConnection oracle = new OracleConnection("Data Source=nowhere");

            // The provider is chosen from the connection's concrete class, and the command is
            // bound to that connection.
            IDbCommand sqlCommand = DBAccess.CreateCommand("select 1", sql);
            Assert.IsType<SqlCommand>(sqlCommand);
            Assert.Same(sql, sqlCommand.Connection);
            IDbCommand oracleCommand = DBAccess.CreateCommand("select 1 from dual", oracle);
            Assert.IsType<OracleCommand>(oracleCommand);
            Assert.Same(oracle, oracleCommand.Connection);

            Assert.IsType<SqlDataAdapter>(DBAccess.CreateAdapter(sql));
            Assert.Same(sqlCommand, DBAccess.CreateAdapter(sql, sqlCommand).SelectCommand);
            Assert.IsType<OracleDataAdapter>(DBAccess.CreateAdapter(oracle));
            Assert.Same(oracleCommand, DBAccess.CreateAdapter(oracle, oracleCommand).SelectCommand);

            // A null connection gives an ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => DBAccess.CreateCommand("select 1", null));
        }

        [Fact]
        public void DBAccess_BuildCommProcParameter_CopiesArgumentsOrConvertsGuid()
        {
            // Outside the Guid case, every argument is copied onto the parameter as given.
            var p = DBAccess.BuildCommProcParameter(new SqlConnection(), "@name", ParameterDirection.InputOutput, DbType.String, 20, "abc");
            Assert.IsType<SqlParameter>(p);
            Assert.Equal("@name", p.ParameterName);
            Assert.Equal(20, p.Size);
            Assert.Equal(DbType.String, p.DbType);
            Assert.Equal(ParameterDirection.InputOutput, p.Direction);
            Assert.Equal("abc", p.Value);

            OracleConnection oracle = new OracleConnection();
            Guid id = Guid.NewGuid();
            // A Guid is stored as its 16 bytes from ToByteArray, with Size set to 16; a null value
            // becomes DBNull.
            var guidParameter = DBAccess.BuildCommProcParameter(oracle, "p_id", ParameterDirection.InputOutput, DbType.Guid, 0, id);
            Assert.IsType<OracleParameter>(guidParameter);
            Assert.Equal("p_id", guidParameter.ParameterName);
            Assert.Equal(ParameterDirection.InputOutput, guidParameter.Direction);
            Assert.Equal(id.ToByteArray(), (byte[])guidParameter.Value);
            Assert.Equal(16, guidParameter.Size);
            Assert.Equal(DBNull.Value, DBAccess.BuildCommProcParameter(oracle, "p_id", ParameterDirection.Input, DbType.Guid, 0, null).Value);
            // The Guid branch makes an OracleParameter, so it fails on a SQL Server connection.
            Assert.Throws<InvalidCastException>(() => DBAccess.BuildCommProcParameter(new SqlConnection(), "@id", ParameterDirection.Input, DbType.Guid, 0, id));

            // The cursor parameter gets the RefCursor type and keeps the given direction.
            IDataParameter cursor = DBAccess.BuildOracleProcCursorParameter("p_cursor", ParameterDirection.Output);
            Assert.Equal(OracleDbType.RefCursor, Assert.IsType<OracleParameter>(cursor).OracleDbType);
            Assert.Equal(ParameterDirection.Output, cursor.Direction);
        }
    }
}
