/*
 * Runs queued tasks from Update. Each frame, every task whose IsFinish is true gets Act, and tasks
 * that then set canRemove are dropped; each list is walked in creation order. Tasks created with
 * forceMainThread go to a list processed every frame. The others are processed by ManagedUpdate,
 * which Update calls only when GameHandler is not in OnlyLogic mode.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
    public class TasksManager : MonoBehaviour
    {
        public static TasksManager instance;


        List<Task> tasks = new List<Task>();
        List<Task> mainThreadTasks = new List<Task>();

        void Awake()
        {
            instance = this;
        }



        /// <summary>
        /// Requires the scene instance to exist. The returned task is already queued, so its
        /// actions must be added before the next Update processes it.
        /// </summary>
        public static Task CreateTask(bool forceMainThread = false, CounterByReferance counter = null)
        {
            Task task = new Task(counter);

            if (forceMainThread)
            {
                instance.mainThreadTasks.Add(task);
            }
            else
            {
                instance.tasks.Add(task);
            }

            return task;
        }

        public static TimedTask CreateTimedTask(bool forceMainThread, float waitTime, CounterByReferance counter = null)
        {
            TimedTask task = new TimedTask(waitTime, counter);

            if (forceMainThread)
            {
                instance.mainThreadTasks.Add(task);
            }
            else
            {
                instance.tasks.Add(task);
            }

            return task;
        }

        public void Update()
        {

            if (!GameHandler.instance.OnlyLogic)
            {
                ManagedUpdate();
            }

            // Count is re-read on each pass, so a task created by an action runs in the same frame
            // if its counter is already done. Removed entries are set to null rather than deleted,
            // which keeps this pass's indices valid; the backward loop then compacts the list.
            for (int i = 0; i < mainThreadTasks.Count; i++)
            {

                if (mainThreadTasks[i] != null)
                {
                    if (mainThreadTasks[i].IsFinish())
                    {
                        mainThreadTasks[i].Act();

                        if (mainThreadTasks[i].canRemove)
                        {
                            mainThreadTasks[i] = null;
                        }
                    }
                }
            }

            for (int i = mainThreadTasks.Count - 1; i >= 0; i--)
            {

                if (mainThreadTasks[i] == null)
                {
                    mainThreadTasks.RemoveAt(i);
                }
            }
        }

        public void ManagedUpdate()
        {

            for (int i = 0; i < tasks.Count; i++)
            {

                if (tasks[i] != null)
                {
                    if (tasks[i].IsFinish())
                    {
                        tasks[i].Act();

                        if (tasks[i].canRemove)
                        {
                            tasks[i] = null;
                        }
                    }
                }
            }

            for (int i = tasks.Count - 1; i >= 0; i--)
            {

                if (tasks[i] == null)
                {
                    tasks.RemoveAt(i);
                }
            }
        }
    }
}
