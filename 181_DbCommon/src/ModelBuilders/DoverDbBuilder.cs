/*
 * Maps the power-of-attorney database's entities to upper-case tables and fixed column names.
 * ColumnNames then names every remaining column. The explicit HasColumnName calls come first and
 * the ColumnNames pass runs last. Any entity type or property added here therefore still gets an
 * upper-case snake-case name and timestamp date columns unless it is named explicitly.
 */
using Db.Interfaces.Entities.DoverDb;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.ModelBuilders
{
    /// <summary>
    /// Таблицы БД доверенностей. Имена таблиц и столбцов те, что называют SQL-запросы провайдера (IPoARawQuery).
    /// </summary>
    public static class DoverDbBuilder
    {
        public static void BuildPoADbModel(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<PowerOfAttorneyDbEntry>(b =>
            {
                b.ToTable("PROXY_PROXY");
                b.Property(q => q.InnPowerOfAttorney).HasColumnName("INNPROXY");
                b.Property(q => q.KppPowerOfAttorney).HasColumnName("KPPPROXY");
                b.Property(q => q.DateExp).HasColumnName("DATE_FIN");
                b.Property(q => q.IdPersonRps).HasColumnName("ID_PERS_RPS");
                b.Property(q => q.IdPersonPrc).HasColumnName("ID_PERS_PRC");
                b.Property(q => q.IdPersonPowerOfAttorney).HasColumnName("ID_PERSP_ROXY");
            });
            modelBuilder.Entity<NaturalPerson>(b =>
            {
                b.ToTable("PROXY_NATPERS");
                b.Property(q => q.FirstName).HasColumnName("FIRSTNAME");
                b.Property(q => q.LastName).HasColumnName("LASTNAME");
                b.Property(q => q.Patronymic).HasColumnName("THIRDNAME");
                b.Property(q => q.OgrnIp).HasColumnName("ORGNIP");
                b.Property(q => q.CitizenIp).HasColumnName("CITIZENSHIP");
                b.Property(q => q.DocType).HasColumnName("DOCTYPE");
                b.Property(q => q.DocNum).HasColumnName("DOCNUM");
                b.Property(q => q.DocDate).HasColumnName("DOCDATE");
                b.Property(q => q.DocDep).HasColumnName("DOCDEP");
                b.Property(q => q.DocDepNum).HasColumnName("DOCDEPNUM");
                b.Property(q => q.PersonType).HasColumnName("PERSTYPE");
            });
            modelBuilder.Entity<LegalPerson>(b =>
            {
                b.ToTable("PROXY_LEGPERS");
                // Without this line the upper-case pass would give POST_PERSON_ID.
                b.Property(q => q.PostPersonId).HasColumnName("POSTPERSID");
            });
            modelBuilder.Entity<ElectronPoA>().ToTable("ELECTRON_POA");
            modelBuilder.Entity<FnsOnDovStorage>(b =>
            {
                b.ToTable("FNS_ONDOV_STORAGE");
                // In this one-to-one link, HasForeignKey<FnsOnDovStorage> makes the storage row
                // the dependent side; it holds IdElectron, which becomes the column ID_ELECTRON
                // after the upper-case pass.
                b.HasOne(q => q.ElectronPoA).WithOne(q => q.OnDovStorage).HasForeignKey<FnsOnDovStorage>(q => q.IdElectron);
            });
            modelBuilder.Entity<Posts>().ToTable("PROXY_POSTS");
            modelBuilder.Entity<Options>().ToTable("PROXY_OPTIONS");
            modelBuilder.Entity<Address>().ToTable("PROXY_ADDRESS");
            modelBuilder.Entity<IdentityDoc>().ToTable("PROXY_IDENTITY_DOCS");

            // This runs after every Entity call, so it sees all these types. Properties renamed
            // above keep their names because only properties without a column-name annotation are
            // changed.
            ColumnNames.Apply(modelBuilder, upperCase: true);
        }
    }
}
