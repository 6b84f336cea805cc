using System;
using JalmeBex.Utility.Misc.Schedule;
using Microsoft.Win32.TaskScheduler;
using Xunit;

namespace JalmeBex.Utility.Misc.Tests
{
    public class ScheduleTests
    {
        private static readonly DateTime Start = new DateTime(2026, 1, 5, 8, 30, 0);

        [Fact]
        public void EachSettingBuildsItsTrigger()
        {
            var daily = (DailyTrigger)new DailyScheduleSetting { StartTime = Start, DaysInterval = 2 }.GetTrigger();
            Assert.Equal(Start, daily.StartBoundary);
            Assert.Equal(2, daily.DaysInterval);

            var weekly = (WeeklyTrigger)new WeeklyScheduleSetting { StartTime = Start, DaysOfWeek = DaysOfTheWeek.Monday | DaysOfTheWeek.Friday, WeeksInterval = 2 }.GetTrigger();
            Assert.Equal(DaysOfTheWeek.Monday | DaysOfTheWeek.Friday, weekly.DaysOfWeek);
            Assert.Equal(2, weekly.WeeksInterval);

            var monthly = (MonthlyTrigger)new MonthlyScheduleSetting { StartTime = Start, DaysOfMonth = new[] { 1, 15 }, MonthsOfYear = MonthsOfTheYear.January }.GetTrigger();
            Assert.Equal(new[] { 1, 15 }, monthly.DaysOfMonth);
            Assert.Equal(MonthsOfTheYear.January, monthly.MonthsOfYear);

            var dow = (MonthlyDOWTrigger)new MonthlyDOWScheduleSetting { StartTime = Start, DaysOfWeek = DaysOfTheWeek.Sunday, WeeksOfMonth = WhichWeek.SecondWeek, MonthsOfYear = MonthsOfTheYear.AllMonths }.GetTrigger();
            Assert.Equal(DaysOfTheWeek.Sunday, dow.DaysOfWeek);
            Assert.Equal(WhichWeek.SecondWeek, dow.WeeksOfMonth);

            var once = (TimeTrigger)new RunOnceSetting { StartTime = Start }.GetTrigger();
            Assert.Equal(Start, once.StartBoundary);
        }

        [Fact]
        public void RepetitionIsSetOnlyWithBothIntervalAndDuration()
        {
            var both = new RunOnceSetting { StartTime = Start, RepetitionInterval = TimeSpan.FromMinutes(10), RepetitionDuration = TimeSpan.FromHours(1) }.GetTrigger();
            Assert.Equal(TimeSpan.FromMinutes(10), both.Repetition.Interval);
            Assert.Equal(TimeSpan.FromHours(1), both.Repetition.Duration);

            var intervalOnly = new DailyScheduleSetting { StartTime = Start, DaysInterval = 1, RepetitionInterval = TimeSpan.FromMinutes(10) }.GetTrigger();
            Assert.Equal(TimeSpan.Zero, intervalOnly.Repetition.Interval);
            Assert.Equal(TimeSpan.Zero, intervalOnly.Repetition.Duration);
        }
    }
}
