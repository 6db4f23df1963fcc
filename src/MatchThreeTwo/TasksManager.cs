/*
 * Runs queued callbacks once the CounterByReferance they wait on reports finished. Tasks are
 * created through static methods that use the instance set in Awake, and go into one of two lists.
 * Update processes the main list once per frame and, unless OnlyLogic is set, first drains the
 * other list with ManagedUpdate. Finished tasks are set to null during a pass and removed
 * afterward by a backward sweep, so indices stay valid while tasks run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MatchThreeTwo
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
        /// Requires Awake to have run, since it writes through instance. A null counter makes the
        /// task ready immediately.
        /// </summary>
        public static Task CreateTask( bool forceMainThread, CounterByReferance counter = null)
        {
            Task t = new Task(  counter);
            if (forceMainThread)
            {
                instance.mainThreadTasks.Add(t);
            }
            else
            {
                instance.tasks.Add(t);
            }
            return t;
        }
        public static TimedTask CreateTimedTask(bool forceMainThread, float waitTime, CounterByReferance counter)
        {
            TimedTask t = new TimedTask(waitTime, counter);
            if (forceMainThread)
            {
                instance.mainThreadTasks.Add(t);
            }
            else
            {
                instance.tasks.Add(t);
            }
            return t;
        }


        public void Update()
        {
            if (!GameHandler.instance.OnlyLogic)
            {
                ManagedUpdate();
            }
            for (int i = 0; i < mainThreadTasks.Count; i++)
            {
                if (mainThreadTasks[i] != null)
                {
                    if (mainThreadTasks[i].IsFinish())
                    {
                        mainThreadTasks[i].Act();
                        if (mainThreadTasks[i].canRemove) mainThreadTasks[i] = null;
                    }
                }
            }

            for (int i = mainThreadTasks.Count - 1; i >= 0; i--)
            {
                if (mainThreadTasks[i] == null) mainThreadTasks.RemoveAt(i);
            }
        }


        public void ManagedUpdate()
        {
            bool update = true;
            // Repeats the pass whenever a task was removed, because its actions may have finished
            // counters that other tasks wait on, so ready chains complete in the same frame. Tasks
            // added during a pass are appended and reached by the same loop, which rereads Count.
            while (update)
            {
                update = false;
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
                                update = true;
                            }
                        }
                    }
                }

                for (int i = tasks.Count - 1; i >= 0; i--)
                {
                    if (tasks[i] == null) tasks.RemoveAt(i);
                }
            }
        }
    
}
    public class Task
    {
        public List<System.Action> actions = new List<System.Action>();
        public CounterByReferance counter;

        public bool canStart;
        public bool canRemove;

        public Task( CounterByReferance counter)
        {
            this.counter = counter;
            canStart = false;
            canRemove = false;
        }
        public void AddAction(System.Action action)
        {
            actions.Add(action);
        }
        public virtual void Act()
        {
            for (int i = 0; i < actions.Count; i++)
            {
                actions[i].Invoke();
            }
            canRemove = true;
        }
        /// <summary>
        /// Ready when there is no counter or the counter reports finished; the manager calls Act
        /// only after this is true.
        /// </summary>
        public virtual bool IsFinish()
        {
            return counter == null || counter.IsFinish();
        }
    }

    public class TimedTask : Task
    {
        float waitTime;
        public TimedTask( float waitTime, CounterByReferance counter) : base( counter)
        { 
            this.waitTime = waitTime;
        }
        /// <summary>
        /// Called only once IsFinish is true, so the wait starts after the counter finishes. Each
        /// call subtracts the frame time, and canRemove stays false until the wait runs out, so the
        /// manager keeps calling it. Example: waitTime 0.5 at 60 frames per second acts after about
        /// 30 calls. With OnlyLogic the wait is skipped.
        /// </summary>
        public override void Act()
        {
            if (GameHandler.instance.OnlyLogic)
            {
                base.Act();
                return;
            }

            waitTime -= Time.deltaTime;
            if (waitTime <= 0)
            {
                base.Act();
            }
        }
    }

}
