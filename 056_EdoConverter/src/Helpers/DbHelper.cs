/*
 * Saves converted-state changes with Entity Framework Core while keeping the shared context's
 * change tracker short-lived. Each method first clears the tracker, so anything tracked before the
 * call is dropped. It then marks the given entities Modified, so every mapped column is written,
 * not only the changed ones. After the save it detaches them again. ConverterDataService uses
 * these helpers for every state update.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


using Db.Interfaces.Common;

using EdoConverter.Models;

using Microsoft.EntityFrameworkCore;

using ZalneTro.Abstractions;

namespace EdoConverter.Helpers
{
    public static class DbHelper
    {
        public static async Task SaveEntitiesAsync<T>(this DbContext context, IEnumerable<T> entities) where T : class, IConverted
        {
            // After this clear, every passed entity is Detached, so each one lands in
            // attachedEntities and is detached after the save.
            context.ChangeTracker.Clear();

            var attachedEntities = new List<T>();

            context.ChangeTracker.AutoDetectChangesEnabled = false;
            foreach (var entity in entities)
            {
                if (context.Entry(entity).State == EntityState.Detached)
                {
                    attachedEntities.Add(entity);
                }
                // Setting the state on a detached entry starts tracking it as Modified, which
                // makes the update write all of its columns.
                context.Entry(entity).State = EntityState.Modified;
            }
            context.Set<T>().AttachRange(attachedEntities);
            await context.SaveChangesAsync();
            context.ChangeTracker.AutoDetectChangesEnabled = true;

            foreach (var entity in attachedEntities)
            {
                context.Entry(entity).State = EntityState.Detached;
            }
        }

        public static async Task SaveEntityAsync<T>(this DbContext context, T entity) where T : class, IConverted
        {
            // Clearing first avoids a conflict with another tracked instance that has the same
            // key.
            context.ChangeTracker.Clear();
            if (context.Entry(entity).State == EntityState.Detached)
            {
                context.Set<T>().Attach(entity);
            }
            context.Entry(entity).State = EntityState.Modified;
            context.ChangeTracker.AutoDetectChangesEnabled = false;
            await context.SaveChangesAsync();
            // Leaves nothing tracked, so the next query reads fresh rows.
            context.ChangeTracker.Clear();
        }
    }
}
