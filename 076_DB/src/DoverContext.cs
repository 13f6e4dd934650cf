/*
 * Maps three existing Firebird tables to Entity Framework 6 entity classes through a DbContext
 * that takes its connection string from the static ConnectionString holder. A migration
 * configuration plugs in Factory as the SQL generator, so migrations run through it emit no
 * statements and leave the database unchanged. Column names come from attributes, and every mapped
 * property is a string except PERSTYPE.
 */
namespace DB
{
    using System.Data.Entity;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Model;
    using System.Data.Entity.Migrations.Sql;
    using System.Collections.Generic;
    using FirebirdSql.Data.FirebirdClient;
    using System.ComponentModel.DataAnnotations.Schema;

    public class DoverContext : DbContext
    {
        /// <summary>
        /// ConnectionString.SetConnectionString must have run before this constructor. Passing
        /// false means disposing the context does not dispose the FbConnection created here.
        /// </summary>
        public DoverContext()
            : base(new FbConnection(ConnectionString.ToString()), false)
        {
            // A null initializer stops EF from creating or checking the database schema on first
            // use, so the tables must already exist.
            Database.SetInitializer<DoverContext>(null);
        }

        /// <summary>
        /// Each set queries the table named in its entity's Table attribute.
        /// </summary>
        public DbSet<ProxyDto> Proxy { get; set; }
        public DbSet<LegpersDto> Legpers { get; set; }
        public DbSet<NatpersDto> Natpers { get; set; }

        /// <summary>
        /// Left empty, so the model comes only from EF conventions and the Table and Column
        /// attributes on the entity classes.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
        }
    }

    internal sealed class MyContextConfiguration : DbMigrationsConfiguration<DoverContext>
    {
        public MyContextConfiguration()
        {
            // Включаем генератор SQL
            SetSqlGenerator("FirebirdSql.Data.FirebirdClient", new Factory());

            // Автоматические миграции отключены
            AutomaticMigrationsEnabled = false;

            // Потеря данных при миграции запрещена
            AutomaticMigrationDataLossAllowed = false;
        }
    }

    public class Factory : MigrationSqlGenerator
    {
        /// <summary>
        /// Returns an empty array whatever operations are passed in, so no migration SQL is ever
        /// produced.
        /// </summary>
        public override IEnumerable<MigrationStatement> Generate(IEnumerable<MigrationOperation> migrationOperations, string providerManifestToken)
        {
            return new MigrationStatement[0];
        }
    }

    /// <summary>
    /// EF picks Id as the key by naming convention. Because the key is a string, EF does not treat
    /// it as store-generated.
    /// </summary>
    [Table("PROXY_PROXY")]
    public class ProxyDto
    {
        [Column("ID")]
        public string Id { get; set; }
        [Column("INNPROXY")]
        public string InnProxy { get; set; }
        [Column("KPPPROXY")]
        public string KppProxy { get; set; }
        [Column("INN")]
        public string Inn { get; set; }
        [Column("KPP")]
        public string Kpp { get; set; }
        [Column("NUMBER")]
        public string Number { get; set; }
        [Column("NAME")]
        public string Name { get; set; }
        [Column("DATES")]
        public string Dates { get; set; }
        [Column("DATE_FIN")]
        public string DateFin { get; set; }
        [Column("ID_PERS_RPS")]
        public string IdPersRps { get; set; }
        [Column("ID_PERSP_ROXY")]
        public string IdPersProxy { get; set; }
    }

    [Table("PROXY_LEGPERS")]
    public class LegpersDto
    {
        [Column("ID")]
        public string Id { get; set; }
        [Column("INN")]
        public string Inn { get; set; }
        [Column("KPP")]
        public string Kpp { get; set; }
        [Column("OGRN")]
        public string Ogrn { get; set; }
        [Column("NAME")]
        public string Name { get; set; }
        [Column("POST")]
        public string Post { get; set; }
        [Column("ADDRESS")]
        public string Address { get; set; }
        [Column("POSTPERSID")]
        public string PostPersId { get; set; }
    }

    /// <summary>
    /// Dates such as BIRTHDAY and DOCDATE are mapped as strings, so EF performs no date conversion
    /// on them.
    /// </summary>
    [Table("PROXY_NATPERS")]
    public class NatpersDto
    {
        [Column("ADDRESS")]
        public string Address { get; set; }
        [Column("ID")]
        public string Id { get; set; }
        [Column("INN")]
        public string Inn { get; set; }
        [Column("FIRSTNAME")]
        public string Firstname { get; set; }
        [Column("LASTNAME")]
        public string Lastname { get; set; }
        [Column("THIRDNAME")]
        public string Thirdname { get; set; }
        [Column("ORGNIP")]
        public string Orgnip { get; set; }
        [Column("CITIZENSHIP")]
        public string Citizenship { get; set; }
        [Column("BIRTHDAY")]
        public string Birthday { get; set; }
        [Column("DOCTYPE")]
        public string DocType { get; set; }
        [Column("DOCNUM")]
        public string DocNum { get; set; }
        [Column("DOCDATE")]
        public string DocDate { get; set; }
        [Column("DOCDEP")]
        public string DocDep { get; set; }
        [Column("DOCDEPNUM")]
        public string DocDepNum { get; set; }
        /// <summary>
        /// This is the only non-string column. As a non-nullable int it is required and defaults to
        /// 0 on new entities.
        /// </summary>
        [Column("PERSTYPE")]
        public int PersType { get; set; }
    }
}
