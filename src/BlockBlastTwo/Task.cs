/*
 * Defines deferred work units. A Task runs its actions in order once its counter reports finished,
 * and a TimedTask further delays that run until a countdown expires.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{

	public class Task
	{
		public CounterByReferance counter;
		public bool canStart;
		public bool canRemove;

		public List<Action> actions = new List<Action>();

		public Task(CounterByReferance counter)
		{
			this.counter = counter;
			canStart = false;
			canRemove = false;
		}

		public void AddAction(Action action)
		{
			actions.Add(action);
		}

		public virtual void Act()
		{
			for (int i = 0; i < actions.Count; i++)
			{
				actions[i]();
			}

			canRemove = true;
		}

		public virtual bool IsFinish()
		{
			// A task without a counter is ready at once.
			if (counter == null)
				return true;
			else
				return counter.IsFinish();
		}
	}

	public class TimedTask : Task
	{
		float waitTime;
		public TimedTask(float waitTime, CounterByReferance counter) : base(counter)
		{
			this.waitTime = waitTime;
		}

		public override void Act()
		{
			if (GameHandler.instance.OnlyLogic)
			{
				base.Act();
				return;
			}
			// The countdown advances only when Act is called, which happens after IsFinish is
			// true, so the wait begins once the counter finishes. canRemove stays false until the
			// actions have run.
			waitTime -= Time.deltaTime;
			if (waitTime <= 0)
			{
				base.Act();
			}
		}
	}
}
