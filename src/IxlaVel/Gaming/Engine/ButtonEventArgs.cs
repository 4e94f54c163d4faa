using System;

namespace IxlaVel.Gaming.Engine
{
    /// <summary>
    /// The data a button, or any other poster, sends with a notification.
    /// </summary>
    public class ButtonEventArgs : EventArgs
    {
        public string Data;
    }
}
