/*
 * Describes one weekday's schedule for JSON: which day it is and the list of ranges that make up
 * that day. Ranges starts as an empty list, so a new instance serializes as "[]". Deserializing an
 * explicit JSON null replaces it with null.
 */
using System.Text.Json.Serialization;

namespace PriviTec;

public class ScheduleTemplateContract
{
    private DayOfWeek _dayOfWeek;
    private List<ScheduleRangeContract> _ranges = [];

    /// <summary>
    /// その日の曜日です。
    /// </summary>
    [JsonPropertyName("dayOfWeek")]
    public DayOfWeek DayOfWeek { get => _dayOfWeek; set => _dayOfWeek = value; }

    /// <summary>
    /// その日のスケジュールです。
    /// </summary>
    [JsonPropertyName("ranges")]
    public List<ScheduleRangeContract> Ranges { get => _ranges; set => _ranges = value; }
}
