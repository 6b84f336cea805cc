/*
 * Turns the shared schedule settings into a Task Scheduler daily trigger that first fires at
 * StartTime and recurs every DaysInterval days; for example, 2 means every other day.
 */
namespace JalmeBex.Utility.Misc.Schedule
{
    using Microsoft.Win32.TaskScheduler;

    public class DailyScheduleSetting : ScheduleSetting
    {
        public override Trigger GetTrigger()
        {
            var trigger = new DailyTrigger
                              {
                                  StartBoundary = this.StartTime,
                                  DaysInterval = this.DaysInterval
                              };

            // Repetition is applied only when both interval and duration are set; either one alone
            // is ignored.
            if (this.RepetitionInterval != null && this.RepetitionDuration != null)
            {
                trigger.Repetition.Interval = this.RepetitionInterval.Value;
                trigger.Repetition.Duration = this.RepetitionDuration.Value;
            }
            return trigger;
        }

        public short DaysInterval { get; set; }

    }
}
