/*
 * Pairs a DepartmentType with a DocFlow number in read-only properties that only the constructor
 * sets.
 */
using ZalneTro.Abstractions.Abstract;

namespace EdoConverter.Models
{
    public class QueueItem
    {
        public DepartmentType DepartmentType { get; }
        public int DocFlow { get; }

        public QueueItem(DepartmentType departmentType, int docFlow)
        {
            DepartmentType = departmentType;
            DocFlow = docFlow;
        }
    }
}
