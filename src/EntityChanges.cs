/*
 * Describes one row change: table, campus, serialized changes and condition, and a state whose
 * values are distinct bit flags.
 */
namespace SchoolAttendance
{
    public enum EntityState
    {
        Detached = 1,
        Unchanged = 2,
        Added = 4,
        Deleted = 8,
        Modified = 16
    }
    public class EntityChanges
    {
        public long Id { get; set; }
        public string TableName { get; set; }
        public int  campusId { get; set; }
        public string Changes { get; set; }
        public string Condition { get; set; }
        public EntityState State { get; set; }
    }
}
