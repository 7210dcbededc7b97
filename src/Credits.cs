/*
 * Scrolls the credits up from startY until the local position reaches zero, then stays there.
 * Escape or joystick button 1 returns to the menu. With startY -1000 and speed 10, the scroll
 * takes 100 seconds.
 */
using UnityEngine;

public class Credits : MonoBehaviour
{
    public float startY = -1000;
    public float speed = 10;

    public Transform leftAnchor;
    public Transform rightAnchor;
    public Vector3 leftPos;
    public Vector3 rightPos;

    private Transform thisTransform;

    void OnEnable()
    {
        thisTransform = transform;
        thisTransform.localPosition = Vector3.up * startY;
    }

    void LateUpdate()
    {
        thisTransform.localPosition += Vector3.up * speed * Time.deltaTime;

        if (thisTransform.localPosition.y > 0)
        {
            thisTransform.localPosition = Vector3.zero;
         }

        if(Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyUp(KeyCode.JoystickButton1))
        {
            ExitButton();
        }

        // Each frame the anchors keep their own x and z but are pinned to the y of leftPos and
        // rightPos.
        leftAnchor.localPosition = new Vector3(leftAnchor.localPosition.x, leftPos.y, leftAnchor.localPosition.z);
        rightAnchor.localPosition = new Vector3(rightAnchor.localPosition.x, rightPos.y, rightAnchor.localPosition.z);
    }

    public void ExitButton()
    {
        Application.LoadLevel("Menu");
    }
}
