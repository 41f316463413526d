/*
 * Tests DbContextBase's insert, update, delete, find and paging methods through ShopContext on the
 * SQLite file named in the config. xUnit makes a new instance per test, so the constructor reseeds
 * before each one. Checks of stored state go through Stored, which opens a separate context, so
 * they see the database rather than objects tracked by the context under test. Several tests use
 * more than one context in turn, to check behaviour both with and without an already-tracked copy
 * of the same key.
 */
using System;
using System.IO;
using System.Linq;
using FENROMEX.Contract;
using Xunit;

namespace FENROMEX.Tests
{
    /// <summary>
    /// DbContextBase through the example's context on SQLite; each test starts from a new schema
    /// with two customers and five orders.
    /// </summary>
    public class DbContextBaseTests
    {
        /// <summary>
        /// Seeds o1 to o5 with Amount equal to 10 times their number; odd-numbered orders belong to
        /// c1 and even-numbered ones to c2, and later assertions rely on these numbers.
        /// </summary>
        public DbContextBaseTests()
        {
            using (ShopContext db = new ShopContext())
            {
                db.Database.ExecuteSqlCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "shop.sqlite.sql")));
                db.Insert(new Customer { ID = "c1", Name = "Ann" });
                db.Insert(new Customer { ID = "c2", Name = "Bob" });
                for (int i = 1; i <= 5; i++)
                {
                    db.Insert(new Order { ID = "o" + i, Amount = i * 10, CustomerID = i % 2 == 1 ? "c1" : "c2" });
                }
            }
        }

        /// <summary>
        /// A fresh context for each call, so nothing the caller's context tracks can answer the
        /// lookup.
        /// </summary>
        private static Customer Stored(string id)
        {
            using (ShopContext db = new ShopContext())
            {
                return db.Find<Customer>(id);
            }
        }

        [Fact]
        public void Insert_SavesAtOnce_OrWaitsForSaveChanges()
        {
            using (ShopContext db = new ShopContext())
            {
                // Insert saves right away by default; with autoSave false the row stays pending
                // until SaveChanges.
                db.Insert(new Customer { ID = "c3", Name = "Cy" });
                Assert.Equal("Cy", Stored("c3").Name);

                db.Insert(new Customer { ID = "c4", Name = "Di" }, autoSave: false);
                Assert.Null(Stored("c4"));
                db.SaveChanges();
                Assert.Equal("Di", Stored("c4").Name);
            }
        }

        [Fact]
        public void Update_ReplacesTrackedCopy_AttachesUntrackedOne_AndSavesModifiedOne()
        {
            using (ShopContext db = new ShopContext())
            {
                Assert.NotNull(db.Find<Customer>("c1"));
                // c1 is already tracked from the Find above, yet a new instance with the same key
                // still gets saved.
                db.Update(new Customer { ID = "c1", Name = "Ann Lee" });
                Assert.Equal("Ann Lee", Stored("c1").Name);

                Customer bob = db.Find<Customer>("c2");
                bob.Name = "Bob Ray";
                // Passing the tracked instance itself also saves its change.
                db.Update(bob);
                Assert.Equal("Bob Ray", Stored("c2").Name);
            }
            using (ShopContext db = new ShopContext())
            {
                // A new context tracks nothing, so the copy is attached as modified and saved.
                db.Update(new Customer { ID = "c1", Name = "Ann Ma" });
            }
            Assert.Equal("Ann Ma", Stored("c1").Name);
        }

        [Fact]
        public void Delete_RemovesRowOfDetachedCopy()
        {
            using (ShopContext db = new ShopContext())
            {
                Assert.NotNull(db.Find<Order>("o5"));
                // A copy with only the ID set is enough to delete the row.
                db.Delete(new Order { ID = "o5" });
            }
            using (ShopContext db = new ShopContext())
            {
                Assert.Null(db.Find<Order>("o5"));
                Assert.Equal(4, db.FindAll<Order>().Count);
                // c1 is tracked, so attaching the copy's graph fails and the tracked order is deleted
                Assert.NotNull(db.Find<Customer>("c1"));
                db.Delete(new Order { ID = "o1", Amount = 10, CustomerID = "c1", Customer = new Customer { ID = "c1", Name = "Ann" } });
            }
            using (ShopContext db = new ShopContext())
            {
                Assert.Null(db.Find<Order>("o1"));
            }
        }

        [Fact]
        public void Find_ByKey()
        {
            using (ShopContext db = new ShopContext())
            {
                Assert.Equal(30, db.Find<Order>("o3").Amount);
                Assert.Null(db.Find<Order>("o9"));
            }
        }

        [Fact]
        public void FindAll_FiltersAndLoadsIncludePaths()
        {
            using (ShopContext db = new ShopContext())
            {
                Assert.Equal(5, db.FindAll<Order>().Count);
                // Without include paths, Customer is left null.
                Assert.All(db.FindAll<Order>(o => o.Amount > 30), o => Assert.Null(o.Customer));

                // The test expects commas around the path to be tolerated, and Customer is still
                // loaded.
                var orders = db.FindAll<Order>(o => o.CustomerID == "c1", ",Customer,");
                Assert.Equal(new[] { "o1", "o3", "o5" }, orders.Select(o => o.ID).OrderBy(id => id));
                Assert.All(orders, o => Assert.Equal("Ann", o.Customer.Name));
            }
        }

        [Fact]
        public void First_GivesMatchOrNull()
        {
            using (ShopContext db = new ShopContext())
            {
                Order order = db.First<Order>(o => o.Amount == 40, "Customer");
                Assert.Equal("o4", order.ID);
                Assert.Equal("Bob", order.Customer.Name);
                // When no row matches, null is returned rather than an exception.
                Assert.Null(db.First<Order>(o => o.Amount > 100));
            }
        }

        [Fact]
        public void FindAllByPage_OrdersByKeyDescending_OrByIdAscending()
        {
            using (ShopContext db = new ShopContext())
            {
                // The third argument is the page size and the fourth the page index, the reverse
                // of ToPagedList's order. Amounts over 10 select o2 to o5 (4 items), and
                // descending order gives o5, o4, o3 on page 1.
                PagedList<Order> byAmount = db.FindAllByPage<Order, int>(o => o.Amount > 10, o => o.Amount, 3, 1);
                Assert.Equal(new[] { "o5", "o4", "o3" }, byAmount.Select(o => o.ID));
                Assert.Equal(1, byAmount.PageIndex);
                Assert.Equal(3, byAmount.PageSize);
                Assert.Equal(4, byAmount.TotalItemCount);

                // With no filter and no key, orders sort by ID ascending; page 2 of size 2 holds
                // o3 and o4, and o3 belongs to c1 (Ann).
                PagedList<Order> byId = db.FindAllByPage<Order, string>(null, null, 2, 2, "Customer");
                Assert.Equal(new[] { "o3", "o4" }, byId.Select(o => o.ID));
                Assert.Equal(5, byId.TotalItemCount);
                Assert.Equal("Ann", byId[0].Customer.Name);
            }
        }
    }
}
