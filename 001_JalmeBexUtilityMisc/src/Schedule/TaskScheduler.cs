/*
 * Wraps a connection to the Windows Task Scheduler that is opened in the constructor and released
 * by Dispose, and offers methods to create, replace, enable or disable, run, stop, look up and
 * delete tasks. Folder-based methods resolve their folder through GetFolder, which maps a null or
 * empty path to the root folder. Path-based methods look the task up directly on the service. A
 * ScheduleSetting supplies the trigger, program path, arguments, credentials and optional end time
 * used when registering a task.
 */
using System;
using Microsoft.Win32.TaskScheduler;
using Microsoft.Win32;

namespace JalmeBex.Utility.Misc.Schedule
{
    /// <summary>
    /// 调度任务服务类
    /// </summary>
    public class TaskScheduler : IDisposable
    {
        private TaskService taskSvc;

        public TaskScheduler()
        {
            taskSvc = new TaskService();
        }

        public TaskScheduler(string targetServer)
        {
            taskSvc = new TaskService(targetServer);
        }

        public TaskScheduler(string domain, string userName, string password)
        {
            if (string.IsNullOrEmpty(domain))
            {
                // Only this overload defaults an empty domain to "localhost"; the forceV1 overload
                // passes the domain through unchanged.
                domain = "localhost";
            }
            // The first argument, the target server, is empty in both credential overloads.
            taskSvc = new TaskService("", userName, domain, password);
        }

        public TaskScheduler(string domain, string userName, string password, bool forceV1)
        {
            taskSvc = new TaskService("", userName, domain, password, forceV1);
        }

        public TaskService TaskService
        {
            get { return taskSvc; }
        }

        /// <summary>
        /// 创建调度任务
        /// </summary>
        public void RegisterScheduleTask(ScheduleSetting setting)
        {
            TaskDefinition tskDef = taskSvc.NewTask();
            tskDef.RegistrationInfo.Description = setting.Description;
            // 添加时间触发器
            tskDef.Triggers.Add(setting.GetTrigger());
            // 添加运行动作
            if (!System.IO.File.Exists(setting.ExecFilePath))
            {
                // This check runs before anything is registered, so a missing program leaves no
                // task behind.
                throw new ArgumentException("指定运行程序不存在：" + setting.ExecFilePath);
            }
            // The program's own directory becomes its working directory, e.g. C:\Jobs\run.exe
            // starts in C:\Jobs.
            ExecAction action = new ExecAction(setting.ExecFilePath, setting.ExecArguments, System.IO.Path.GetDirectoryName(setting.ExecFilePath));
            tskDef.Actions.Add(action);
            tskDef.Settings.Enabled = setting.Enabled;

            if (setting.EndTime != null)
            {
                // The run-time limit is the span from StartTime to EndTime, e.g. start 08:00 and
                // end 10:30 give a limit of 2 h 30 min; without an EndTime the definition's
                // default limit is kept.
                tskDef.Settings.ExecutionTimeLimit = setting.EndTime.Value - setting.StartTime;
            }

            TaskFolder taskFolder = GetFolder(setting.Folder);
            // CreateOrUpdate overwrites a task of the same name, and the task is stored to run as
            // setting.User with the given password.
            taskFolder.RegisterTaskDefinition(setting.TaskName, tskDef, TaskCreation.CreateOrUpdate, setting.User, setting.Password, TaskLogonType.Password, null);
        }

        /// <summary>
        /// 立即执行任务
        /// </summary>
        public bool RunTaskNow(string taskPath)
        {
            Task task = taskSvc.GetTask(taskPath);
            if (task == null)
            {
                throw new ArgumentException("给定任务路径不存在：" + taskPath);
            }
            RunningTask runningTask = task.Run();
            // True only if the instance is reported as running right after start; a task that ends
            // at once or has not yet started yields false.
            return runningTask.State == TaskState.Running;
        }

        /// <summary>
        /// 删除调度任务
        /// </summary>
        public void DeleteScheduleTask(string taskFolder, string taskName)
        {
            TaskFolder folder = GetFolder(taskFolder);
            if (folder == null)
            {
                throw new ArgumentException("给定任务目录不存在：" + taskFolder);
            }
            folder.DeleteTask(taskName);
        }


        /// <summary>
        /// 更新(先删除，后重建)调度任务
        /// </summary>
        public void UpdateScheduleTask(ScheduleSetting setting)
        {
            TaskFolder folder = GetFolder(setting.Folder);
            if (folder == null)
            {
                throw new ArgumentException("给定任务目录不存在：" + setting.Folder);
            }
            // Because the old task is deleted first, a failure in RegisterScheduleTask, such as a
            // missing program, leaves no task under that name.
            folder.DeleteTask(setting.TaskName);
            RegisterScheduleTask(setting);
        }

        /// <summary>
        /// 激活或者挂起任务
        /// 对于调度任务，程序执行失败的话，任务将会被禁用
        /// 所以脚本程序中要注意使用try catch来处理执行
        /// </summary>
        /// <param name="taskFolder">任务所在目录</param>
        /// <param name="taskName">任务名称</param>
        /// <param name="active">任务的激活状态</param>
        public void ActivateTask(string taskFolder, string taskName, bool active)
        {
            TaskFolder folder = GetFolder(taskFolder);
            if (folder == null)
            {
                throw new ArgumentException("给定任务目录不存在：" + taskFolder);
            }

            Task task = folder.Tasks[taskName];
            if (task == null)
            {
                throw new ArgumentException("给定任务路径不存在：" + taskName);
            }
            task.Enabled = active;

            try
            {
                // The definition is re-registered under the same name so the changed enabled state
                // is stored, and any failure is wrapped together with the task name.
                folder.RegisterTaskDefinition(taskName, task.Definition);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("更新任务状态失败：" + taskName, ex);
            }
        }

        /// <summary>
        /// 停止指定的任务
        /// </summary>
        public void TerminateTask(string taskPath)
        {
            Task task = taskSvc.GetTask(taskPath);
            if (task == null)
            {
                throw new ArgumentException("给定任务路径不存在：" + taskPath);
            }
            task.Stop();
        }

        /// <summary>
        /// 得到指定任务（可用于获取任务执行状态）
        /// </summary>
        public Task GetTask(string taskPath)
        {
            return taskSvc.GetTask(taskPath);
        }

        /// <summary>
        /// 判断指定名称的任务是否存在
        /// </summary>
        public bool IsTaskExist(string taskPath)
        {
            return taskSvc.GetTask(taskPath) != null;
        }

        private TaskFolder GetFolder(string folderPath)
        {
            if (string.IsNullOrEmpty(folderPath))
            {
                // A null or empty folder path means the root folder, so settings without a folder
                // register their tasks there.
                return taskSvc.RootFolder;
            }
            else
            {
                return taskSvc.GetFolder(folderPath);
            }
        }

        #region IDisposable 成员

        private bool isDisposed;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls release the TaskService only once.
            if (!isDisposed)
            {
                isDisposed = true;
                if (taskSvc != null)
                {
                    taskSvc.Dispose();
                }
            }
        }

        #endregion
    }
}
