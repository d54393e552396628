/*
 * Fixed numeric codes 1 to 3 for students, staff and teachers.
 */
namespace SchoolAttendance
{
    public enum AttendanceType
    {
        Student = 1,
        Staff = 2,
        Teacher = 3
    }
}
