// Stand-in for the central ClientService web server: a small HttpListener program on
// http://localhost:5080/ that answers the six calls SchoolAttendance makes, each wrapped in
// Response<T> and serialized by JavaScriptSerializer. Its users, schools, campuses and changes come
// from the data file named on its command line (data.json here), read at start. It prints each call;
// a GET on a path that the program posts to lists what that path has kept.
// Usage: mono ClientService.exe <data file>
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;

namespace ClientServiceStandIn
{
    class Program
    {
        static readonly JavaScriptSerializer json = new JavaScriptSerializer();
        static readonly Dictionary<string, int> States = new Dictionary<string, int> { { "Added", 4 }, { "Deleted", 8 }, { "Modified", 16 } };
        static Dictionary<string, object> data;
        static readonly Dictionary<string, List<Dictionary<string, string>>> kept = new Dictionary<string, List<Dictionary<string, string>>>
        {
            { "ClientService/StudentAttendanceService", new List<Dictionary<string, string>>() },
            { "School/DeviceRegistration", new List<Dictionary<string, string>>() }
        };

        static void Main(string[] args)
        {
            string prefix = "http://localhost:5080/";
            data = json.Deserialize<Dictionary<string, object>>(File.ReadAllText(args[0]));
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("ClientService stand-in on " + prefix);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Serve(context);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }

        static void Serve(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath.Trim('/');
            NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
            Dictionary<string, string> values = form.AllKeys.Where(k => k != null).ToDictionary(k => k, k => form[k]);
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + context.Request.HttpMethod + " " + path + " " + json.Serialize(values));
            object answer;
            try
            {
                answer = context.Request.HttpMethod == "GET" && kept.ContainsKey(path) ? kept[path] : Answer(path, values);
            }
            catch (Exception ex)
            {
                answer = new { StatusCode = 1, ErrorMessage = ex.Message };
            }
            byte[] body = Encoding.UTF8.GetBytes(json.Serialize(answer));
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        static List<Dictionary<string, object>> List(string name)
        {
            return ((IEnumerable)data[name]).Cast<Dictionary<string, object>>().ToList();
        }

        static object Answer(string path, Dictionary<string, string> values)
        {
            List<Dictionary<string, object>> changes = List("Changes");
            switch (path)
            {
                case "ClientService/Login":
                    Dictionary<string, object> user = List("Users").FirstOrDefault(u => (string)u["UserName"] == values["UserName"] && (string)u["Password"] == values["Password"]);
                    if (user == null)
                        return new { StatusCode = 1, ErrorMessage = "The user name or the password is wrong." };
                    List<Dictionary<string, object>> campuses = List("Campuses").Where(c => ((IEnumerable)user["CampusIDs"]).Cast<object>().Contains(c["CampusID"])).ToList();
                    return Ok(new { Schools = List("Schools").Where(s => campuses.Any(c => c["SchoolID"].Equals(s["SchoolID"]))), Campus = campuses });
                case "ClientService/GetServerDate":
                    return Ok(DateTime.Now);
                case "ClientService/GetLastSynchronizationID":
                    return Ok(changes.Select(c => Convert.ToInt64(c["Id"])).DefaultIfEmpty(0).Max());
                case "ClientService/getServerChanges":
                    return Ok(changes.Where(c => c["campusId"].ToString() == values["CampusId"] && Convert.ToInt64(c["Id"]) > long.Parse(values["LastModificationId"]))
                        .OrderBy(c => Convert.ToInt64(c["Id"]))
                        .Select(c => new
                        {
                            Id = c["Id"],
                            TableName = c["TableName"],
                            campusId = c["campusId"],
                            Changes = c.ContainsKey("Changes") ? json.Serialize(c["Changes"]) : null,
                            Condition = c.ContainsKey("Condition") ? json.Serialize(c["Condition"]) : null,
                            State = States[(string)c["State"]]
                        }));
                case "ClientService/StudentAttendanceService":
                    long number;
                    kept[path].Add(values);
                    return Ok(long.TryParse(values["attendance.Id"], out number) && long.TryParse(values["attendance.CampusID"], out number));
                case "School/DeviceRegistration":
                    kept[path].Add(values);
                    return Ok(true);
            }
            throw new ArgumentException("No such call: " + path);
        }

        static object Ok(object value)
        {
            return new { StatusCode = 0, ErrorMessage = (string)null, Object = value };
        }
    }
}
