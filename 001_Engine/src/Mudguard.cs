using UnityEngine;


public class Mudguard : MonoBehaviour
{
    // the mudguards track the wheel movement, but with an offset.

    public Wheel wheel;

    /// <summary>
    /// Both values are cached once. The offset is a world-space vector applied unrotated, so it
    /// does not turn with the car.
    /// </summary>
    private Quaternion originalRotation;
    private Vector3 offset;


    private void Start()
    {
        // cache what the original rotation was relative to the parent
        originalRotation = transform.localRotation;

        // work out the initial offset from the wheel;
        offset = transform.position - wheel.wheelModel.transform.position;
    }


    /// <summary>
    /// The steer angle is applied about local Y on top of the starting rotation, so the mudguard
    /// turns with the wheel.
    /// </summary>
    private void Update()
    {
        // rotate the local rotation by how much the car is turning
        transform.localRotation = originalRotation*Quaternion.Euler(0, wheel.car.CurrentSteerAngle, 0);

        // but also appy the original local offset
        transform.position = wheel.wheelModel.transform.position + offset;
    }
}
