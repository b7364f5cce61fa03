/*
 * Keeps a static, scene-persistent reference to the object holding the bread mesh.
 */
using UnityEngine;

public class BreadMgr : MonoBehaviour
{
    public static BreadMgr ins;
    public Mesh bread;
    private void Awake()
    {
        ins = this;
        DontDestroyOnLoad(this);
    }
}
