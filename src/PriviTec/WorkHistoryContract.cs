/*
 * Holds one day of work history: a display date, two UTC timestamps and the check-in/check-out
 * logs. From the logs it derives the check-in time, the check-out time and the span between them.
 * Both DateTime fields default to DateTime.UtcNow, taken when the instance is created.
 */
using System.Text.Json.Serialization;

namespace PriviTec
{
    public class WorkHistoryContract
    {
        private string? _dateDisplay = null;
        private DateTime _dateUTC = DateTime.UtcNow;
        private DateTime _dateUTC_TH = DateTime.UtcNow;
        private List<WorkHistoryLogContract> _logs = [];

        /// <summary>
        /// 表示日です。「4月18日(火)」です。
        /// </summary>
        [JsonPropertyName("dateDisplay")]
        public string? DateDisplay { get => _dateDisplay; set => _dateDisplay = value; }

        /// <summary>
        /// 表示用の日付です。「00:00:00」です。
        /// </summary>
        [JsonPropertyName("dateUTC")]
        public DateTime DateUTC { get => _dateUTC; set => _dateUTC = value; }

        /// <summary>
        /// Has no comment of its own. Like DateUTC, it defaults to the creation time in UTC.
        /// </summary>
        [JsonPropertyName("dateUTC_TH")]
        public DateTime DateUTC_TH { get => _dateUTC_TH; set => _dateUTC_TH = value; }

        [JsonPropertyName("logs")]
        public List<WorkHistoryLogContract> Logs { get => _logs; set => _logs = value; }

        /// <summary>
        /// Worked example: a check-in at 09:00 and a check-out at 17:30 give 8:30:00. With no logs,
        /// both sides fall back to separate UtcNow reads, so the result is close to zero.
        /// </summary>
        public TimeSpan TimeSpan
        {
            get
            {
                return CheckOutTime.Subtract(CheckInTime);
            }
        }

        public DateTime CheckOutTime
        {
            get
            {
                // Takes the first non-check-in log in list order, without sorting. With no such
                // log, the day counts as still open until now.
                var checkOutModel = Logs.FirstOrDefault(x => x.IsCheckIn == false);
                return (checkOutModel != null ? checkOutModel.LogDateTime : DateTime.UtcNow);
            }
        }

        public DateTime CheckInTime
        {
            get
            {
                // Sorts by LogDateTime first, so the earliest check-in wins no matter how Logs is
                // ordered. With none, it falls back to the current UTC time.
                var childModel = Logs.OrderBy(x => x.LogDateTime);
                var checkInModel = childModel.FirstOrDefault(x => x.IsCheckIn == true);
                return (checkInModel != null ? checkInModel.LogDateTime : DateTime.UtcNow);
            }
        }
    }
}
