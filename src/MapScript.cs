/*
 * Each frame after IsMappingStart is set, the object follows its target's x and z while keeping
 * its own height. It destroys itself once the target is gone.
 */
using UnityEngine;

public class MapScript : MonoBehaviour
{
    public Transform Target;
    public bool IsMappingStart;

    // Update is called once per frame
    void Update()
    {
        if (IsMappingStart)
        {
            if (Target)
            {
                transform.position = new Vector3(Target.position.x, transform.position.y, Target.position.z);
            }
            else
            {
                Destroy(gameObject);
            }

        }

    }
}
