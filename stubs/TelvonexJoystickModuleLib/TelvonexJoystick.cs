// Stand-in for the maker's joystick COM library (TelvonexJoystickModuleLib): the joysticks attached to the machine. The stand-in finds none.
using System;
using System.Collections.Generic;

namespace TelvonexJoystickModuleLib
{
    public class TelvonexJoystick
    {
        public TelvonexJoystick(string name, int status)
        {
            this.Name = name;
            this.Status = status;
        }

        /// <summary>Raised with the joystick id, error code and error text.</summary>
        public event Action<int, int, string> Error;

        /// <summary>Raised with the joystick id, old status and new status.</summary>
        public event Action<int, int, int> StatusChange;

        /// <summary>Raised with the joystick id and the x, y and z positions.</summary>
        public event Action<int, int, int, int> Move;

        /// <summary>Raised with the joystick id and the index of the pressed button.</summary>
        public event Action<int, int> ButtonDown;

        public string Name { get; }

        public int Status { get; }

        public void SetConfiguration(int axis, int deadZone, int overlap, int threshold, int sensitivity, float curveCoefficient, bool inverted)
        {
            if (deadZone < 0 || overlap < 0)
            {
                throw new ArgumentOutOfRangeException(deadZone < 0 ? nameof(deadZone) : nameof(overlap));
            }
        }
    }

    public class TelvonexJoystickHandler
    {
        private readonly List<TelvonexJoystick> joysticks = new List<TelvonexJoystick>();

        public int NumberOfJoysticks => this.joysticks.Count;

        public TelvonexJoystick GetJoystick(int index)
        {
            if (index < 0 || index >= this.joysticks.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(index), "No joystick is attached.");
            }

            return this.joysticks[index];
        }
    }
}
