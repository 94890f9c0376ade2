/*
 * Holds the changeable state of one named session: its search inputs, paging counters, flags, a
 * settings reference and the lists of targets, results and logs. The constructor gives every
 * member a start value. SetData later swaps in whole result and log lists and stamps LastUpdate.
 */
using System;
using System.Collections.Generic;

namespace Obsalin
{
    public class AppSession
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string LastProcess { get; set; }
        public string SearchKeyword { get; set; }
        public string Category { get; set; }
        public int TargetLimit { get; set; }
        public bool IsDebug { get; set; }
        public bool IsLoadImage { get; set; }   // Allow/Block Image
        public int Page { get; set; }           // 1, 2, 3...
        public int ScrollKe { get; set; }       // 1, 2, 3...
        public bool IsProcessing { get; set; }  // Apakah sedang proses
        public bool IsStopScroll { get; set; }
        public AppSettings Settings { get; set; }
        public List<LeadTarget> Targets { get; set; }
        public List<Lead> Results { get; set; }
        public List<Log> Logs { get; set; }
        public List<string> ListIds { get; set; }
        public List<string> ListIdsStr { get; set; }
        public int JmlInsert { get; set; }
        public int JmlUpdate { get; set; }
        public int JmlIgnored { get; set; }
        public DateTime LastUpdate { get; set; }

        /// <summary>
        /// Strings start empty rather than null and lists start empty, so callers can read or add
        /// to them without null checks. TargetLimit defaults to 10.
        /// </summary>
        public AppSession(string code, string name, AppSettings cfg)
        {
            this.Code = code;
            this.Name = name;
            this.LastProcess = "";
            this.SearchKeyword = "";
            this.Category = "";
            this.TargetLimit = 10;
            this.IsDebug = false;
            this.IsLoadImage = false;
            this.Page = 1;
            this.ScrollKe = 1;
            this.IsProcessing = false;
            this.IsStopScroll = false;
            this.Settings = cfg;
            this.Targets = new List<LeadTarget>();
            this.Results = new List<Lead>();
            this.Logs = new List<Log>();
            this.ListIds = new List<string>();
            this.ListIdsStr = new List<string>();
            this.JmlInsert = 0;
            this.JmlUpdate = 0;
            this.JmlIgnored = 0;
            // LastUpdate is kept in UTC, and SetData refreshes it the same way.
            this.LastUpdate = DateTime.UtcNow;
        }

        /// <summary>
        /// The lists are stored by reference, not copied, so later changes the caller makes to them
        /// show up here, while the earlier lists are let go.
        /// </summary>
        public void SetData(List<Lead> results, List<Log> logs)
        {
            this.Results = results;
            this.Logs = logs;
            this.LastUpdate = DateTime.UtcNow;
        }
    }
}
