/*
 * Passes joystick events to the player. While the stick moves, it sets Hero.Instance.isRocker and
 * hands the stick angle to Main.mainPlayer; on release it clears the flag. In the settlement state
 * it hides the stick by zeroing its colour alpha, and on release it deactivates m_JoystickIsMove.
 */
using UnityEngine;

public class CJoystickManage : MonoBehaviour {

    public EasyJoystick data;

    void OnEnable()
    {
        // The static events are removed again in OnDisable, so a disabled object gets no
        // callbacks.
        EasyJoystick.On_JoystickMove += OnJoystickMove;
        EasyJoystick.On_JoystickMoveEnd += OnJoystickMoveEnd;

        data = GetComponent<EasyJoystick>();
    }

    void OnDisable()
    {
        EasyJoystick.On_JoystickMove -= OnJoystickMove;
        EasyJoystick.On_JoystickMoveEnd -= OnJoystickMoveEnd;
    }

    //摇杆停止
    void OnJoystickMoveEnd(MovingJoystick move)
    {
        Hero.Instance.isRocker = false;
        if (Main.uiGame.gameType.Equals(EGameType.ESettlement))
        {
            Main.uiGame.m_JoystickIsMove.SetActive(false);
        }
    }

    //摇杆移动
    void OnJoystickMove(MovingJoystick move)
    {
        Hero.Instance.isRocker = true;
        Main.mainPlayer.JoystickAngle(move.Axis2Angle(true));

        if(Main.uiGame.gameType.Equals(EGameType.ESettlement))
        {
            data.areaColor.a = 0;
            data.touchColor.a = 0;
        }
    }
}
