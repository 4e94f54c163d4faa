/*
 * Destroys the attached game object a set number of seconds after it starts, two seconds by
 * default.
 */
using System;
using UnityEngine;

[Serializable]
public partial class destroyThisTimed : MonoBehaviour
{
    public float destroyTime;
    public destroyThisTimed() => destroyTime = 2;
    public virtual void  Start()
    {
        UnityEngine.Object.Destroy(gameObject, destroyTime);
    }
    public virtual void  Update()
    {
    }
    public virtual void  Main()
    {
    }
}
