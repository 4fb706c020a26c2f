/*
 * Turns a UTC time into a Thai-local date label: seven hours are added, then th-TH formatting
 * applies.
 */
using System;
using System.Globalization;

namespace PriviTec
{
    /// <summary>
    /// รูปแบบวันที่สำหรับแสดงผล
    /// </summary>
    public static class DateTimeExtension
    {
        private static readonly CultureInfo CultureInfo = new CultureInfo("th-TH");

        /// <summary>
        /// วันที่ตามเวลาไทย (UTC+7) เช่น "จันทร์ 5 ม.ค. 69"
        /// </summary>
        public static string ToWorkScheduleDisplayFormat(this DateTime DateUTC)
        {
            // Replace drops the "วัน" prefix that th-TH puts on full day names, leaving just the
            // name.
            return DateUTC.AddHours(7).ToString("dddd d MMM yy", CultureInfo).Replace("วัน", "");
        }
    }
}
