/*
 * Builds a Task Scheduler trigger that fires on the chosen weekdays of the chosen weeks in the
 * chosen months, starting from StartTime; for example, Monday with the first week and all months
 * fires on each month's first Monday.
 */
namespace JalmeBex.Utility.Misc.Schedule
{
    using Microsoft.Win32.TaskScheduler;

    public class MonthlyDOWScheduleSetting : ScheduleSetting
    {
        public override Trigger GetTrigger()
        {
            var trigger = new MonthlyDOWTrigger
                              {
                                  StartBoundary = this.StartTime,
                                  DaysOfWeek = this.DaysOfWeek,
                                  WeeksOfMonth = this.WeeksOfMonth,
                                  MonthsOfYear = this.MonthsOfYear
                              };

            // Within each firing, the task repeats every RepetitionInterval until
            // RepetitionDuration has passed, but only if both are set.
            if (this.RepetitionInterval != null && this.RepetitionDuration != null)
            {
                trigger.Repetition.Interval = this.RepetitionInterval.Value;
                trigger.Repetition.Duration = this.RepetitionDuration.Value;
            }
            return trigger;
        }

        public DaysOfTheWeek DaysOfWeek { get; set; }

        public MonthsOfTheYear MonthsOfYear { get; set; }


        public WhichWeek WeeksOfMonth { get; set; }
    }
}
