/*
 * Entity Framework context over the common, registermcn, page and itemname sets. Their mappings
 * are fixed and no cache key is given, so one cached model serves every instance, and the null
 * initializer leaves the schema untouched.
 */
using System.Web;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;

namespace NCMonitorMVC.Models
{
    public class msettingDBContext : DbContext
    {
        public msettingDBContext() : base("name=msettingDBContext")
        {
            Database.SetInitializer<msettingDBContext>(null);
        }
        
        public virtual DbSet<common> common { get; set; }
        public virtual DbSet<registermcn> registermcn { get; set; }
        public virtual DbSet<page> page { get; set; }
        public virtual DbSet<itemname> itemname { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);
        }


    }
}
