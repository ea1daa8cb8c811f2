/*
 * Tutorial board whose behaviour is wired in the inspector. Row 0 is marked bottom, then InitEvent
 * fires once and UpdateEvent fires every frame after base.Update.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class TutorialBord : BaseBoard
{
    [Space]
    public TutorialBoardEvent InitEvent;
    public TutorialBoardEvent UpdateEvent;

    protected override void Awake()
    {
        base.Awake();

        Foreach(cell =>
        {
            if (cell.H == 0)
                cell.IsBottom = true;

            return true;
        });

        if(InitEvent != null)
            InitEvent.Invoke(this);
    }

    protected override void Update()
    {
        base.Update();

        if(UpdateEvent != null)
            UpdateEvent.Invoke(this);
    }
}

/// <summary>
/// Serializable so the event can be assigned in the inspector.
/// </summary>
[Serializable]
public class TutorialBoardEvent : UnityEvent<TutorialBord> { }
