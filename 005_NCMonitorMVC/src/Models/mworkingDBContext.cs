/*
 * Entity Framework context over work plans and work times. Workplans map to workplans_ plus the
 * machine id, while worktime keeps its fixed mapping. CacheKey returns the id, so each machine
 * gets its own cached model.
 */
using System.Web;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;

namespace NCMonitorMVC.Models
{
    public class mworkingDBContext : DbContext, System.Data.Entity.Infrastructure.IDbModelCacheKeyProvider
    {
        private string machineId = "1";

        public mworkingDBContext() : base("name=mworkingDBContext")
        {
            Database.SetInitializer<mworkingDBContext>(null);

        }

        public mworkingDBContext(string _machineId)
            : base("name=mworkingDBContext")
        {
            machineId = _machineId;

            Database.SetInitializer<mworkingDBContext>(null);

        }

        /// <summary>
        /// This takes effect only if called before the context's first use, which is when the model
        /// is resolved by cache key and OnModelCreating runs; for example, 5 gives workplans_5.
        /// </summary>
        public void SetMachineId(int Id)
        {
            this.machineId = Id.ToString();
        }

        public virtual DbSet<workplan> workplans { get; set; }
        public virtual DbSet<worktime> worktime { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.HasDefaultSchema("public");

            modelBuilder.Entity<workplan>().ToTable("workplans_" + machineId);

            base.OnModelCreating(modelBuilder);
        }

        public string CacheKey
        {
            get { return this.machineId; }
        }
    }
}
