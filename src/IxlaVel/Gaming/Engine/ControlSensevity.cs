/*
 * Holds input settings. ControlSensevity keeps a multiplier for each input method, and
 * KeyboardControls keeps primary and secondary key bindings for four axis directions, three fire
 * actions and jump. Both classes call SetDefault from their constructors, so the values SetDefault
 * writes are the ones a new object has. Bindings live in private fields and are read and written
 * through matching properties.
 */
using UnityEngine;


namespace IxlaVel.Gaming.Engine
{
    [System.Serializable]
    public class ControlSensevity
    {
        /// <summary>
        /// Each sensitivity is 1 after construction, set both by its initializer and by SetDefault.
        /// </summary>
        public float TiltSensevity = 1;
        public float JoystickSensevity = 1;
        public float PadelSensevity = 1;
        public float KeyboardSensevity = 1;

        public ControlSensevity()
        {
            SetDefault();
        }

        public void SetDefault()
        {
            TiltSensevity = 1;
            JoystickSensevity = 1;
            PadelSensevity = 1;
            KeyboardSensevity = 1;
        }
    }

    [System.Serializable]
    public class KeyboardControls
    {
        /// <summary>
        /// Private fields without SerializeField, so Unity's serializer does not store them. The
        /// public properties below are the only way other code can change a binding.
        /// </summary>
        KeyCode primaryAxisUP = KeyCode.UpArrow;
        KeyCode primaryAxisDown = KeyCode.DownArrow;
        KeyCode primaryAxisRight = KeyCode.RightArrow;
        KeyCode primaryAxisLeft = KeyCode.LeftArrow;

        KeyCode secondaryAxisUP = KeyCode.W;
        KeyCode secondaryAxisDown = KeyCode.S;
        KeyCode secondaryAxisRight = KeyCode.D;
        KeyCode secondaryAxisLeft = KeyCode.A;


        KeyCode primaryFire1 = KeyCode.LeftControl;
        KeyCode primaryFire2 = KeyCode.LeftAlt;
        KeyCode primaryFire3 = KeyCode.LeftShift;

        /// <summary>
        /// These mouse-button initializers are overwritten: the constructor's SetDefault sets all
        /// three secondary fire keys to KeyCode.None.
        /// </summary>
        KeyCode secondaryFire1 = KeyCode.Mouse0;
        KeyCode secondaryFire2 = KeyCode.Mouse1;
        KeyCode secondaryFire3 = KeyCode.Mouse2;

        KeyCode primaryJump = KeyCode.Space;
        /// <summary>
        /// KeyCode.None marks a binding with no key assigned.
        /// </summary>
        KeyCode secondaryJump = KeyCode.None;

        public KeyboardControls()
        {
            SetDefault();
        }

        /// <summary>
        /// Each property just reads or writes its backing field, with no check on the key value.
        /// </summary>
        public KeyCode PrimaryAxisUP
        {
            get { return primaryAxisUP; }
            set { primaryAxisUP = value; }
        }

        public KeyCode PrimaryAxisDown
        {
            get { return primaryAxisDown; }
            set { primaryAxisDown = value; }
        }

        public KeyCode PrimaryAxisRight
        {
            get { return primaryAxisRight; }
            set { primaryAxisRight = value; }
        }

        public KeyCode PrimaryAxisLeft
        {
            get { return primaryAxisLeft; }
            set { primaryAxisLeft = value; }
        }

        public KeyCode SecondaryAxisUP
        {
            get { return secondaryAxisUP; }
            set { secondaryAxisUP = value; }
        }

        public KeyCode SecondaryAxisDown
        {
            get { return secondaryAxisDown; }
            set { secondaryAxisDown = value; }
        }

        public KeyCode SecondaryAxisRight
        {
            get { return secondaryAxisRight; }
            set { secondaryAxisRight = value; }
        }

        public KeyCode SecondaryAxisLeft
        {
            get { return secondaryAxisLeft; }
            set { secondaryAxisLeft = value; }
        }

        public KeyCode PrimaryFire1
        {
            get { return primaryFire1; }
            set { primaryFire1 = value; }
        }

        public KeyCode PrimaryFire2
        {
            get { return primaryFire2; }
            set { primaryFire2 = value; }
        }

        public KeyCode PrimaryFire3
        {
            get { return primaryFire3; }
            set { primaryFire3 = value; }
        }

        public KeyCode SecondaryFire1
        {
            get { return secondaryFire1; }
            set { secondaryFire1 = value; }
        }

        public KeyCode SecondaryFire2
        {
            get { return secondaryFire2; }
            set { secondaryFire2 = value; }
        }

        public KeyCode SecondaryFire3
        {
            get { return secondaryFire3; }
            set { secondaryFire3 = value; }
        }

        public KeyCode PrimaryJump
        {
            get { return primaryJump; }
            set { primaryJump = value; }
        }

        public KeyCode SecondaryJump
        {
            get { return secondaryJump; }
            set { secondaryJump = value; }
        }

        /// <summary>
        /// Restores the bindings a new object gets. The secondary axis keys are W, S, D and A, and
        /// only the secondary fire and jump slots are left unbound.
        /// </summary>
        public void SetDefault()
        {
            primaryAxisUP = KeyCode.UpArrow;
            primaryAxisDown = KeyCode.DownArrow;
            primaryAxisRight = KeyCode.RightArrow;
            primaryAxisLeft = KeyCode.LeftArrow;
            secondaryAxisUP = KeyCode.W;
            secondaryAxisDown = KeyCode.S;
            secondaryAxisRight = KeyCode.D;
            secondaryAxisLeft = KeyCode.A;
            primaryFire1 = KeyCode.LeftControl;
            primaryFire2 = KeyCode.LeftAlt;
            // Writes through the PrimaryFire3 property, which sets primaryFire3 the same way a
            // direct field write would.
            PrimaryFire3 = KeyCode.LeftShift;
            primaryJump = KeyCode.Space;
            secondaryFire1 = KeyCode.None;
            secondaryFire2 = KeyCode.None;
            secondaryFire3 = KeyCode.None;
            secondaryJump = KeyCode.None;
        }
    }
}
