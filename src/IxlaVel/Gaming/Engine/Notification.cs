using UnityEngine;

namespace IxlaVel.Gaming.Engine
{
    /// <summary>
    /// A named notification with its sender and the data handed to the observers.
    /// </summary>
    public class Notification
    {
        public Component sender;
        public string name;
        public object data;

        public Notification(Component sender, string name, object data = null)
        {
            this.sender = sender;
            this.name = name;
            this.data = data;
        }
    }
}
