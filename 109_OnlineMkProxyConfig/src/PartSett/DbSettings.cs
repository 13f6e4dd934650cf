/*
 * Locates the local database file. The directory is taken from the process's current directory
 * once, at construction, and the file name defaults to localCache.db.
 */
using System;
using OnlineMkProxy.Config.Interfaces.PartSett;

namespace OnlineMkProxy.Config.PartSett
{
    public class DbSettings : IDbSettings
    {
        public DbSettings()
        {
            PathToDirOfDb = Environment.CurrentDirectory;
        }
        public string PathToDirOfDb { get; set; }
        public string NameOfDb { get; set; } = "localCache.db";
        public override string ToString()
        {
            return this.GetAllMembersInString();
        }
    }
}
