/*
 * Entity Framework context over operation logs and production logs. Operations map to operation_
 * plus a number, while productions always map to the one production table. CacheKey returns the
 * number, so each number gets its own cached model.
 */
using System.Web;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;

namespace NCMonitorMVC.Models
{
    public class muserinputDBContext : DbContext, System.Data.Entity.Infrastructure.IDbModelCacheKeyProvider
    {
        private string OperationId = "1";

        public muserinputDBContext() : base("name=muserinputDBContext") 
        {

        }

        /// <summary>
        /// The number becomes the table suffix, so 2 gives operation_2. The parameterless
        /// constructor keeps the suffix "1".
        /// </summary>
        public muserinputDBContext(int OperationNo)
            : base("name=muserinputDBContext")
        {
            this.OperationId = OperationNo.ToString();
            Database.SetInitializer<muserinputDBContext>(null);

        }

        public virtual DbSet<operation> operations { get; set; }
        public virtual DbSet<production> productions { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.HasDefaultSchema("public");

            modelBuilder.Entity<operation>().ToTable("operation_"+OperationId);

            modelBuilder.Entity<production>().ToTable("production");

            base.OnModelCreating(modelBuilder);
        }

        public string CacheKey
        {
            get { return this.OperationId; }
        }
    }
}
