/*
 * Turns the first touch stick into four-way movement calls on the character given through
 * setCharactor. Each frame, unless Global.isContorlBlock is set, a tilt above 0.2 is mapped by
 * angle to up, down, right or left. Switching between two directions spends one frame on
 * NormalAction before moving. Releasing the stick restores NormalAction only when isControllStart
 * was set.
 */
using UnityEngine;

public class JoyStickController : MonoBehaviour
{
    private enum Status
    {
        idle,
        left,
        right,
        up,
        down
    }
    public TouchController ctrl;

    float xMove;    // x축 이동
    float yMove;     //y축 이동
    bool isControllStart;
    bool isLeftRightMove;
    ManController manCtrl;
    bool rightLeft;
    /// <summary>
    /// Returns to idle only in the release branch, so after an up or down push that never set
    /// isControllStart it keeps its old value.
    /// </summary>
    Status curStatus = Status.idle;

    void Start()
    {
        ctrl.InitController();
    }
    public void setCharactor(ManController manCtrl)
    {
        this.manCtrl = manCtrl;
    }

    void Update()
    {
        // Returns before reading the stick, so release handling is skipped too while blocked.
        if (Global.isContorlBlock)
        {
            return;
        }
        // 컨트롤러가 움직였을 경우 
        TouchStick tmpStk = ctrl.GetStick(0);
        float tilt = tmpStk.GetTilt();

        // Tilt at or below 0.2 counts as released, and a null manCtrl is handled the same way.
        if (manCtrl != null && tilt > 0.2f)
        {
            float angle = tmpStk.GetAngle();
            float absAngle = Mathf.Abs(angle);


            // 컨트롤러 상태 
            if (absAngle <= 45)
            {
                // Angle 0 is up, and an exact 45 lands here because this test comes first. Coming
                // from another non-idle direction, this frame only resets the character and
                // records up; UpMove starts next frame.
                if (curStatus != Status.up && curStatus != Status.idle)
                {
                    manCtrl.NormalAction();
                    manCtrl.isLadderDownFirst = false;
                    curStatus = Status.up;
                }
                else
                {
                    curStatus = Status.up;
                    // Up and down arm the release reset only while mode is about -110; left and
                    // right always arm it.
                    if (Mathf.Approximately(manCtrl.mode, -110f))
                    {
                        isControllStart = true;
                    }
                    manCtrl.UpMove();
                }
            }
            else if (absAngle >= 135 && absAngle <= 180)
            {
                if (curStatus != Status.down && curStatus != Status.idle)
                {
                    manCtrl.NormalAction();
                    manCtrl.isLadderDownFirst = false;
                    curStatus = Status.down;
                }
                else
                {
                    curStatus = Status.down;
                    if (Mathf.Approximately(manCtrl.mode, -110f))
                    {
                        isControllStart = true;
                    }
                    manCtrl.DownMove();
                }
            }
            else if (angle >= 45 && angle <= 135)
            {
                // Angle 90 lands here, while -170 gives absAngle 170 and was already taken by the
                // down branch.
                if (curStatus != Status.right && curStatus != Status.idle)
                {
                    manCtrl.NormalAction();
                    manCtrl.isLadderDownFirst = false;
                    curStatus = Status.right;
                }
                else
                {
                    curStatus = Status.right;
                    isControllStart = true;
                    manCtrl.RightMove();
                }
            }
            else if (angle >= -135 && angle <= -45)
            {
                if (curStatus != Status.left && curStatus != Status.idle)
                {
                    manCtrl.NormalAction();
                    manCtrl.isLadderDownFirst = false;
                    curStatus = Status.left;
                }
                else
                {
                    curStatus = Status.left;
                    isControllStart = true;
                    manCtrl.LeftMove();
                }
            }

        }
        else if (isControllStart)
        {
            curStatus = Status.idle;
            
            isControllStart = false;
            manCtrl.NormalAction(); // 원위치
            manCtrl.isLadderDownFirst = false;
        }
    }

}
