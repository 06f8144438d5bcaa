/// <summary>
/// Picture-hint ids. An id below PIC_HINT_SELF_HANDLED_BASE_ID is the number of its picture,
/// Resources/Hints/hint plus four digits; from the base up the screen handles the hint itself.
/// </summary>
public class HintsManager
{
    public const int PIC_HINT_SELF_HANDLED_BASE_ID = 1000;

    public const int SCREEN4__IN_ELEVATOR = 1;
    public const int SCREEN4__HALF_SOLUTION = 2;
    public const int SCREEN4__KEY_UNLOCKS_LOCK = 3;
    public const int SCREEN7__MAZE_TO_WHEEL = 4;
    public const int SCREENX__MAZE_MAP = 5;
}
