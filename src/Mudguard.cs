using UnityEngine;


public class Mudguard : MonoBehaviour
{
    // the mudguards track the wheel movement, but with an offset.

    public Wheel wheel;

    /// <summary>
    /// Both values are cached once. The offset is kept in the car's own axes, so it turns with the
    /// car.
    /// </summary>
    private Quaternion originalRotation;
    private Vector3 offset;


    private void Start()
    {
        // cache what the original rotation was relative to the parent
        originalRotation = transform.localRotation;

        // work out the initial offset from the wheel;
        offset = wheel.car.transform.InverseTransformDirection(transform.position - wheel.wheelModel.transform.position);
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
        transform.position = wheel.wheelModel.transform.position + wheel.car.transform.TransformDirection(offset);
    }
}
