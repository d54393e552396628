/*
 * Posts optional form values to a URL and turns the JSON reply into a typed result; it also
 * defines plain school and campus data classes. SendObject reads the body as a Response<T>
 * envelope and returns its Object only when the HTTP status is 200 and the envelope StatusCode is
 * 0.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http;
using System.Web;
using System.Net;
using System.Web.Script.Serialization;

namespace SchoolAttendance
{
    public class HTTPWork
    {

        public static async Task<T> SendObject<T>(string URL, Dictionary<string, string> values = null)
        {
            try
            {
                FormUrlEncodedContent content = null;
                // With null values the content stays null, so PostAsync sends the request without
                // a body.
                if (values != null)
                    content = new FormUrlEncodedContent(values);
                HttpClient client = new HttpClient();

                var response = await client.PostAsync(URL, content);
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    // JavaScriptSerializer maps the JSON fields StatusCode, ErrorMessage and
                    // Object onto Response<T> by property name.
                    Response<T> serverResponse = new JavaScriptSerializer().Deserialize<Response<T>>(responseString);
                    if (serverResponse.StatusCode == 0)
                    {
                        return serverResponse.Object;
                    }
                }
            }
            catch (Exception)
            {

            }

            // Exceptions, a non-200 status and a non-zero envelope code all end here, so a caller
            // cannot tell a failure from a real default value such as null or 0.
            return default(T);
        }
    }


    #region class
    public class SchoolCampusViewModel
    {
        public List<School> Schools { get; set; }

        public List<Campus> Campus { get; set; }
    }


    public class School
    {
        public int SchoolID { get; set; }
        public string Name { get; set; }
    }

    public class Campus
    {
        public int SchoolID { get; set; }
        public string Name { get; set; }
        public int CampusID { get; set; }
        public TimeSpan SchoolStartTime { get; set; }
        public TimeSpan SchoolEndTime { get; set; }
        public bool isWholeCampusTime { get; set; }
    }
    #endregion
}
