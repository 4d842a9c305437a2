/// <summary>
/// Commands that keywords map to and Character.Act carries out.
/// </summary>
public enum PlayerCommand
{
    WALK,
    TURN_AROUND,
    BACK,
    LEFT,
    RIGHT,
    ATTACK,
    USE,
    GET,
    RUN,
    STOP,
    DANCE,
}
