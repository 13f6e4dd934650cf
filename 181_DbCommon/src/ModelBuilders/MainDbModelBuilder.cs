/*
 * Builds the main database model in three layers: per-department doc flow tables through the
 * generic DocFlows helper, one-off mappings for responses, old tables, boxes, certificates and
 * mail, and direction tables through Direction. Each department string becomes a table prefix, so
 * the four departments share one column layout. ColumnNames.Apply runs last with lower case. It
 * names every column not set here in snake case and types DateTime columns as timestamp; an entity
 * added after that call would get neither.
 */
using Db.Interfaces.Entities.MainDb.Comments;
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.Entities.MainDb.Directions;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.Entities.MainDb.DocFlows.Rpn;
using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;
using Db.Interfaces.Entities.MainDb.Fns;
using Db.Interfaces.Entities.MainDb.Fss;
using Db.Interfaces.Entities.MainDb.FssRequirements;
using Db.Interfaces.Entities.MainDb.OldRpn;
using Db.Interfaces.Entities.MainDb.OldStat;
using Db.Interfaces.Entities.MainDb.Pfr;
using Db.Interfaces.Entities.MainDb.Response;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.ModelBuilders
{
    /// <summary>
    /// Таблицы основной БД: документообороты направлений с их транзакциями и заметками, старые таблицы
    /// документооборотов, ящики, сертификаты, письма и настройки направлений.
    /// </summary>
    public static class MainDbModelBuilder
    {
        public static void BuildMainDbModel(ModelBuilder modelBuilder)
        {
            // The department prefix gives the table names; for example, "soc_fund" yields
            // soc_fund_doc_flows, soc_fund_transactions and soc_fund_comments.
            DocFlows<FssDocFlow, FssComment, FssTransInfo>(modelBuilder, "fss");
            DocFlows<RpnDocFlow, RpnComment, RpnTransInfo>(modelBuilder, "rpn");
            DocFlows<CyrovelDocFlow, CyrovelComment, CyrovelTransInfo>(modelBuilder, "cyrovel");
            DocFlows<SocFundDocFlow, SocFundComment, SocFundTransInfo>(modelBuilder, "soc_fund");

            // A response points at two doc flows, so both relationships are spelled out with their
            // own key. This ties DocFlow/Responses to IdDocFlow and ResponseDocFlow/Requests to
            // IdResponseDocFlow.
            modelBuilder.Entity<FssResponse>(b =>
            {
                b.ToTable("fss_responses");
                b.HasOne(q => q.DocFlow).WithMany(q => q.Responses).HasForeignKey(q => q.IdDocFlow);
                b.HasOne(q => q.ResponseDocFlow).WithMany(q => q.Requests).HasForeignKey(q => q.IdResponseDocFlow);
            });
            modelBuilder.Entity<SocFundChildren>(b =>
            {
                b.ToTable("soc_fund_children");
                // The foreign key DocFlowId has no explicit column, so the snake-case pass stores
                // it as doc_flow_id.
                b.HasOne(q => q.DocFlow).WithMany(q => q.Children).HasForeignKey(q => q.DocFlowId);
            });

            modelBuilder.Entity<FssRequirementsInfo>().ToTable("fss_req_info");
            modelBuilder.Entity<FssReqAnswerInfo>().ToTable("fss_req_answer_info");
            modelBuilder.Entity<FssReqAnswerResultInfo>().ToTable("fss_req_answer_result_info");
            // Each key here is set explicitly, which overrides any Id or <Type>Id key that EF Core
            // would otherwise pick by convention.
            modelBuilder.Entity<FssLn>(b => b.ToTable("fss_ln").HasKey(q => q.MId));
            modelBuilder.Entity<FssTable>(b =>
            {
                // These columns carry names without underscores, which the snake-case pass would
                // not produce; for example, TaxYear would otherwise become tax_year.
                b.ToTable("fss").HasKey(q => q.Cid);
                b.Property(q => q.DocFlowId).HasColumnName("xmid");
                b.Property(q => q.ExtraPath).HasColumnName("extrapath");
                b.Property(q => q.BoxName).HasColumnName("boxname");
                b.Property(q => q.TypeDoc).HasColumnName("typedoc");
                b.Property(q => q.TaxRange).HasColumnName("taxrange");
                b.Property(q => q.TaxYear).HasColumnName("taxyear");
                b.Property(q => q.CryptoType).HasColumnName("cryptotype");
            });
            // The composite key allows one fns row per pair of doc flow and box.
            modelBuilder.Entity<FnsTable>(b => b.ToTable("fns").HasKey(q => new { q.DocFlowId, q.BoxName }));
            modelBuilder.Entity<Rpn>(b => b.ToTable("rpn").HasKey(q => q.DocFlowId));
            modelBuilder.Entity<Stat>(b => b.ToTable("stat").HasKey(q => q.DocFlowId));

            modelBuilder.Entity<Boxes>().ToTable("boxes");
            // Certificates are keyed by thumbprint alone, and CertRepo looks them up by a
            // lower-cased thumbprint.
            modelBuilder.Entity<Cert>(b => b.ToTable("certs").HasKey(q => q.Thumb));
            // The composite keys let the same thumbprint appear under several boxes and, for
            // private certs, under several settings types.
            modelBuilder.Entity<PrivateCert>(b => b.ToTable("private_certs").HasKey(q => new { q.BoxName, q.SettingsType, q.CertThumb }));
            modelBuilder.Entity<OrgCert>(b => b.ToTable("org_certs").HasKey(q => new { q.BoxName, q.Destination, q.Thumb }));
            modelBuilder.Entity<Emails>().ToTable("emails");
            modelBuilder.Entity<EmailFile>(b => b.ToTable("email_files").HasKey(q => new { q.EmailId, q.FileName }));
            modelBuilder.Entity<Documents>(b =>
            {
                b.ToTable("documents").HasKey(q => q.Cid);
                b.Property(q => q.ContentId).HasColumnName("uuid");
            });
            modelBuilder.Entity<ContainerState>().ToTable("container_states");
            modelBuilder.Entity<PensionEtk>(b => b.ToTable("pension_etk").HasKey(q => new { q.BoxName, q.RegNo }));

            // Each direction type gets its own table but the same int key, set up in Direction.
            Direction<FnsDirection>(modelBuilder, "directions_fns");
            Direction<FssDirection>(modelBuilder, "directions_fss");
            Direction<PfrDirections>(modelBuilder, "directions_pfr");
            Direction<RpnDirection>(modelBuilder, "directions_rpn");

            ColumnNames.Apply(modelBuilder, upperCase: false);
        }

        /// <summary>
        /// Документообороты направления, их транзакции и заметки. Столбцы общих полей названы по столбцам
        /// документа, из которых они заполняются (см. DocFlowBase).
        /// </summary>
        private static void DocFlows<TDocFlow, TComment, TTransInfo>(ModelBuilder modelBuilder, string department)
            where TDocFlow : DocFlowDepartmentBase<TDocFlow, TComment, TTransInfo>
            where TComment : CommentBase
            where TTransInfo : TransInfoBase<TDocFlow>
        {
            modelBuilder.Entity<TDocFlow>(b =>
            {
                b.ToTable(department + "_doc_flows");
                // Common doc flow fields are renamed to the existing column names. Fields without
                // a line here, such as Id, are named by ColumnNames.
                b.Property(q => q.BoxName).HasColumnName("id_box");
                b.Property(q => q.GroupId).HasColumnName("id_group");
                b.Property(q => q.IsRead).HasColumnName("is_red");
                b.Property(q => q.IsVisible).HasColumnName("hide");
                b.Property(q => q.ProgressVersion).HasColumnName("process_ver");
                b.Property(q => q.Progress).HasColumnName("process");
                b.Property(q => q.DocFlowName).HasColumnName("doc_name");
                b.Property(q => q.Filename).HasColumnName("doc_arc");
                b.Property(q => q.VersForm).HasColumnName("doc_form");
                b.Property(q => q.ReportingYear).HasColumnName("doc_year");
                b.Property(q => q.ReportingRange).HasColumnName("doc_period");
                b.Property(q => q.SendDate).HasColumnName("date");
                b.Property(q => q.DepartmentCode).HasColumnName("section");
                // Transactions join through DocFlowId, stored as doc_flow_id; comments join
                // through IdDocFlow, stored as id_doc_flow.
                b.HasMany(q => q.TransInfos).WithOne(q => q.DocFlow).HasForeignKey(q => q.DocFlowId);
                // The comment side's navigation is given by name, so renaming the DocFlow member
                // on comment types must be matched here.
                b.HasMany(q => q.Comments).WithOne("DocFlow").HasForeignKey(q => q.IdDocFlow);
            });
            modelBuilder.Entity<TTransInfo>().ToTable(department + "_transactions");
            modelBuilder.Entity<TComment>().ToTable(department + "_comments");
        }

        /// <summary>
        /// Настройка направления; ключ - закрытое свойство Id базового класса.
        /// </summary>
        private static void Direction<TDirection>(ModelBuilder modelBuilder, string table) where TDirection : DirectionBase
        {
            modelBuilder.Entity<TDirection>(b =>
            {
                b.ToTable(table);
                // Declaring the int property by name is what brings Id into the model so that
                // HasKey can use it; the snake-case pass stores it as id.
                b.Property<int>("Id");
                b.HasKey("Id");
            });
        }
    }
}
