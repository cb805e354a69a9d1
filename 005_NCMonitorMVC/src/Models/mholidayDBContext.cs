/*
 * Entity Framework context over one holiday table in the public schema, with the table name set
 * per instance. CacheKey returns that name, so EF caches a separate model for each table name.
 */
using System.Web;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;

namespace NCMonitorMVC.Models
{
    public class mholidayDBContext : DbContext, System.Data.Entity.Infrastructure.IDbModelCacheKeyProvider
    {
        private string HolidayName = "holiday";

        public mholidayDBContext()
            : base("name=mholidayDBContext")
        {
            Database.SetInitializer<mholidayDBContext>(null);

        }

        /// <summary>
        /// Call this before the first query, because OnModelCreating reads the name only when the
        /// model is built.
        /// </summary>
        public void SetHolidayTableName(string Name)
        {
            this.HolidayName = Name;
        }

        public virtual DbSet<holiday> holiday { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.HasDefaultSchema("public");

            modelBuilder.Entity<holiday>().ToTable(this.HolidayName);

            base.OnModelCreating(modelBuilder);
        }

        public string CacheKey
        {
            get { return this.HolidayName; }
        }
    }
}
