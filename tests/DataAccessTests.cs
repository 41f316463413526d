/*
 * Tests DataAccess against a live MariaDB database, through the MariaDB entry of the config file
 * and the MySqlConnector provider factory that the constructor registers. xUnit builds a new
 * instance of the class for each test method, so the constructor's delete and inserts run before
 * every test, and assertions can count on fixed totals. Most tests check a DataAccess call's
 * result, then read the table back through ExecuteScalar or Count to confirm what was stored.
 * Tests that pass their own connection also check whether it is left open or closed.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Data.Common;
using FENROMEX.DataAccess;
using MySqlConnector;
using Xunit;

namespace FENROMEX.Tests
{
    // Inside namespace FENROMEX, the name DataAccess alone would be the namespace.
    using DataAccess = FENROMEX.DataAccess.DataAccess;

    /// <summary>
    /// DataAccess on MariaDB, from the example's config (shop.mariadb.sql made the table and
    /// procedures); each test starts with the accounts a1 (Ann, 100) and a2 (Bob, 50).
    /// </summary>
    public class DataAccessTests
    {
        /// <summary>
        /// Built from the default config entry and shared by the Account and Count helpers within
        /// one test.
        /// </summary>
        private readonly DataAccess access;

        public DataAccessTests()
        {
            // This must run before new DataAccess(), since the config entry's providerName is
            // looked up among the registered factories.
            DbProviderFactories.RegisterFactory("MySqlConnector", MySqlConnectorFactory.Instance);
            access = new DataAccess();
            // Clearing first keeps rows from an earlier test, such as a3, a4 or a changed balance,
            // from carrying over.
            access.ExecuteSql("DELETE FROM Accounts");
            access.ExecuteProc("AddAccount", Account("a1", "Ann", 100));
            access.ExecuteProc("AddAccount", Account("a2", "Bob", 50));
        }

        /// <summary>
        /// Gives the three inputs that AddAccount takes, in that order; only the balance gets an
        /// explicit DbType.
        /// </summary>
        private DbParameter[] Account(string id, string owner, int balance)
        {
            return new[] { access.CreateParameter("p_id", id), access.CreateParameter("p_owner", owner), access.CreateParameter("p_balance", balance, DbType.Int32) };
        }

        /// <summary>
        /// ExecuteScalar returns object, and Convert.ToInt64 makes the comparison independent of
        /// the provider's boxed numeric type.
        /// </summary>
        private long Count()
        {
            return Convert.ToInt64(access.ExecuteScalar("SELECT COUNT(*) FROM Accounts"));
        }

        [Fact]
        public void Constructors_ReadConfigEntry_DefaultEntry_OrGivenValues()
        {
            ConnectionStringSettings entry = ConfigurationManager.ConnectionStrings["MariaDB"];
            // All three constructor forms must reach the same table: a named entry, an empty name
            // (the default entry), and a raw connection string with a provider name.
            Assert.Equal(2L, Convert.ToInt64(new DataAccess("MariaDB").ExecuteScalar("SELECT COUNT(*) FROM Accounts")));
            Assert.Equal(2L, Convert.ToInt64(new DataAccess(String.Empty).ExecuteScalar("SELECT COUNT(*) FROM Accounts")));
            Assert.Equal(2L, Convert.ToInt64(new DataAccess(entry.ConnectionString, entry.ProviderName).ExecuteScalar("SELECT COUNT(*) FROM Accounts")));

            // Assert.Throws requires exactly System.Exception, not a subclass, and the message
            // must match the text below exactly.
            Exception e = Assert.Throws<Exception>(() => new DataAccess("NoSuchEntry"));
            Assert.Equal("获取数据库连接信息失败,", e.Message);
        }

        [Fact]
        public void ExecuteSql_OnOwnOrGivenConnection_GivesAffectedRows()
        {
            // Both seeded accounts match, so 2 rows are affected.
            Assert.Equal(2, access.ExecuteSql("UPDATE Accounts SET Balance = Balance + 1"));
            using (DbConnection connection = access.CreateConnection())
            {
                // On a given connection the test expects it to stay open afterwards, so the next
                // call can reuse it.
                Assert.Equal(1, access.ExecuteSql("DELETE FROM Accounts WHERE ID = 'a2'", connection));
                Assert.Equal(ConnectionState.Open, connection.State);
                // Only a1 remains, and its balance is 100 plus 1 from the update above.
                Assert.Equal(101, Convert.ToInt32(access.ExecuteScalar("SELECT Balance FROM Accounts", connection)));
            }
            // Seen through access's own connection, the delete made on the other connection has
            // stuck.
            Assert.Equal(1L, Count());
        }

        [Fact]
        public void ExecuteScalar_GivesFirstColumnOfFirstRow()
        {
            // ORDER BY Balance puts Bob (50) before Ann (100), and only the first column of that
            // row comes back.
            Assert.Equal("Bob", access.ExecuteScalar("SELECT Owner, Balance FROM Accounts ORDER BY Balance"));
            // When the query returns no row, the result is null, not DBNull.
            Assert.Null(access.ExecuteScalar("SELECT Owner FROM Accounts WHERE ID = 'none'"));
        }

        [Fact]
        public void ExecuteReader_ReadsRows_AndClosingItClosesConnection()
        {
            using (DbDataReader reader = access.ExecuteReader("SELECT ID FROM Accounts ORDER BY ID"))
            {
                Assert.True(reader.Read());
                Assert.Equal("a1", reader.GetString(0));
                Assert.True(reader.Read());
                Assert.False(reader.Read());
            }

            DbConnection connection = access.CreateConnection();
            // The connection is not disposed here; the test relies on closing the reader to close
            // the connection as well.
            DbDataReader onConnection = access.ExecuteReader("SELECT Owner FROM Accounts WHERE ID = 'a2'", connection);
            Assert.True(onConnection.Read());
            Assert.Equal("Bob", onConnection.GetString(0));
            onConnection.Close();
            Assert.Equal(ConnectionState.Closed, connection.State);
        }

        [Fact]
        public void QuerySql_FillsTable_OnOwnOrClosedGivenConnection()
        {
            DataTable table = access.QuerySql("SELECT ID, Owner FROM Accounts ORDER BY ID");
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal("Bob", table.Rows[1]["Owner"]);

            using (DbConnection connection = access.CreateConnection())
            {
                // The connection is closed on purpose; QuerySql must still work and must leave it
                // closed.
                connection.Close();
                // Only a1 (100) has a balance over 60.
                Assert.Single(access.QuerySql("SELECT ID FROM Accounts WHERE Balance > 60", connection).Rows);
                Assert.Equal(ConnectionState.Closed, connection.State);
            }
        }

        [Fact]
        public void CreateParameter_AllFormsRunWithCreateCommand()
        {
            // The command comes with its own connection, which the outer using disposes after the
            // command.
            DbCommand insert = access.CreateCommand("INSERT INTO Accounts (ID, Owner, Balance) VALUES (@id, @owner, @balance)", CommandType.Text,
                new[] { access.CreateParameter("@id", "a3"), access.CreateParameter("@owner", "Cy"), access.CreateParameter("@balance", 70, DbType.Int32) });
            using (insert.Connection)
            using (insert)
            {
                Assert.Equal(1, insert.ExecuteNonQuery());
            }

            // Parameters made with a name only, or with a name and a type, are expected to carry
            // GetAccount's outputs after the call.
            DbParameter owner = access.CreateParameter("p_owner");
            DbParameter balance = access.CreateParameter("p_balance", DbType.Int32);
            using (DbConnection connection = access.CreateConnection())
            using (DbCommand proc = access.CreateCommand("GetAccount", CommandType.StoredProcedure, new[] { access.CreateParameter("p_id", "a3"), owner, balance }, connection))
            {
                proc.ExecuteNonQuery();
            }
            Assert.Equal("Cy", owner.Value);
            Assert.Equal(70, balance.Value);
        }

        [Fact]
        public void ExecuteProc_GivesOutputValuesInParameterOrder()
        {
            // Only output values are returned, in parameter order; the input p_id is left out.
            ArrayList outputs = access.ExecuteProc("GetAccount", new[] { access.CreateParameter("p_id", "a1"), access.CreateParameter("p_owner"), access.CreateParameter("p_balance", DbType.Int32) });
            Assert.Equal(new object[] { "Ann", 100 }, outputs.ToArray());

            // Each output is turned into a string, so a balance of 50 becomes "50".
            Assert.Equal(new[] { "Bob", "50" }, access.ExecuteProcGetString("GetAccount", new[] { access.CreateParameter("p_id", "a2"), access.CreateParameter("p_owner"), access.CreateParameter("p_balance", DbType.Int32) }));

            // With p_min 60 only a1 qualifies, which gives a count of 1 and a total of 100.
            int[] counts = access.ExecuteProcGetInt("CountAccounts", new[] { access.CreateParameter("p_min", 60, DbType.Int32), access.CreateParameter("p_count", DbType.Int32), access.CreateParameter("p_total", DbType.Int32) });
            Assert.Equal(new[] { 1, 100 }, counts);
        }

        [Fact]
        public void ProcedureRows_ComeByReaderAndByTable()
        {
            using (DbDataReader reader = access.ExecuteProcGetDataReader("ListAccounts", new[] { access.CreateParameter("p_min", 0, DbType.Int32) }))
            {
                Assert.True(reader.Read());
                Assert.Equal("a1", reader["ID"]);
                Assert.True(reader.Read());
                Assert.Equal("a2", reader["ID"]);
                Assert.False(reader.Read());
            }

            // p_min 60 leaves only Ann's row.
            DataTable table = access.QueryProc("ListAccounts", new[] { access.CreateParameter("p_min", 60, DbType.Int32) });
            Assert.Single(table.Rows);
            Assert.Equal("Ann", table.Rows[0]["Owner"]);

            // A connection that fails to open shows its own error.
            DataAccess wrongPassword = new DataAccess("Server=localhost;Database=fenromex;User ID=fenromex;Password=wrong", "MySqlConnector");
            // ThrowsAny accepts any subclass of DbException, such as the provider's own.
            Assert.ThrowsAny<DbException>(() => wrongPassword.QueryProc("ListAccounts", new[] { access.CreateParameter("p_min", 0, DbType.Int32) }));
        }

        [Fact]
        public void ExecuteSqlTran_CommitsAll_OrRollsBackAllAndThrows()
        {
            // The list also holds an item that is just ";", and the batch is expected to commit
            // anyway: 3 rows, with a1's balance at 0.
            access.ExecuteSqlTran(new ArrayList { "INSERT INTO Accounts VALUES ('a3', 'Cy', 70)", ";", "UPDATE Accounts SET Balance = 0 WHERE ID = 'a1'" });
            Assert.Equal(3L, Count());
            Assert.Equal(0, Convert.ToInt32(access.ExecuteScalar("SELECT Balance FROM Accounts WHERE ID = 'a1'")));

            // The insert repeats a1's key, so the earlier delete of a3 is undone as well, and the
            // error is rethrown.
            Assert.ThrowsAny<DbException>(() => access.ExecuteSqlTran(new ArrayList { "DELETE FROM Accounts WHERE ID = 'a3'", "INSERT INTO Accounts VALUES ('a1', 'Dup', 1)" }));
            Assert.Equal(3L, Count());
        }

        [Fact]
        public void ExecuteProcTran_CommitsAll_OrRollsBackAllAndGivesFalse()
        {
            // Each key is a parameter array and each value a procedure name; arrays compare by
            // reference, so two entries with the same procedure name can coexist.
            Assert.True(access.ExecuteProcTran(new Hashtable { { Account("a3", "Cy", 70), "AddAccount" }, { Account("a4", "Di", 80), "AddAccount" } }));
            Assert.Equal(4L, Count());

            // Whichever of the two runs first adds a5, and the other fails on its key.
            Assert.False(access.ExecuteProcTran(new Hashtable { { Account("a5", "Ed", 90), "AddAccount" }, { Account("a5", "Dup", 1), "AddAccount" } }));
            // The false result and the unchanged count of 4 show that nothing from the failed
            // batch was kept.
            Assert.Equal(4L, Count());
        }
    }
}
