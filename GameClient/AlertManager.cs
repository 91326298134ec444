/*
 * Schedules timed and conditional alerts. Static Register calls build an AlertEvent or
 * ConditionalEvent, stamp it with an id from one shared counter, and queue it on a singleton
 * component that is created on first use. A coroutine started in Start polls every 0.1 s. It fires
 * the earliest timed event once ServerTime.Now reaches its EventTime, and it fires the head
 * conditional event once its condition returns true. Firing removes the record, shows DisplayText
 * as a push alert when it is not empty, and then calls the callback with the stored Args. The
 * returned ids let callers fire an event early or cancel it.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using TorlaNex.AppUtilities;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;

public class AlertManager : MonoBehaviour
{
    #region Variables

    /// <summary>
    /// The GameObject that hosts the singleton; ins sets it when it first finds or creates that
    /// object.
    /// </summary>
    public static GameObject rootObject;
    public static AlertManager _singleton;
    #endregion

    #region Raw Data Variables

    /// <summary>
    /// Kept sorted by EventTime, earliest first, because SortEventQueue runs after every add. The
    /// update loop therefore only ever needs to check index 0.
    /// </summary>
    private List<AlertEvent> EventQueue = new List<AlertEvent>();
    /// <summary>
    /// Not sorted. Only the head's condition is polled, so a later entry whose condition is already
    /// true waits until every entry ahead of it fires or is cancelled.
    /// </summary>
    private List<ConditionalEvent> ConditionalEventQueue = new List<ConditionalEvent>();
    /// <summary>
    /// Pre-incremented by EventIdGen, so the first id handed out is 1. Both queues draw from this
    /// counter, so a given id matches an entry in at most one queue.
    /// </summary>
    private int _eventIdGen = 0;
    #endregion

    #region API Functions

    /// <summary>
    /// Passes String.Empty as the text, so no push alert is shown and the loop waits only 0.1 s
    /// after the event fires.
    /// </summary>
    public static int RegisterConditionalEvent(AlertEventCondition condition, Action<object[]> callbackFunction = null, params object[] args)
    {
        return RegisterConditionalEvent(condition, String.Empty, callbackFunction, args);
    }

    public static int RegisterConditionalEvent(AlertEventCondition condition, string displayText, Action<object[]> callbackFunction = null, params object[] args)
    {
        ConditionalEvent data = new ConditionalEvent();
        data.Condition = condition;
        data.DisplayText = displayText;
        data.EventCallback = callbackFunction;
        data.Args = args;
        // Reading ins creates the manager if it does not exist yet. The returned id is what
        // TriggerEvent and CancelEvent expect.
        return ins.QueueEvent(data);
    }

    public static int RegisterEvent(float delayInSeconds, Action<object[]> callbackFunction = null, params object[] args)
    {
        // The delay counts from server time, not the device clock. With ServerTime.Now at T, a
        // delay of 5 gives T+5 s. A zero or negative delay makes the event due on the next poll.
        DateTime time = ServerTime.Now.AddSeconds(delayInSeconds);
        return RegisterEvent(time, String.Empty, callbackFunction, args);
    }

    public static int RegisterEvent(DateTime eventTime, Action<object[]> callbackFunction = null, params object[] args)
    {
        return RegisterEvent(eventTime, String.Empty, callbackFunction, args);
    }

    public static int RegisterEvent(float delayInSeconds, string displayText, Action<object[]> callbackFunction = null, params object[] args)
    {
        DateTime time = ServerTime.Now.AddSeconds(delayInSeconds);
        return RegisterEvent(time, displayText, callbackFunction, args);
    }

    public static int RegisterEvent(DateTime eventTime, string displayText, Action<object[]> callbackFunction = null, params object[] args)
    {
        AlertEvent data = new AlertEvent();
        data.EventTime = eventTime;
        data.DisplayText = displayText;
        data.EventCallback = callbackFunction;
        data.Args = args;
        return ins.QueueEvent(data);
    }

    /// <summary>
    /// Fires the event at once, ignoring its time or condition, and removes it from its queue. An
    /// unknown id does nothing.
    /// </summary>
    public static void TriggerEvent(int eventId)
    {
        ins.DequeueAndTriggerEvent(eventId);
    }

    /// <summary>
    /// Removes the event without firing it. An unknown id is ignored.
    /// </summary>
    public static void CancelEvent(int eventId)
    {
        ins.DequeueEvent(eventId);
    }

    /// <summary>
    /// Both queues are emptied, but the id counter keeps counting from where it was.
    /// </summary>
    public static void CancelAllEvents()
    {
        ins.EventQueue.Clear();
        ins.ConditionalEventQueue.Clear();
    }

    #endregion

    #region Internal Funtions

    private int QueueEvent(AlertEvent data)
    {
        data.EventId = ins.EventIdGen;
        EventQueue.Add(data);
        // OrderBy is a stable sort, so events with equal times fire in the order they were
        // registered.
        SortEventQueue();
        return data.EventId;
    }

    private int QueueEvent(ConditionalEvent data)
    {
        data.EventId = ins.EventIdGen;
        ConditionalEventQueue.Add(data);
        return data.EventId;
    }

    /// <summary>
    /// The timed queue is searched first, then the conditional queue.
    /// </summary>
    private void DequeueEvent(int eventId)
    {
        AlertEvent entry = null;
        foreach (AlertEvent data in EventQueue)
        {
            if (data.EventId == eventId)
            {
                entry = data;
                break;
            }
        }
        if (entry != null)
        {
            EventQueue.Remove(entry);
        }
        else //Event Not Found - Check Condition Queue
        {
            ConditionalEvent conditionEntry = null;
            foreach (ConditionalEvent data in ConditionalEventQueue)
            {
                if (data.EventId == eventId)
                {
                    conditionEntry = data;
                    break;
                }
            }
            if (conditionEntry != null)
            {
                ConditionalEventQueue.Remove(conditionEntry);
            }
        }
    }
    private void DequeueAndTriggerEvent(int eventId)
    {
        AlertEvent entry = null;
        foreach (AlertEvent data in EventQueue)
        {
            if (data.EventId == eventId)
            {
                entry = data;
                break;
            }
        }
        if (entry != null)
        {
            FireEvent(entry);
        }
        else //Event Not Found - Check Condition Queue
        {
            ConditionalEvent conditionEntry = null;
            foreach (ConditionalEvent data in ConditionalEventQueue)
            {
                if (data.EventId == eventId)
                {
                    conditionEntry = data;
                    break;
                }
            }
            if (conditionEntry != null)
            {
                FireEvent(conditionEntry);
            }
        }
    }

    private void SortEventQueue()
    {
        EventQueue = EventQueue.OrderBy(o => o.EventTime).ToList();
    }

    private void FireEvent(AlertEvent data)
    {
        // The Contains check lets this work whether or not the record is still queued. Removal
        // happens before the callback runs, so the callback can register or cancel events without
        // finding itself still queued.
        if (EventQueue.Contains(data))
            EventQueue.Remove(data);

        if (data.DisplayText != null && data.DisplayText != String.Empty)
            DisplayUtils.ShowPushAlert(data.DisplayText);

        if (data.EventCallback != null)
            data.EventCallback(data.Args);
    }

    private void FireEvent(ConditionalEvent data)
    {
        if (ConditionalEventQueue.Contains(data))
            ConditionalEventQueue.Remove(data);

        if (data.DisplayText != null && data.DisplayText != String.Empty)
            DisplayUtils.ShowPushAlert(data.DisplayText);

        if (data.EventCallback != null)
            data.EventCallback(data.Args);
    }

    /// <summary>
    /// Runs for as long as the coroutine lives. Each pass fires at most one timed and one
    /// conditional event. Example: two timed events with text fall due together. The first fires,
    /// the loop waits 3 s, checks the condition queue, waits 0.1 s, and only then fires the second.
    /// A null DisplayText also gets the 3 s wait, because only an exactly empty string gets 0.1 s.
    /// </summary>
    private IEnumerator UpdateLoop()
    {
        while (true)
        {
            if (EventQueue.Count > 0 && EventQueue[0].EventTime <= ServerTime.Now)
            {
                AlertEvent data = EventQueue[0];
                FireEvent(data);
                yield return new WaitForSeconds(data.DisplayText == String.Empty ? 0.1f : 3f);
            }

            if (ConditionalEventQueue.Count > 0 && ConditionalEventQueue[0].Condition())
            {
                ConditionalEvent data = ConditionalEventQueue[0];
                FireEvent(data);
                yield return new WaitForSeconds(data.DisplayText == String.Empty ? 0.1f : 3f);
            }

            yield return new WaitForSeconds(0.1f);
        }
    }
    #endregion

    #region Accessors/Mutators

    /// <summary>
    /// Every read consumes an id, so reading this property for any other purpose skips a number.
    /// </summary>
    private int EventIdGen
    {
        get { return ++_eventIdGen; }
    }



    #endregion

    #region Unity Functions

    /// <summary>
    /// Polling begins only when Unity calls Start. Events registered before that are held until the
    /// first pass of the loop.
    /// </summary>
    public void Start()
    {
        StartCoroutine(UpdateLoop());
    }

    /// <summary>
    /// Looks for a scene object named "AlertManager" or creates one, then reuses its AlertManager
    /// component or adds one. Unity's overloaded null check makes a destroyed component count as
    /// null, so the manager is rebuilt on the next access.
    /// </summary>
    public static AlertManager ins
    {
        get
        {
            if (_singleton == null)
            {
                rootObject = GameObject.Find("AlertManager");
                if (rootObject == null)
                {
                    rootObject = new GameObject("AlertManager");
                }
                _singleton = rootObject.GetComponent<AlertManager>();
                if (_singleton == null)
                {
                    _singleton = rootObject.AddComponent<AlertManager>();
                }
            }
            return _singleton;
        }
    }

    public void OnDestroy()
    {

    }

    #endregion
}

/// <summary>
/// A timed alert. EventTime is compared against ServerTime.Now, and Args is passed unchanged to
/// EventCallback.
/// </summary>
public class AlertEvent
{
    public int EventId;
    public DateTime EventTime;
    public Action<object[]> EventCallback;
    public string DisplayText;
    public object[] Args;
}

/// <summary>
/// Condition is called once per loop pass for as long as this entry is at the head of the queue.
/// </summary>
public class ConditionalEvent
{
    public int EventId;
    public AlertEventCondition Condition;
    public Action<object[]> EventCallback;
    public string DisplayText;
    public object[] Args;
}
