/*
 * Holds a particle emitter off for a delay, turns it on, then after a further delay scales its
 * emission rate down to zero over rampDownTime seconds.
 */
using System;
using UnityEngine;

[Serializable]
public partial class rampDownParticle : MonoBehaviour
{
    public float rampDownTime, delayTime, delayPlusTime, origMinEmission, origMaxEmission;
    public rampDownParticle() => rampDownTime = 1;
    public virtual void  Start()
    {
        origMinEmission = GetComponent<UnityEngine.ParticleEmitter>().minEmission;
        origMaxEmission = GetComponent<UnityEngine.ParticleEmitter>().maxEmission;
        GetComponent<UnityEngine.ParticleEmitter>().emit = false;
    }
    public virtual void  Update()
    {
        // delayTime keeps counting below zero until it offsets delayPlusTime; for example, 1 and
        // 0.5 start emitting at 1s and begin the ramp-down at 1.5s.
        if(!(delayTime + delayPlusTime <= 0))
        {
            delayTime -= UnityEngine.Time.deltaTime;
        }
        if(!(delayTime > 0) && !GetComponent<UnityEngine.ParticleEmitter>().emit)
        {
            GetComponent<UnityEngine.ParticleEmitter>().emit = true;
        }
        if(!(delayTime + delayPlusTime > 0))
        {
            // The factor falls from rampDownTime to 0, so the default of 1 takes emission from
            // full to nothing in one second.
            GetComponent<UnityEngine.ParticleEmitter>().minEmission = origMinEmission * rampDownTime;
            GetComponent<UnityEngine.ParticleEmitter>().maxEmission = origMaxEmission * rampDownTime;
            rampDownTime -= UnityEngine.Time.deltaTime;
            if(!(rampDownTime >= 0))
            {
                rampDownTime = 0;
            }
        }
    }
    public virtual void  Main()
    {
    }
}
