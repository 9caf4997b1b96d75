/*
 * Records one request per instance: mall, user and level, URI, method, headers as one string,
 * status code, date and time as integers, and duration.
 */
using Newtonsoft.Json;
using System;

namespace Models
{
    public class Apollo_App_UserLog
    {
        public string MallCode { get; set; }
        public string Username { get; set; }
        public byte UserLevel { get; set; }
        public string Uri { get; set; }
        public string Method { get; set; }
        public string Headers { get; set; }
        public short StatusCode { get; set; }
        public int Date { get; set; }
        public short Time { get; set; }
        public long Duration { get; set; }
    }

}
