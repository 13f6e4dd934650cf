/*
 * An Entity Framework 6 context over a Firebird database that exposes the fss,
 * doc_flow_transactions and documents tables as entity sets. The constructor builds its connection
 * from the application settings, and OnModelCreating maps each entity's key and properties to
 * lowercase table and column names. The storage operators share an instance, query its sets, and
 * use HasUnsavedChanges to decide whether to call SaveChanges.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using DbAbstr.Firebird.Config;
using FirebirdSql.Data.FirebirdClient;
using Settings.Interfaces;

namespace DbAbstr.Firebird
{
    using global::DbAbstr.Firebird.DbDecl;


    // ReSharper disable InconsistentNaming
    public class ReferenDbContext : DbContext
    {
        /// <summary>
        /// The connection is passed with contextOwnsConnection set to false, so disposing the
        /// context does not dispose the FbConnection.
        /// </summary>
        public ReferenDbContext(IAppSettings connDbSettings)
            : base(new FbConnection(new CommonDbConf(connDbSettings.DbSettings).ToString()), contextOwnsConnection: false)
        {
            // A null initializer stops EF from creating or checking the database schema on first
            // use, so the tables must already exist under the mapped names.
            Database.SetInitializer<ReferenDbContext>(strategy: null);
        }

        public DbSet<FssData> Fss { get; set; }
        public DbSet<DocFlowTrans> DocFlowTrans { get; set; }
        public DbSet<Documents> Documents { get; set; }


        /// <summary>
        /// EF builds the model once per context type and caches it, so these mappings run on first
        /// use rather than for each instance. Every property is given an explicit column name
        /// because the lowercase, underscored names differ from the property names EF would use by
        /// default.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);
            InitDocInfo(modelBuilder);
            InitDft(modelBuilder);
            InitFssTable(modelBuilder);
        }

        /// <summary>
        /// Cid is the key of documents; the mapping fragment sets the table name and its three
        /// columns.
        /// </summary>
        private void InitDocInfo(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Documents>()
                .HasKey(t => t.Cid)
                .Map(m =>
                {
                    m.ToTable("documents");

                    m.Property(q => q.Content).HasColumnName("content");
                    m.Property(q => q.Cid).HasColumnName("cid");
                    m.Property(q => q.Uuid).HasColumnName("uuid");
                });
        }

        private void InitDft(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<DocFlowTrans>()
                .HasKey(t => t.Cid)
                .Map(m =>
                {
                    m.ToTable("doc_flow_transactions");

                    m.Property(q => q.Cid).HasColumnName("cid");
                    m.Property(q => q.DepType).HasColumnName("dep_type");
                    m.Property(q => q.MsgId).HasColumnName("msg_id");
                    m.Property(q => q.DocFlowType).HasColumnName("doc_flow_type");
                    m.Property(q => q.TransType).HasColumnName("trans_type");
                    m.Property(q => q.MetaInfo).HasColumnName("meta_info");
                    m.Property(q => q.TransStatus).HasColumnName("trans_status");
                    m.Property(q => q.DocFlowId).HasColumnName("doc_flow_id");
                });
        }

        /// <summary>
        /// Maps the fss table with separate calls on the entity configuration rather than one
        /// mapping fragment, setting the table name last; Cid is the key.
        /// </summary>
        private void InitFssTable(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<FssData>().HasKey(t => t.Cid);

            modelBuilder.Entity<FssData>().Property(q => q.Rns).HasColumnName("rns");
            modelBuilder.Entity<FssData>().Property(q => q.Cid).HasColumnName("cid");
            modelBuilder.Entity<FssData>().Property(q => q.Xmid).HasColumnName("xmid");
            modelBuilder.Entity<FssData>().Property(q => q.Description).HasColumnName("description");
            modelBuilder.Entity<FssData>().Property(q => q.Status).HasColumnName("status");
            modelBuilder.Entity<FssData>().Property(q => q.IsHide).HasColumnName("is_hide");
            modelBuilder.Entity<FssData>().Property(q => q.Date).HasColumnName("date");
            modelBuilder.Entity<FssData>().Property(q => q.ExtraPath).HasColumnName("extrapath");
            modelBuilder.Entity<FssData>().Property(q => q.IsNew).HasColumnName("is_new");
            modelBuilder.Entity<FssData>().Property(q => q.BoxName).HasColumnName("boxname");
            modelBuilder.Entity<FssData>().Property(q => q.Protocol).HasColumnName("protocol");
            modelBuilder.Entity<FssData>().Property(q => q.Typedoc).HasColumnName("typedoc");
            modelBuilder.Entity<FssData>().Property(q => q.Taxrange).HasColumnName("taxrange");
            modelBuilder.Entity<FssData>().Property(q => q.Taxyear).HasColumnName("taxyear");
            modelBuilder.Entity<FssData>().Property(q => q.User).HasColumnName("user");
            modelBuilder.Entity<FssData>().Property(q => q.Folder).HasColumnName("folder");
            modelBuilder.Entity<FssData>().Property(q => q.Cryptotype).HasColumnName("cryptotype");
            modelBuilder.Entity<FssData>().Property(q => q.Docs).HasColumnName("docs");
            modelBuilder.Entity<FssData>().Property(q => q.Filename).HasColumnName("filename");
            modelBuilder.Entity<FssData>().Property(q => q.Destination).HasColumnName("destination");
            modelBuilder.Entity<FssData>().Property(q => q.ConfirmSos).HasColumnName("confirm_sos");
            modelBuilder.Entity<FssData>().Property(q => q.ConfirmWithInf).HasColumnName("confirm_with_inf");
            modelBuilder.Entity<FssData>().Property(q => q.OrgName).HasColumnName("org_name");
            modelBuilder.Entity<FssData>().Property(q => q.Circuit).HasColumnName("circuit");
            modelBuilder.Entity<FssData>().Property(q => q.TransStatus).HasColumnName("trans_status");


            modelBuilder.Entity<FssData>().ToTable("fss");
        }

        #region SomeOperation

        /// <summary>
        /// ChangeTracker.HasChanges runs change detection over every tracked entity. It therefore
        /// reports pending edits from any operator sharing this context, not only the one that just
        /// called it.
        /// </summary>
        public bool HasUnsavedChanges()
        {
            return ChangeTracker.HasChanges();
        }


        #endregion
    }
    // ReSharper restore InconsistentNaming
}
