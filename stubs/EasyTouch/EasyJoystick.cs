// Stand-in for the Easy Touch joystick asset: the host moves and releases the stick.
using UnityEngine;

public class EasyJoystick : MonoBehaviour
{
    public delegate void JoystickMoveHandler(MovingJoystick move);
    public delegate void JoystickMoveEndHandler(MovingJoystick move);

    /// <summary>Raised every frame while the stick is held off centre.</summary>
    public static event JoystickMoveHandler On_JoystickMove;
    /// <summary>Raised once when the stick is let go.</summary>
    public static event JoystickMoveEndHandler On_JoystickMoveEnd;

    public Color areaColor = Color.white;
    public Color touchColor = Color.white;

    bool held;
    Vector2 axis;

    /// <summary>Host call: holds the stick at this axis.</summary>
    public void MoveStick(Vector2 stickAxis)
    {
        held = true;
        axis = stickAxis;
    }

    /// <summary>Host call: lets the stick go.</summary>
    public void ReleaseStick()
    {
        held = false;
        if (On_JoystickMoveEnd != null)
            On_JoystickMoveEnd(new MovingJoystick { joystick = this, joystickAxis = axis });
        axis = Vector2.zero;
    }

    void Update()
    {
        if (held && On_JoystickMove != null)
            On_JoystickMove(new MovingJoystick { joystick = this, joystickAxis = axis });
    }
}

public class MovingJoystick
{
    public EasyJoystick joystick;
    public Vector2 joystickAxis;

    /// <summary>The angle of the axis from straight up, clockwise: right is 90 degrees.</summary>
    public float Axis2Angle(bool inDegree)
    {
        float angle = (float)System.Math.Atan2(joystickAxis.x, joystickAxis.y);
        return inDegree ? angle * Mathf.Rad2Deg : angle;
    }
}
