/*
 * Envelope that SendObject deserializes; a StatusCode of 0 means Object holds the result.
 */
using System;

namespace SchoolAttendance
{
    public class Response<T>
    {
        public int StatusCode { get; set; }
        public string ErrorMessage { get; set; }
        public T Object { get; set; }
    }
}
