/*
 * At start, widens the canvas so its aspect ratio matches the assigned camera's and keeps the
 * height fixed. Camera aspect 1.78 and a 1000×1000 canvas give ratioDiff 1.78 and a sizeDelta of
 * (1780, 1000). Validation only asserts that cam is set.
 */
using UnityEngine;
using UnityEngine.UI;
using RenvaTra;
using RenvaTra.InCommon;
using RenvaTra.ProgrammableValidation;

[RequireComponent (typeof (Canvas))]
public class WorldCanvasResizer : PVMonoBehaviour
{
    private Canvas c = null;
    public Camera cam;
    float screenAspectRatio;
    float canvasAspectRatio;
    float ratioDiff;

    protected override void OnValidation(OperationResultHandler pResultHandler)
    {
        AssertNotNull(cam, "Camera");
    }

	void Start () {
        c = GetComponent<Canvas>();

        screenAspectRatio = cam.aspect;
        canvasAspectRatio = c.GetComponent<RectTransform>().rect.width / c.GetComponent<RectTransform>().rect.height;

        ratioDiff = screenAspectRatio / canvasAspectRatio;
        c.GetComponent<RectTransform>().sizeDelta = new Vector2(c.GetComponent<RectTransform>().rect.width*ratioDiff, c.GetComponent<RectTransform>().rect.height);
    }
}
