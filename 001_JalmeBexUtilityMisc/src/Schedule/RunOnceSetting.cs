/*
 * Builds a time trigger that fires once at StartTime and, when both repetition values are set,
 * reruns on that interval for the duration; for example, 15 minutes for one hour reruns every
 * quarter hour within that hour.
 */
namespace JalmeBex.Utility.Misc.Schedule
{
    using Microsoft.Win32.TaskScheduler;

    public class RunOnceSetting : ScheduleSetting
    {
        public override Trigger GetTrigger()
        {

            var trigger = new TimeTrigger
                              {
                                  StartBoundary = this.StartTime
                              };

            if (this.RepetitionInterval != null && this.RepetitionDuration != null)
            {
                trigger.Repetition.Interval = this.RepetitionInterval.Value;
                trigger.Repetition.Duration = this.RepetitionDuration.Value;
            }
            return trigger;
        }
    }
}
