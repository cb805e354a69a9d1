/*
 * Entity Framework context over one machine's record tables in the public schema. The six _1
 * entity classes serve every machine, and OnModelCreating maps each one to its prefix plus the
 * machine id, so machine "3" reads cntrecord_3. CacheKey returns the id, so EF builds and caches
 * one model per machine; without it, the first machine's mapping would serve every id.
 */
using System.Web;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;

namespace NCMonitorMVC.Models
{
    public class mrecordDBContext : DbContext, System.Data.Entity.Infrastructure.IDbModelCacheKeyProvider
    {
        /// <summary>
        /// This value is used when the parameterless constructor runs, which maps the context to
        /// the _1 tables.
        /// </summary>
        string machineId = "1";

        public mrecordDBContext() : base("name=mrecordDBContext")
        {
            // The null initializer means EF neither creates nor checks these tables.
            Database.SetInitializer<mrecordDBContext>(null);
            
        }

        public mrecordDBContext(string _machineId) : base("name=mrecordDBContext")
        {
            machineId = _machineId;

            Database.SetInitializer<mrecordDBContext>(null);
            
        }


        public virtual DbSet<almrecord_1> almrecord_1 { get; set; }
        public virtual DbSet<chgtmrecord_1> chgtmrecord_1 { get; set; }
        public virtual DbSet<cntrecord_1> cntrecord_1 { get; set; }
        public virtual DbSet<setrecord_1> setrecord_1 { get; set; }
        public virtual DbSet<stsrecord_1> stsrecord_1 { get; set; }
        public virtual DbSet<pwrrecord_1> pwrrecord_1 { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.HasDefaultSchema("public");

            modelBuilder.Entity<almrecord_1>().ToTable("almrecord_" + machineId);
            modelBuilder.Entity<chgtmrecord_1>().ToTable("chgtmrecord_" + machineId);
            modelBuilder.Entity<cntrecord_1>().ToTable("cntrecord_"+ machineId);
            modelBuilder.Entity<setrecord_1>().ToTable("setrecord_" + machineId);
            modelBuilder.Entity<stsrecord_1>().ToTable("stsrecord_" + machineId);

            modelBuilder.Entity<pwrrecord_1>().ToTable("pwrrecord_" + machineId);

            base.OnModelCreating(modelBuilder);
        }

        public string CacheKey
        {
            get { return this.machineId; }
        }
    }

}
