/*
 * Synchronous Resources.Load wrappers that hand the loaded asset to a callback.
 */
using System;
using UnityEngine;

public class ResourceManager
{
    public static void LoadGameObject(string path, Action<GameObject> callback)
    {
        // A missing asset, or one that is not a GameObject, becomes null and the callback is never
        // called.
        var obj = Resources.Load(path) as GameObject;
        if (obj != null)
        {
            callback(obj);
        }
    }
    public static void LoadRes(string path, Action<object[]> callback)
    {
        object obj = Resources.Load(path);
        if (obj != null)
        {
            callback(new object[] { obj });
        }
    }
}
