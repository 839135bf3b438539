/*
 * Fits this camera's viewport to the screen rectangle spanned by two transforms as seen by the
 * source camera. It scales the orthographic size by that rectangle's height fraction and turns the
 * camera off while topLeft is inactive.
 */
using UnityEngine;

public class UGUICameraViewPort : MonoBehaviour
{
    public float fullSize = 1f;
    public Camera   sourceCamera;
    public Transform topLeft;
    public Transform bottomRight;

    Camera  mCam;

    private void Start()
    {
        // The camera is expected on this same GameObject.
        mCam = GetComponent<Camera> ();
        if (sourceCamera == null)
        {
            sourceCamera = Camera.main;
        }
    }

    private void LateUpdate()
    {
        if (topLeft != null && bottomRight != null)
        {
            if (topLeft.gameObject.activeInHierarchy)
            {
                Vector3 topLeftOnScreen = sourceCamera.WorldToScreenPoint (topLeft.position);
                Vector3 bottomRightOnScreen = sourceCamera.WorldToScreenPoint (bottomRight.position);
                // Screen y grows upward, so bottomRight supplies the rect's y. On a 1000x500
                // screen with points at (100,400) and (600,150), this gives x 0.1, y 0.3, width
                // 0.5 and height 0.5.
                Rect viewPort = new Rect (topLeftOnScreen.x / Screen.width, bottomRightOnScreen.y / Screen.height, (bottomRightOnScreen.x - topLeftOnScreen.x) / Screen.width, (topLeftOnScreen.y - bottomRightOnScreen.y) / Screen.height);
                // With fullSize 5 and height 0.5 this gives 2.5, which keeps the same world units
                // per pixel as a full-screen camera of size fullSize.
                float orthographicSize = fullSize * viewPort.height;
                if (viewPort != mCam.rect)
                {
                    mCam.rect = viewPort;
                }
                if (mCam.orthographicSize != orthographicSize)
                {
                    mCam.orthographicSize = orthographicSize;
                }
                mCam.enabled = true;
            }
            else
            {
                // Only topLeft's active state controls this; bottomRight's is not checked.
                mCam.enabled = false;
            }

        }
    }
}
