namespace GLOBALDEFINES
{
    /// <summary>
    /// Input action ids of the digit keys, for IInputService.Subscribe*/GetButton*. They are the
    /// Rewired menu digit actions of <see cref="RewiredActions"/>.
    /// </summary>
    public static class Keyboard
    {
        public const int Num0 = RewiredActions.Menu_Num0;
        public const int Num1 = RewiredActions.Menu_Num1;
        public const int Num2 = RewiredActions.Menu_Num2;
        public const int Num3 = RewiredActions.Menu_Num3;
        public const int Num4 = RewiredActions.Menu_Num4;
        public const int Num5 = RewiredActions.Menu_Num5;
        public const int Num6 = RewiredActions.Menu_Num6;
        public const int Num7 = RewiredActions.Menu_Num7;
        public const int Num8 = RewiredActions.Menu_Num8;
        public const int Num9 = RewiredActions.Menu_Num9;
    }

    /// <summary>
    /// Button action ids of the free fly cameras of the training manager, for
    /// IInputService.GetButton(int)/GetButtonDown(int): the key names are the default keyboard
    /// bindings of the Rewired training manager editor actions they stand for.
    /// </summary>
    public static class InputButton
    {
        /// <summary>Held to look around with the mouse.</summary>
        public const int LeftControl = RewiredActions.Training_Manager_Editor_RightClick;
        /// <summary>Held to move faster.</summary>
        public const int LeftShift = RewiredActions.Training_Manager_Editor_FastMovement;
        /// <summary>Steps the camera speed level up.</summary>
        public const int Tab = RewiredActions.Training_Manager_Editor_CameraSpeedUp;
    }

    /// <summary>
    /// Axis action ids of the free fly cameras of the training manager, for IInputService.GetAxis(int).
    /// </summary>
    public static class InputAxis
    {
        public const int Horizontal = RewiredActions.Training_Manager_Editor_Strafe;
        public const int Vertical = RewiredActions.Training_Manager_Editor_Acel;
        public const int MouseX = RewiredActions.Training_Manager_Editor_RotateYaw;
        public const int MouseY = RewiredActions.Training_Manager_Editor_RotatePitch;
    }
}
