/*
 * Forwards UI pointer presses and releases to assignable callbacks. On each release it reports
 * whether that release completed a double tap, meaning a second release within doubleTapSpeed
 * seconds (0.4 by default) of the release that opened detection.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class PointerListener : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
	bool _pressed = false;

	float doubleTapSpeed = 0.4f;

	float tapStart = 0.0f;

	bool bDetectingDouble = false;
	bool bDoubleTapped = false;

    public Action onPointerDown;
	public Action<bool> onPointerUp;
	
	public void OnPointerDown(PointerEventData eventData)
    {
        if (onPointerDown != null)
			onPointerDown();
		_pressed = true;
	}

	public void OnPointerUp(PointerEventData eventData) {
		// A release either opens a new double-tap window or closes an open, unexpired one as a
		// double tap; a third quick release then opens a fresh window.
		if (bDetectingDouble == false || (Time.time - tapStart) >= doubleTapSpeed) {
			bDetectingDouble = true;
			tapStart = Time.time;
		}
		else {
			bDetectingDouble = false;
			if( (Time.time - tapStart) < doubleTapSpeed )
				bDoubleTapped = true;
		}

		_pressed = false;

		if (onPointerUp != null)
			onPointerUp(bDoubleTapped);

		bDoubleTapped = false;
	}

	void Update () {
		if (!_pressed) return;


	}
}
