/*
 * Entity Framework context built from the connection string named demodisEntities in
 * configuration. It exposes the five tables this service reads and writes.
 */
using System.Data.Entity;
using System.Data.Entity.Infrastructure;

namespace TELMEVIK.Facade.WS.Timbrado.Models
{
    public class demodisEntities : DbContext
    {
        public demodisEntities()
            : base("name=demodisEntities")
        {
        }
    
        /// <summary>
        /// Throwing here marks the model as database-first, so Code First model building is never
        /// used.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }
    
        public DbSet<timbresnomina> timbresnominas { get; set; }
        public DbSet<usuario> usuarios { get; set; }
        public DbSet<timbre> timbres { get; set; }
        public DbSet<timbres_xml> timbres_xml { get; set; }
        public DbSet<providentregistroid> providentregistroids { get; set; }
    }
}
