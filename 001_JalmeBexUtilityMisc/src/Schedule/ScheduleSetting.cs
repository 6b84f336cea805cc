/*
 * Base for the schedule kinds: it holds the task identity, the program to run with its arguments,
 * account details and timing, and each subclass turns the timing into its own Task Scheduler
 * trigger through GetTrigger.
 */
namespace JalmeBex.Utility.Misc.Schedule
{
    using System;
    using System.Runtime.CompilerServices;
    using Microsoft.Win32.TaskScheduler;

    public abstract class ScheduleSetting
    {
        protected ScheduleSetting()
        {
        }

        public abstract Trigger GetTrigger();

        public bool Enabled { get; set; }

        public string Folder { get; set; }

        public string TaskName { get; set; }

        public string Description { get; set; }

        public string ExecFilePath { get; set; }

        public string ExecArguments { get; set; }

        public string User { get; set; }

        public string Password { get; set; }

        public string Domain { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime? EndTime { get; set; }

        /// <summary>
        /// Subclasses use this only together with RepetitionDuration.
        /// </summary>
        public TimeSpan? RepetitionInterval { get; set; }

        public TimeSpan? RepetitionDuration { get; set; }

    }
}
