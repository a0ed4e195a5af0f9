/*
 * Turns keyboard keys and pointer swipes into player jumps, sideways moves and the choice of
 * direction at a junction. dirCodeN holds the pending direction, set by CameraAnimation.
 * SetMoveDirection copies it into currMoveDirection, which AnimationManager reads to place the
 * next tile. ResetDirection clears both after each tile swap.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ControlInputs : MonoBehaviour, IPointerUpHandler, IDragHandler, IPointerDownHandler
{
    public static MoveDirection currMoveDirection = MoveDirection.notChused;
    public static int dirCodeN = -1;

    private void Start()
    {

    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.W))
        {
            SetMoveDirection();
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            Player.Jump(1);
        }

        if (Input.GetKeyDown(KeyCode.LeftShift))
        {
            Player.Jump(-1);
        }

        if (Input.GetKeyDown(KeyCode.A))
        {
            Player.Avoid(-1);
        }

        if (Input.GetKeyDown(KeyCode.D))
        {
            Player.Avoid(1);
        }

    }

    public static void ResetDirection()
    {
        currMoveDirection = MoveDirection.notChused;
        dirCodeN = -1;
    }

    public static void SetMoveDirection()
    {
        // Casts the stored code straight to the enum; no range check is made here.
        currMoveDirection = (MoveDirection)dirCodeN;
    }

    public void SetMoveDirectionPublic()
    {
        SetMoveDirection();
    }

    Vector2 pointerStartPosition, pointerDelta;

    public void OnPointerDown(PointerEventData eventData)
    {
        pointerStartPosition = eventData.position;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        pointerDelta = eventData.position - pointerStartPosition;

        // Releases shorter than a fifteenth of the screen width count as taps; on a 1080-wide
        // screen that is 72 pixels.
        if (pointerDelta.magnitude < Screen.width / 15f)
            return;

        pointerDelta.Normalize();

        // The larger axis decides: horizontal swipes move sideways, vertical ones jump while
        // running, and an upward swipe commits the direction while looking.
        if (Mathf.Abs(pointerDelta.x) > Mathf.Abs(pointerDelta.y))
        {
            Player.Avoid(pointerDelta.x > 0 ? 1 : -1);
        }
        else
        {
            if (Player.playerState == PlayerState.running)
            {
                Player.Jump(pointerDelta.y > 0 ? 1 : -1);
            }

            if (Player.playerState == PlayerState.looking && pointerDelta.y > 0)
            {
                SetMoveDirection();
            }
        }
    }

    public void OnDrag(PointerEventData eventData)
    {

    }
}
