/*
 * Entity Framework context over the alarm, information, _operator, infotlc, collectorstartus and
 * power sets in the public schema. Only infotlc is remapped per machine, to infotlc_ plus the id,
 * and the other sets keep fixed mappings for every id. CacheKey returns the id, so each machine
 * gets its own cached model.
 */
using System.Web;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;

namespace NCMonitorMVC.Models
{
    public class mstatusDBContext : DbContext, System.Data.Entity.Infrastructure.IDbModelCacheKeyProvider
    {
        /// <summary>
        /// When no id is given, the context maps infotlc to infotlc_0.
        /// </summary>
        string machineId = "0";

        public mstatusDBContext() : base("name=mstatusDBContext")
        {
            Database.SetInitializer<mstatusDBContext>(null);
        }

        public mstatusDBContext(string _machineId)
            : base("name=mstatusDBContext")
        {
            machineId = _machineId;

            Database.SetInitializer<mstatusDBContext>(null);

        }

        public virtual DbSet<alarm> alarm { get; set; }
        public virtual DbSet<information> information { get; set; }
        public virtual DbSet<_operator> _operator { get; set; }
        public virtual DbSet<infotlc> infotlc { get; set; }
        public virtual DbSet<collectorstartus> collectorSt { get; set; }
        public virtual DbSet<power> power { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.HasDefaultSchema("public");

            modelBuilder.Entity<infotlc>().ToTable("infotlc_" + machineId);

            base.OnModelCreating(modelBuilder);
        }

        public string CacheKey
        {
            get { return this.machineId; }
        }
    }
}
