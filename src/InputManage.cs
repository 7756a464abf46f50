/*
 * Polls the keyboard and joystick each frame and turns presses into calls on the screen CUIManage
 * reports as active, plus speed-up and skill actions on the game UI and main player. Nothing is
 * read while Main.isMovePointer is false.
 */
using UnityEngine;

public class InputManage : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {
        PointerDetection();
    }

    void PointerDetection()
    {
        if (!Main.isMovePointer)
            return;
        // Arrow keys go to MovePointer as 1 left, 2 right, 3 up and 4 down. Each call is skipped
        // when no screen is open, since GetCurActivation then returns null.
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            MainUI data = CUIManage.Instance.GetCurActivation();
            if (data != null)
                data.MovePointer(1);
        }
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            MainUI data = CUIManage.Instance.GetCurActivation();
            if (data != null)
                data.MovePointer(2);
        }
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            MainUI data = CUIManage.Instance.GetCurActivation();
            if (data != null)
                data.MovePointer(3);

            // Holding up also starts the speed-up, but only during a game.
            if (Main.isGame && Main.uiGame != null)
                Main.uiGame.OnSpeedUp();

        }
        // Releasing up ends the speed-up whenever the game UI exists, without checking
        // Main.isGame.
        if (Input.GetKeyUp(KeyCode.UpArrow))
        {
            if (Main.uiGame != null)
                Main.uiGame.DownSpeedUp();
        }
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            MainUI data = CUIManage.Instance.GetCurActivation();
            if (data != null)
                data.MovePointer(4);
        }

        // Joystick button 0, Space or key code 10 all confirm. In a game the main player first
        // casts its current skill, then the active screen gets Determine.
        if (Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown((KeyCode)10))
        {
            if (Main.isGame && Main.mainPlayer != null)
            {
                Main.mainPlayer.SendSkill(Main.mainPlayer.skillManage.curUse);
            }
            MainUI data = CUIManage.Instance.GetCurActivation();
            if (data != null)
                data.Determine();
        }
        // Escape sends Return to the active screen.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            MainUI data = CUIManage.Instance.GetCurActivation();
            if (data != null)
                data.Return();
        }
    }
}
