using UnityEngine;


public class CarSelfRighting : MonoBehaviour
{
    // Script to respod to a flipped car, by raising it into the air and spinning it the right way up.
    // note: if applying forces to the car's rigidbody, then this script will fight against those
    // add it to child objects of the car instead, that are not directly part of the physics.

    [SerializeField] private float waitTime = 3;  // the delay after the car has flipped before it rotates it the right way up
    [SerializeField] private float velocityThreshold = 1;// the velocity below which the car is considered as not moving

    private float lastOkTime; // the last time that the car was the right way up or moving quickly enough to be ok


    private void Update()
    {
        // detect if the car is the right way up or moving by testing the dot product of its transform's
        // up vector with the world's up, and the velocity of its rigidbody:

        if (transform.up.y > 0 || GetComponent< Rigidbody >().velocity.magnitude > velocityThreshold)
        {
            lastOkTime = Time.time;
        }
        // Righting happens only after the car has stayed upside down and slow for waitTime
        // seconds. Any frame spent upright or moving resets the timer.
        if (Time.time > lastOkTime + waitTime)
        {
            RightCar();
        }
    }


    private void RightCar()
    {

        // initial basic solution, raise it in the air, and correct its rotation.
        transform.position += Vector3.up;
        // Keeps the heading but drops any roll. Once up.y is positive again, the timer resets and
        // this stops.
        transform.rotation = Quaternion.LookRotation(transform.forward);
    }
}
