using UnityEngine;

[RequireComponent(typeof(GUIText))]
public class CarGUI : MonoBehaviour
{
    /// <summary>
    /// Multiplying metres per second by this gives miles per hour, so 10 m/s reads as 22 mph.
    /// </summary>
    const float MpsToMph = 2.237f;

    
    public UnityStandardAssets.Vehicles.Car.CarControllerN car;            // Car to display the details of
    
    string display = "{0:0} mph \n" +
                    "Gear: {1:0}/{2:0}\n" +
                    "Revs {3:0%}\n" +
                    "Throttle: {4:0%}\n";     // Format of UI text

    
    private void Update()
    {
// calculate the required values, and set the GUIText with the formatted string
     
        object[] values = new object[5] {car.CurrentSpeed * MpsToMph, car.GetGearNo() + 1, 5, car.RevsFactor, car.AccelInput};
        // Runs every frame. The gear is shown one-based out of a fixed total of 5.
        GetComponent< GUIText >().text = string.Format(display, values);
    }
}
