/*
 * Email message record that implements IConverted. It links to a doc flow by string id and holds
 * an integer DocType, a date and a short Converted value.
 */
using System;
using Db.Interfaces.Common;

namespace Db.Interfaces.Entities.MainDb.Common
{
    public class Emails : IConverted
    {
        public string Id { get; set; }

        public string MId { get; set; }

        public string DocFlowId { get; set; }

        public int DocType { get; set; }

        public DateTime DateOf { get; set; }

        public short Converted { get; set; }
    }
}
