using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// On-screen touch button for gas, brake and steering. value rises toward 1 while held and runs
/// back down to 0 after release, at sensitivity per second.
/// </summary>
public class UIInput : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public bool isPressed;
    public float value;
    public float sensitivity = 3f;

    public void OnPointerDown(PointerEventData eventData)
    {
        isPressed = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPressed = false;
    }

    void Update()
    {
        value = Mathf.MoveTowards(value, isPressed ? 1f : 0f, sensitivity * Time.deltaTime);
    }
}
