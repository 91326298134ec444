/*
 * Draws a stat as a labelled slider whose fill is relative to the other bars sharing its SetId.
 * Every bar that has had SetValue called sits in the static iStatBars list. Each SetValue stores
 * the value, registers the bar once and recomputes the fills for its whole group. Child widgets
 * are found lazily by the names Name, Value and Bar.
 */
using UnityEngine;
using System.Collections.Generic;

public class iStatBar : MonoBehaviour
{
    private UILabel _name;
    private UILabel _value;
    private UISlider _bar;
    
    /// <summary>
    /// Shared by all bars; destroyed entries are pruned at the start of each group update.
    /// </summary>
    public static List<iStatBar> iStatBars = new List<iStatBar>();
    public int SetId = 0;

    /// <summary>
    /// Raw value last passed to SetValue; the group total is summed from these.
    /// </summary>
    [HideInInspector]
    public float _cachedValue;

    private bool _HasBeenRegistered = false;
    
    public static void UpdateStatBars(int setid)
    {
        CleanupStatBars();
        
        // Get all that fit in this group
        Dictionary<iStatBar, float> ToUpdate = new Dictionary<iStatBar, float>();
        
        float _total = 0.0f;
        
        foreach (iStatBar bar in iStatBars)
        {
            if (setid == bar.SetId)
            {
                ToUpdate.Add(bar, bar._cachedValue);
                _total += bar._cachedValue;
            }
        }
        
        // When the total is zero the factor is zero, so every bar in the group is empty.
        float factor = _total != 0.0f ? 1.0f / _total : 0.0f;
        
        foreach (KeyValuePair<iStatBar, float> pair in ToUpdate)
        {
            // Each fill is twice the bar's share of the group total, capped at 1: values 30 and 70
            // give a factor of 0.01, so 0.6 and 1.4, and the second is clamped to 1.0.
            float newvalue = pair.Value * factor * 2.0f;
            
            // Sanitize it
            newvalue = newvalue > 1.0f ? 1.0f : newvalue;
            
            newvalue = newvalue < 0 ? 1.0f : newvalue;
            
            pair.Key._Bar.sliderValue = newvalue;
        }
    }
    
    public static void CleanupStatBars()
    {
        List<iStatBar> buffer = new List<iStatBar>();
        
        foreach (iStatBar bar in iStatBars)
        {
            
            // The null comparison also drops bars whose game object was destroyed, since Unity
            // compares destroyed objects equal to null.
            if (bar != null)
                buffer.Add(bar);
        }
        
        iStatBars.Clear();
        
        foreach (iStatBar bar in buffer)
        {
            iStatBars.Add(bar);
        }
    }
    
    [HideInInspector]
    public UILabel _Name
    {
        get
        {
            // Only a found label is cached; while no child is named Name, the search repeats on
            // every access.
            if (_name == null)
            {
                foreach (UILabel child in gameObject.GetComponentsInChildren<UILabel>())
                {
                    if (child.name == "Name")
                        _name = child;
                }
            }
            
            return _name;
        }
    }
    
    [HideInInspector]
    public UILabel _Value
    {
        get
        {
            if (_value == null)
            {
                foreach (UILabel child in gameObject.GetComponentsInChildren<UILabel>())
                {
                    if (child.name == "Value")
                        _value = child;
                }
            }
            
            return _value;
        }
    }
    
    [HideInInspector]
    public UISlider _Bar
    {
        get
        {
            if (_bar == null)
            {
                foreach (UISlider child in gameObject.GetComponentsInChildren<UISlider>())
                {
                    if (child.name == "Bar")
                        _bar = child;
                }
            }
            
            return _bar;
        }
    }
    
    public void SetValue(float value)
    {
        // The label shows the floored whole number, e.g. 12.7 as 12.
        if (_Value != null)
            _Value.text = System.Convert.ToInt32(Mathf.Floor(value)).ToString();
        
        _cachedValue = value;
        
        if (!_HasBeenRegistered)
        {
            _HasBeenRegistered = true;
            iStatBars.Add(this);
        }
        UpdateStatBars(SetId);
    }
}
