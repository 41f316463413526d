/*
 * The caller's part of the FENROMEX data-access library: its entities, its context, its provider
 * registration and its config (App.config). It creates a SQLite file, writes and reads through
 * DbContextBase, then runs statements and a procedure through DataAccess on MariaDB (set up by
 * shop.mariadb.sql), and prints what came back.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.SQLite;
using System.Data.SQLite.EF6;
using System.IO;
using System.Linq;
using FENROMEX.Contract;
using FENROMEX.DAL;
using FENROMEX.DataAccess;
using MySqlConnector;

using (ShopContext db = new ShopContext())
{
    db.Database.ExecuteSqlCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "shop.sqlite.sql")));
    db.Insert(new Customer { ID = "c1", Name = "Ann" });
    db.Insert(new Customer { ID = "c2", Name = "Bob" });
    for (int i = 1; i <= 5; i++)
    {
        db.Insert(new Order { ID = "o" + i, Amount = i * 10, CustomerID = i % 2 == 1 ? "c1" : "c2" });
    }
    db.Update(new Customer { ID = "c1", Name = "Ann Lee" });
    db.Delete(new Order { ID = "o5" });
    foreach (Order o in db.FindAll<Order>(o => o.Amount > 10, "Customer"))
    {
        Console.WriteLine("{0} {1} {2}", o.ID, o.Amount, o.Customer.Name);
    }
    PagedList<Order> page = db.FindAllByPage<Order, int>(null, o => o.Amount, 2, 1);
    Console.WriteLine("page {0} of {1} orders: {2}", page.PageIndex, page.TotalItemCount, string.Join(", ", page.Select(o => o.ID)));
}

// DataAccess finds its provider by the config entry's providerName.
DbProviderFactories.RegisterFactory("MySqlConnector", MySqlConnectorFactory.Instance);
DataAccess access = new DataAccess();
access.ExecuteSql("DELETE FROM Accounts");
access.ExecuteProc("AddAccount", new[] { access.CreateParameter("p_id", "a1"), access.CreateParameter("p_owner", "Ann"), access.CreateParameter("p_balance", 100, DbType.Int32) });
access.ExecuteProc("AddAccount", new[] { access.CreateParameter("p_id", "a2"), access.CreateParameter("p_owner", "Bob"), access.CreateParameter("p_balance", 50, DbType.Int32) });
Console.WriteLine("{0} accounts", access.ExecuteScalar("SELECT COUNT(*) FROM Accounts"));
string[] account = access.ExecuteProcGetString("GetAccount", new[] { access.CreateParameter("p_id", "a2"), access.CreateParameter("p_owner"), access.CreateParameter("p_balance", DbType.Int32) });
Console.WriteLine("a2: {0} {1}", account[0], account[1]);
foreach (DataRow row in access.QuerySql("SELECT ID, Owner, Balance FROM Accounts ORDER BY ID").Rows)
{
    Console.WriteLine("{0} {1} {2}", row["ID"], row["Owner"], row["Balance"]);
}

/// <summary>
/// 客户
/// </summary>
public class Customer : Entity
{
    public string Name { get; set; }
}

/// <summary>
/// 订单
/// </summary>
public class Order : Entity
{
    public int Amount { get; set; }
    public string CustomerID { get; set; }
    public Customer Customer { get; set; }
}

/// <summary>
/// 示例的数据上下文，连接字符串为App.config中的Shop
/// </summary>
public class ShopContext : DbContextBase
{
    static ShopContext()
    {
        // The schema comes from shop.sqlite.sql; EF creates no tables.
        Database.SetInitializer<ShopContext>(null);
    }

    public ShopContext() : base("Shop") { }

    public DbSet<Customer> Customers { get; set; }
    public DbSet<Order> Orders { get; set; }
}

/// <summary>
/// 注册SQLite的ADO.NET工厂和EF6提供程序（EF6在.NET上由调用方注册）
/// </summary>
public class ShopConfiguration : DbConfiguration
{
    public ShopConfiguration()
    {
        SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
        SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
        SetProviderServices("System.Data.SQLite", (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices)));
    }
}
