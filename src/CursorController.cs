/*
 * Publishes the most recently awakened instance statically and hides the cursor at start.
 * SetCursorState sets visibility, keeps the lock mode at None, and stores the inverse of
 * visibility.
 */
using UnityEngine;

public class CursorController : MonoBehaviour
{
    public static CursorController Instance;

    public bool isCursorLocked;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        SetCursorState(false);
    }

    public void SetCursorState(bool state)
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = state;
        isCursorLocked = !Cursor.visible;
    }
}
