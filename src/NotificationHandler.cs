/*
 * Schedules local reminder notifications through the UTNotifications manager. Each is titled with
 * ProjectSelector's product name, so ProjectSelector.instance must already be set when Awake runs.
 */
using UnityEngine;
using UTNotifications;


public class NotificationHandler : MonoBehaviour
{
    public static NotificationHandler instance;

    private void Awake()
    {
        instance = this;

        // The manager is initialized before anything is scheduled, and then a reminder is queued
        // 86400 seconds ahead.
        Manager.Instance.Initialize(false);
        Manager.Instance.ScheduleNotification(
        delayTimeSeconds: 60 * 60 * 24, //after 1 day
        title: ProjectSelector.instance.ProductName,
        text: "Come back and play exciting levels?",
        badgeCount: 1
        );
    }

    public void OnDailyRewardClaimed()
    {
        Manager.Instance.ScheduleNotification(
         delayTimeSeconds: 60 * 60 * 24, //after 1 day
         title: ProjectSelector.instance.ProductName,
         text: "Daily Prize is ready, come and claim it",
         badgeCount: 1
         );
    }

    /// <summary>
    /// Queues the same reminder 120 seconds ahead, with a badge count of 2.
    /// </summary>
    public void TEST()
    {
        Manager.Instance.ScheduleNotification(
     delayTimeSeconds: 1 * 2 * 60,
     title: ProjectSelector.instance.ProductName,
     text: "Come back and play exciting levels?",
     badgeCount: 2
     );
    }
}
