/*
 * Reads and writes the system clipboard as a string through GUIUtility's non-public static
 * systemCopyBuffer property, which is looked up once by reflection and then cached in a static
 * field.
 */
using System;
using System.Reflection;
using UnityEngine;

public class ClipboardHelper
{
    private static PropertyInfo m_systemCopyBufferProperty = null;

    private static PropertyInfo GetSystemCopyBufferProperty()
    {
        if (m_systemCopyBufferProperty == null)
        {
            Type guiUtilityType = typeof(GUIUtility);
            m_systemCopyBufferProperty = guiUtilityType.GetProperty("systemCopyBuffer", BindingFlags.Static | BindingFlags.NonPublic);
            // The exception is thrown on the access that fails; the field stays null, so each
            // later access retries the lookup.
            if (m_systemCopyBufferProperty == null)
            {
                throw new Exception("Can't access internal member 'GUIUtility.systemCopyBuffer' it may have been removed / renamed");
            }
        }
        return m_systemCopyBufferProperty;
    }

    public static string clipBoard
    {
        get
        {
            PropertyInfo property = GetSystemCopyBufferProperty();
            return (string)property.GetValue(null, null);
        }
        set
        {
            PropertyInfo property = GetSystemCopyBufferProperty();
            property.SetValue(null, value, null);
        }
    }
}
