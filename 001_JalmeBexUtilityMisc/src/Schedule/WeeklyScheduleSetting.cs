/*
 * Builds a Task Scheduler weekly trigger that fires on the chosen weekdays every WeeksInterval
 * weeks from StartTime; DaysOfWeek Monday and Friday with WeeksInterval 2 fires on both days every
 * second week.
 */
namespace JalmeBex.Utility.Misc.Schedule
{
    using Microsoft.Win32.TaskScheduler;

    public class WeeklyScheduleSetting : ScheduleSetting
    {
        public override Trigger GetTrigger()
        {
            var trigger = new WeeklyTrigger
                              {
                                  StartBoundary = this.StartTime,
                                  DaysOfWeek = this.DaysOfWeek,
                                  WeeksInterval = this.WeeksInterval
                              };

            // Repetition within each firing day needs both the interval and the duration set.
            if (this.RepetitionInterval != null && this.RepetitionDuration != null)
            {
                trigger.Repetition.Interval = this.RepetitionInterval.Value;
                trigger.Repetition.Duration = this.RepetitionDuration.Value;
            }
            return trigger;
        }

        public DaysOfTheWeek DaysOfWeek { get; set; }

        public short WeeksInterval { get; set; }

    }
}
