/*
 * Describes the table layout of the two SQLite databases through ModelBuilder extension methods.
 * One covers the cache database with auth tokens, cached results and versions; the other covers
 * the statistics database. Table names equal entity class names, and for the cache tables column
 * names equal property names via nameof. Renaming a class or property therefore changes the
 * mapping, while an existing database file keeps its old names.
 */
using System;
using Microsoft.EntityFrameworkCore;
using OnlineMkProxy.Db.Abstr.Entries;
using OnlineMkProxy.Db.Abstr.Entries.Statistik;

namespace OnlineMkProxy.Db.SqlLite.Support
{
    public static class ModelLocalDbCreator
    {
        /// <summary>
        /// Собираем модель данных
        /// </summary>
        public static void BuildModelForCacheDb(this ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<OnlineMkAuthParams>(tableBuilder =>
            {
                tableBuilder.ToTable(nameof(OnlineMkAuthParams));

                // Each token row is identified by the GUID string that SaveNewData generates.
                tableBuilder.HasKey(o => o.IdAuthData);
                tableBuilder.Property(q => q.IdAuthData)
                    .HasColumnName(nameof(OnlineMkAuthParams.IdAuthData));

                tableBuilder.Property(q => q.Login)
                    .HasColumnName(nameof(OnlineMkAuthParams.Login));

                tableBuilder.Property(q => q.AuthToken)
                    .HasColumnName(nameof(OnlineMkAuthParams.AuthToken));

                tableBuilder.Property(q => q.RefreshToken)
                    .HasColumnName(nameof(OnlineMkAuthParams.RefreshToken));

                tableBuilder.Property(q => q.TimeOfGetData)
                    .HasColumnName(nameof(OnlineMkAuthParams.TimeOfGetData));

                tableBuilder.Property(q => q.TimeOfEndTokenLife)
                    .HasColumnName(nameof(OnlineMkAuthParams.TimeOfEndTokenLife));

            });

            modelBuilder.Entity<OnlineMkResultCache>(tableBuilder =>
            {
                tableBuilder.ToTable(nameof(OnlineMkResultCache));

                // Composite key: the same pair of key hash and file hash may be stored once per
                // version, and VersionInfo also serves as the foreign key below.
                tableBuilder.HasKey(k => new { k.VersionInfo, k.KeyHash, k.FileHash });
                tableBuilder.Property(q => q.VersionInfo)
                    .HasColumnName(nameof(OnlineMkResultCache.VersionInfo));

                tableBuilder.Property(q => q.KeyHash)
                    .HasColumnName(nameof(OnlineMkResultCache.KeyHash));

                tableBuilder.Property(q => q.FileHash)
                    .HasColumnName(nameof(OnlineMkResultCache.FileHash));

                tableBuilder.Property(q => q.CommonHash)
                    .HasColumnName(nameof(OnlineMkResultCache.CommonHash));

                tableBuilder.Property(q => q.OnlineMkCheckResult)
                    .HasColumnName(nameof(OnlineMkResultCache.OnlineMkCheckResult));

                tableBuilder.Property(q => q.IdOnlineCheck)
                    .HasColumnName(nameof(OnlineMkResultCache.IdOnlineCheck));

                tableBuilder.Property(q => q.DateOfAdd)
                    .HasColumnName(nameof(OnlineMkResultCache.DateOfAdd));

                // Required link to VersionHistory: a cached result needs a version row whose
                // Version equals its VersionInfo, and deleting that version row deletes its cached
                // results by cascade.
                tableBuilder.HasOne(q => q.VersionHistory)
                    .WithMany(q => q.ResultCaches)
                    .HasForeignKey(q => q.VersionInfo)
                    .OnDelete(DeleteBehavior.Cascade)
                    .IsRequired();

            });

            modelBuilder.Entity<VersionHistory>(tableBuilder =>
            {
                tableBuilder.ToTable(nameof(VersionHistory));

                // The version string itself is the key, so each version appears at most once.
                tableBuilder.HasKey(k => k.Version);
                tableBuilder.Property(q => q.Version)
                    .HasColumnName(nameof(VersionHistory.Version));

                tableBuilder.Property(q => q.DateOfVersionUpdate)
                    .HasColumnName(nameof(VersionHistory.DateOfVersionUpdate));

            });
        }

        /// <summary>
        /// Собираем модель данных
        /// </summary>
        public static void BuildModelForStatDb(this ModelBuilder modelBuilder)
        {
            // Only table names and keys are set for the statistics entities, and their columns
            // follow EF Core conventions. IdOfCollStatus here and IdAuthOperationHistory below
            // receive the GUID strings that the statistics repositories generate on insert.
            modelBuilder.Entity<ApiCallsStatus>().ToTable(nameof(ApiCallsStatus))
                .HasKey(q => q.IdOfCollStatus);
            
            modelBuilder.Entity<AuthOperationHistory>().ToTable(nameof(AuthOperationHistory))
                .HasKey(q => q.IdAuthOperationHistory);
            
            modelBuilder.Entity<CommonStatInfo>().ToTable(nameof(CommonStatInfo))
                .HasKey(q => q.IdCommonStatInfo);
            
            modelBuilder.Entity<ExceptionsStatInfo>().ToTable(nameof(ExceptionsStatInfo))
                .HasKey(q => q.IdExceptionInfo);
            
            modelBuilder.Entity<FcOperationResultHistory>().ToTable(nameof(FcOperationResultHistory))
                .HasKey(q => q.IdOfSuccessOperation);
            
            modelBuilder.Entity<CacheSetHistory>().ToTable(nameof(CacheSetHistory))
                .HasKey(q => q.CacheHistoryId);
            
            modelBuilder.Entity<UserAuthInfo>().ToTable(nameof(UserAuthInfo))
                .HasKey(q => q.Id);
        }
    }
}
