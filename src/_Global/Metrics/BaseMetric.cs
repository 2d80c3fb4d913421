/*
 * Shared base for on-screen metrics: a subclass overrides UpdateOutput to fill Output, and
 * Activate, Deactivate and a repeating coroutine decide when that runs. Save writes the object as
 * JSON into the Settings/Metrics folder, from which Metrics loads it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseMetric : MonoBehaviour
{
    [NonSerialized] public string Output;
    public string ClassType = "BaseMetric";
    public float TickRate;
    public bool TickOnSwitchOnly;

    bool Active;
    Coroutine tickRoutine;

    protected void Setup(System.Object self)
    {
        // Records the runtime type name, the same string form that Metrics compares against its
        // prefabs' types.
        ClassType = self.GetType().ToString();
    }
    
    void OnDestroy()
    {
        StopAllCoroutines();
    }

    IEnumerator tickEnum()
    {
        while(true)
        {
            // The loop keeps running after Deactivate but does no work; with TickOnSwitchOnly set,
            // the output changes only on Activate.
            if (Active && !TickOnSwitchOnly)
            {
                UpdateOutput();
            }

            yield return new WaitForSeconds(TickRate);
        }
    }

    public virtual string UpdateOutput()
    {
        return Output;
    }

    public void Activate()
    {
        Active = true;
        // The coroutine starts once and is reused across later activations.
        if (tickRoutine == null)
        {
            tickRoutine = StartCoroutine(tickEnum());
        }
        UpdateOutput();
    }

    public void Deactivate()
    {
        Active = false;
    }

    public void Save()
    {
        // The file is named after the GameObject, and Metrics uses the file name as the metric's
        // name.
        string path = "Settings/Metrics/"+gameObject.name + ".met";
        string json = Serializer.SerializeToString(this);
        Debug.Log(json);
        Serializer.WriteTextFile(path, json);
    }
}
