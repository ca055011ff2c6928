/*
 * Reads and writes HTTP cookies by name. The setters write a value and an expiry onto the
 * response's cookie collection. The getter reads from the request and returns an empty string when
 * the cookie is absent.
 */
using System;
using System.Web;

namespace cylaria.Core
{
    public class DataCookie
    {
        public const int DaysInWeek = 7;
        public const int DaysInMonth = 30;
        public const int DaysInYear = 365;

        /// <summary>
        /// Set cookie data.
        /// </summary>
        public static void SetCookie(HttpResponse response, string name, string val)
        {
            // The default expiry is seven days from the server's local time at the moment of the
            // call.
            SetCookie(response, name, val, DateTime.Now.AddDays(DaysInWeek));
        }

        public static void SetCookie(HttpResponse response, string name, string val, DateTime expiredate)
        {
            // Indexing the response collection by name creates the cookie if it is not already
            // there, so no null check is needed here.
            response.Cookies[name].Value = val;
            response.Cookies[name].Expires = expiredate;
        }

        public static string GetCookie(HttpRequest request, string name)
        {
            // The request collection returns null for a name the browser did not send, hence the
            // check below.
            HttpCookie ck = request.Cookies[name];

            if (ck != null)
                return ck.Value;
            else return "";
        }

        public static void ResetCookie(HttpResponse response, string name)
        {
            response.Cookies[name].Value = null;
            response.Cookies[name].Expires = DateTime.Now.AddDays(DaysInMonth);
        }
    }
}
