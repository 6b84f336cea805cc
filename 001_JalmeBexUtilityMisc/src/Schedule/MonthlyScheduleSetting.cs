/*
 * Builds a Task Scheduler monthly trigger that fires on the listed day numbers of the selected
 * months, from StartTime onward; DaysOfMonth {1, 15} with all months fires twice a month.
 */
namespace JalmeBex.Utility.Misc.Schedule
{
    using Microsoft.Win32.TaskScheduler;

    public class MonthlyScheduleSetting : ScheduleSetting
    {
        public override Trigger GetTrigger()
        {
            var trigger = new MonthlyTrigger
                              {
                                  StartBoundary = this.StartTime,
                                  DaysOfMonth = this.DaysOfMonth,
                                  MonthsOfYear = this.MonthsOfYear,
                              };

            // Both repetition values are required; with only one set, the trigger fires once per
            // scheduled day.
            if (this.RepetitionInterval != null && this.RepetitionDuration != null)
            {
                trigger.Repetition.Interval = this.RepetitionInterval.Value;
                trigger.Repetition.Duration = this.RepetitionDuration.Value;
            }
            return trigger;
        }

        public int[] DaysOfMonth { get; set; }

        public MonthsOfTheYear MonthsOfYear { get; set; }


    }
}
