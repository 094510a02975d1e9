/*
 * Holds pagination data: link strings, a total record count and a page count derived from them.
 * Also holds a page request with a lower bound of 1, and a log kind enum.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SyvoRa.Model
{
    public class PagingInfo
    {
        readonly int _pageSize;
        public PagingInfo()
        {
        }

        public PagingInfo(int totalCount, int pageSize)
        {
            TotalCount = totalCount;
            _pageSize = pageSize;
        }

        [Required]
        public string First { get; set; }

        [Required]
        public string Previous { get; set; }

        [Required]
        public string Next { get; set; }

        [Required]
        public string Last { get; set; }

        /// <summary>
        /// Total pages
        /// </summary>
        [Required]
        public int Pages
        {
            // Rounds up in decimal, so 45 records at page size 20 gives 2.25, which becomes 3. A
            // page size of 0, as left by the parameterless constructor, throws
            // DivideByZeroException. Results above 32767 overflow Convert.ToInt16.
            get { return Convert.ToInt16(Math.Ceiling((decimal)TotalCount / (decimal)_pageSize)); }
        }

        /// <summary>
        /// Total records
        /// </summary>
        [Required]
        public int TotalCount { get; set; }
    }

    public class PagingReq
    {
        [Range(1, Int32.MaxValue)]
        public int Page { get; set; }
    }

    public enum LogType
    {
        HandledError,
        RequestInformation,
        Error
    }
}
