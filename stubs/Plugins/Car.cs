// Stand-in for the Standard Assets car (CarControllerN, Wheel). There is no physics engine: Move
// sets the Rigidbody's velocity along the car's forward, accelerating up to MaxSpeed, braking and
// steering; speed, gear, revs and the grass check follow from that.
using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car
{
    public class CarControllerN : MonoBehaviour
    {
        public float MaxSpeed = 60f;
        const float Acceleration = 15f, BrakeDeceleration = 30f, MaximumSteerAngle = 25f;
        const int NoOfGears = 5;

        public float CurrentSpeed { get { return Body == null ? 0 : Body.velocity.magnitude; } }
        public float CurrentSteerAngle { get; private set; }
        public float AccelInput { get; private set; }
        public float BrakeInput { get; private set; }
        public float RevsFactor { get; private set; }
        public bool IsOnGrass { get; private set; }

        int gear;
        Rigidbody body;

        Rigidbody Body { get { return body ?? (body = GetComponent<Rigidbody>()); } }

        public int GetGearNo() { return gear; }
        public void SetSpeed(float speed) { MaxSpeed = speed; }

        public void Move(float steering, float accel, float footbrake, float handbrake)
        {
            steering = Mathf.Clamp(steering, -1, 1);
            AccelInput = accel = Mathf.Clamp(accel, 0, 1);
            BrakeInput = footbrake = -1 * Mathf.Clamp(footbrake, -1, 0);
            CurrentSteerAngle = steering * MaximumSteerAngle;

            RaycastHit hit;
            IsOnGrass = Physics.Raycast(transform.position, -Vector3.up, out hit) && hit.collider.tag == "Grass";

            float speed = Vector3.Dot(Body.velocity, transform.forward);
            if (accel > 0) speed += accel * Acceleration * Time.deltaTime;
            else if (footbrake > 0) speed -= footbrake * BrakeDeceleration * Time.deltaTime;
            else speed = Mathf.MoveTowards(speed, 0, Acceleration * 0.5f * Time.deltaTime);
            if (handbrake > 0) speed = Mathf.MoveTowards(speed, 0, BrakeDeceleration * handbrake * Time.deltaTime);
            speed = Mathf.Clamp(speed, -MaxSpeed * 0.3f, MaxSpeed);

            transform.Rotate(0, CurrentSteerAngle * Mathf.Clamp01(Mathf.Abs(speed) / 10f) * Time.deltaTime * 4f * Mathf.Sign(speed), 0);
            Body.velocity = transform.forward * speed + new Vector3(0, Body.velocity.y, 0);

            float share = MaxSpeed <= 0 ? 0 : Mathf.Abs(speed) / MaxSpeed * NoOfGears;
            gear = System.Math.Min((int)share, NoOfGears - 1);
            RevsFactor = Mathf.Clamp01(share - gear);
        }
    }
}

/// <summary>A wheel hub: its model, its car, and how far its spring is compressed.</summary>
public class Wheel : MonoBehaviour
{
    public Transform wheelModel;
    public UnityStandardAssets.Vehicles.Car.CarControllerN car;
    public float suspensionSpringPos;
}
