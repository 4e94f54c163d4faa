using UnityEngine;


public class Suspension : MonoBehaviour
{
    // Give the suspension bar some up/down movement based on the wheel's shock absorber oscillations

    public Wheel wheel;

    private Vector3 originalPosition;
    
    

    private void Start()
    {
        originalPosition = transform.localPosition;
    }


    private void Update()
    {
        // Always offset from the Start position along the bar's own up axis, so the movement never
        // accumulates drift.
        transform.localPosition = originalPosition + wheel.suspensionSpringPos*transform.up;
    }
}
