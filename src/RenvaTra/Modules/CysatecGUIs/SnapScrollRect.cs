/*
 * Lays out the active children of a Content transform in a row or column, lets the user drag them
 * by touch, and snaps the child nearest contentCenter into place. Initialize captures the children
 * and their names, then SetTargetIndex positions them instantly. After that FixedUpdate runs one
 * mode per step: following the finger while touching, coasting with decaying speed after a fast
 * release, or easing toward the target layout after a slow release or once coasting slows.
 * Positions live in basePosition, optionally bent into alteredPosition, and children are scaled by
 * distance from the center. LateUpdate feeds each child's Animator a Blend value, and the
 * selection callback fires with the target's name when a snap ends.
 */
using UnityEngine;
using UnityEngine.UI;
using RenvaTra.AnimatorStateMachines;
using RenvaTra;
using RenvaTra.InCommon;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using RenvaTra.ProgrammableValidation;
using System;

namespace RenvaTra.Modules.CysatecGUIs
{
    public class SnapScrollRect : PVMonoBehaviour, IPointerDownHandler, IPointerUpHandler {
        /// <summary>
        /// History of the last 10 per-step drag deltas along the scroll axis, newest at index 0;
        /// zeros count as empty slots when averaged on release.
        /// </summary>
        float[] inputDeltas = new float[10];

        List<Transform> childrenTrans;
        RectTransform[] childrenRectTrans;

		Animator[] childrenAnimators;

		List<string> childrenNames;

        List<float> distanceFromCenter;

        List<Vector2> basePosition;
        List<Vector2> alteredPosition;


        /// <summary>
        /// Average child length along the scroll axis, set by CalculateChildrenSize; plus spacing
        /// it gives the slot pitch used by CalculateBasePositions.
        /// </summary>
        float singleSizeElement;
        float totalSizeElements;

        public ScrollDir scrollDir;

        public float spacing;
        public float scrollRate = 1.0f;
        public float snapTime = 1.0f;

        /// <summary>
        /// Child the layout centers on: CalculateBasePositions puts it at contentCenter and the
        /// others at whole multiples of the pitch from it.
        /// </summary>
        int targetIndex = 0;
        public Vector2 contentCenter;

        public ScaleType scaleType;
        public bool bUseContainerDimensions;
        /// <summary>
        /// Over-drag bounds in anchored units. Past startOverDrag beyond contentCenter, outward
        /// drags are damped and flicks decay four times faster; past maxOverDrag a flick stops.
        /// </summary>
        public float startOverDrag = 200.0f;
        public float maxOverDrag = 300.0f;
        /// <summary>
        /// Radius for the SPHERICAL bend and SPHERICAL scaling; Initialize overwrites it with the
        /// full container width or height when bUseContainerDimensions is set.
        /// </summary>
        public float sphereRadius = 700.0f;
        [Range(0.0f, 1.0f)]
        public float scaleRate = 0.5f;

        public AlterPositionType alterPositionType;

        /// <summary>
        /// Per-second decay factor for flick speed; speed is lost in proportion to itself, so it
        /// falls off exponentially.
        /// </summary>
        public float DeaccelRate = 10.0f;
        /// <summary>
        /// Flick velocity in anchored units per FixedUpdate step, added directly to every base
        /// position.
        /// </summary>
        float speed;

        [Range(0.0f, 0.2f)]

        private float flickSpeed = 1.0f;

        /// <summary>
        /// Half the container length along the axis; normalizes distances for scaling and for the
        /// animator Blend value.
        /// </summary>
        float halfSize;

		private bool bFlicked;

        Canvas canvas;

        private Action<string> OnSelectionChanged;
		Action OnScrolling;

		public CanvasGroup canvasGroup;

        bool bTouching;
        Vector2 lastUpdateTouch;
        Vector2 moveDistance;
        Vector2 touchDelta;


        float snapStart;
        bool bSnapping;

        bool bInitialized = false;

        /// <summary>
        /// -2000 marks the center as not captured yet; LateUpdate replaces it with the target
        /// child's local position, and a finished snap refreshes it.
        /// </summary>
        private float localContentCenter = -2000.0f;

        private GUIPositionHelper positionHelper;

        private Transform contentRef;

        protected override void OnValidation(OperationResultHandler resultHandler)
        {
            // Initialize and LateUpdate rely on contentRef being resolved here.
            contentRef = GetElement<Transform>("*/Content");
            canvasGroup = GetComponent<CanvasGroup>();

            AssertCount(1, contentRef.transform.childCount, "Content child count");
        }

        void Update () {
        }

        /// <summary>
        /// All motion runs in the fixed step, so Time.deltaTime in the flick decay reads the fixed
        /// step length.
        /// </summary>
        void FixedUpdate() {
            UpdateChildrenPositions(false);
        }

        void LateUpdate ()
		{
            if (bInitialized)
            {
                if (localContentCenter == -2000.0f)
                {
                    if (scrollDir == ScrollDir.HORIZONTAL)
                        localContentCenter = (childrenRectTrans[targetIndex]).localPosition.x;
                    else
                        localContentCenter = (childrenRectTrans[targetIndex]).localPosition.y;
                }

                // Animation blending
                if (scrollDir == ScrollDir.HORIZONTAL)
                    halfSize = contentRef.GetComponent<RectTransform>().rect.width / 2.0f;
                else
                    halfSize = contentRef.GetComponent<RectTransform>().rect.height / 2.0f;
                // Blend is the child's offset from the captured center over halfSize, clamped to
                // -1..1; with halfSize 400 an offset of 200 gives 0.5 and an offset of 600 gives
                // 1.
                for (int i = 0; i < childrenRectTrans.Length; i++)
                {
                    if (childrenAnimators[i] != null)
                    {
                        if (scrollDir == ScrollDir.HORIZONTAL)
                            childrenAnimators[i].SetFloat("Blend", Mathf.Clamp((childrenRectTrans[i].localPosition.x - localContentCenter) / halfSize, -1.0f, 1.0f));
                        else
                            childrenAnimators[i].SetFloat("Blend", Mathf.Clamp((childrenRectTrans[i].anchoredPosition.y - localContentCenter) / halfSize, -1.0f, 1.0f));
                    }
                }
            }
            else
            {
                // Until Initialize completes, the whole group stays invisible.
                if (canvasGroup != null)
                    canvasGroup.alpha = 0.0f;
            }
        }

        public void Initialize(string selectedItemName)
        {
            int selectedIndex = 0;

            Transform[] tmpChildren = contentRef.GetChildren();
            // Reusing the list lets Initialize run again to pick up changed children; inactive
            // children are skipped and take no slot.
            if (childrenTrans != null)
            {
                childrenTrans.Clear();
            }
            else
                childrenTrans = new List<Transform>();

            for (int i = 0; i < tmpChildren.Length; i++)
            {
                if (tmpChildren[i].gameObject.activeSelf)
                    childrenTrans.Add(tmpChildren[i]);
            }

            // The container's full length, not half of it, becomes the sphere radius.
            if (bUseContainerDimensions)
            {
                if (scrollDir == ScrollDir.HORIZONTAL)
                    sphereRadius = contentRef.GetComponent<RectTransform>().rect.width;
                else
                    sphereRadius = contentRef.GetComponent<RectTransform>().rect.height;
            }
            if (scrollDir == ScrollDir.HORIZONTAL)
                halfSize = contentRef.GetComponent<RectTransform>().rect.width / 2.0f;
            else
                halfSize = contentRef.GetComponent<RectTransform>().rect.height / 2.0f;

            childrenRectTrans = new RectTransform[childrenTrans.Count];
			childrenAnimators = new Animator[childrenTrans.Count];
			childrenNames = new List<string> ();
            for (int i = 0; i < childrenTrans.Count; i++)
            {
                childrenRectTrans[i] = childrenTrans[i].GetComponent<RectTransform>();
                childrenAnimators[i] = childrenTrans[i].GetComponent<Animator>();

                if (childrenRectTrans == null)
                {
                    Debug.LogError("Child in " + name + "does not contain a RectTransform component.");
                }
                else
                {
                    if (childrenTrans[i].GetComponent(typeof(Iidentifiable)) != null)
                    {
                        childrenNames.Add(((Iidentifiable)childrenTrans[i].GetComponent(typeof(Iidentifiable))).GetUnlockName());
                        // A later child with the same name overrides an earlier match; with no
                        // match the selection stays at index 0.
                        if (childrenNames[i] == selectedItemName)
                            selectedIndex = i;
                    }
                    else
                        childrenNames.Add(null);
                }

                // Pins the upper or right edge to its anchor on the axis that does not scroll.
                if (scrollDir == ScrollDir.HORIZONTAL)
                    childrenRectTrans[i].offsetMax = new Vector2(childrenRectTrans[i].offsetMax.x, 0.0f);
                else
                    childrenRectTrans[i].offsetMax = new Vector2(0.0f, childrenRectTrans[i].offsetMax.y);
            }
            // These lists get one entry per child before SetTargetIndex, because
            // CalculateBasePositions assigns by index and needs the entries to exist.
            basePosition = new List<Vector2>();
            alteredPosition = new List<Vector2>();
            distanceFromCenter = new List<float>();


            // Must run before the layout below so singleSizeElement is set; its return value is
            // not used here.
            CalculateChildrenSize();

            for (int i = 0; i < childrenRectTrans.Length; i++)
            {

                if (scrollDir == ScrollDir.HORIZONTAL)
                {
                    basePosition.Add(childrenRectTrans[i].anchoredPosition);
                    alteredPosition.Add(Vector2.zero);
                }
                else
                {
                    basePosition.Add(childrenRectTrans[i].anchoredPosition);
                    alteredPosition.Add(Vector2.zero);
                }

            }
            // Lays the children out instantly around the selected child without firing the
            // selection callback.
            SetTargetIndex(selectedIndex);


            // Animation blending
            for (int i = 0; i < childrenRectTrans.Length; i++)
            {
                if (childrenAnimators[i] != null)
                {
                    if (scrollDir == ScrollDir.HORIZONTAL)
                        childrenAnimators[i].SetFloat("Blend", Mathf.Clamp((childrenRectTrans[i].localPosition.x - localContentCenter) / halfSize, -1.0f, 1.0f));
                    else
                        childrenAnimators[i].SetFloat("Blend", Mathf.Clamp((childrenRectTrans[i].anchoredPosition.y - localContentCenter) / halfSize, -1.0f, 1.0f));
                }
            }
            // Set last, so LateUpdate only starts blending and stops hiding the group once all
            // arrays exist.
            bInitialized = true;
        }

        /// <summary>
        /// Passes the target child's unlock name, or null for a child without Iidentifiable, to the
        /// listener; runs when a snap finishes and when a listener is assigned.
        /// </summary>
        public void DoSelectionChanged()
		{
            if (childrenTrans[targetIndex].GetComponent<AnimatorStateMachine>() != null)
            {
            }
				
            if (OnSelectionChanged != null)
			{
				OnSelectionChanged(childrenNames[targetIndex]);
			}
		}

        public void DoBeginScrolling()
        {
            if (childrenTrans[targetIndex].GetComponent<AnimatorStateMachine>() != null)
            {
            }

            if (OnScrolling != null)
            {
                OnScrolling();
            }
        }

        /// <summary>
        /// Replaces any earlier listener and immediately reports the current selection, so
        /// Initialize must have run first.
        /// </summary>
        public void AssignOnSelectionChanged(Action<string> action)
        {
            OnSelectionChanged = action;
            DoSelectionChanged();
        }

        /// <summary>
        /// Replaces any earlier listener; OnPointerDown fires it when a touch starts.
        /// </summary>
        public void AssignOnScrolling(Action action)
        {
            OnScrolling = action;
        }

        /// <summary>
        /// Moves the children in the first mode that applies: instant layout, following the touch,
        /// easing into a snap, or coasting after a flick. With none active it does nothing.
        /// </summary>
        void UpdateChildrenPositions(bool bInstant)
        {
            if (bInstant)
            {
                CalculateBasePositions();
                if (alterPositionType != AlterPositionType.NONE)
                    CalculateAlteredPositions();
                for (int i = 0; i < childrenRectTrans.Length; i++)
                {
                    if (alterPositionType != AlterPositionType.NONE)
                        childrenRectTrans[i].anchoredPosition = alteredPosition[i];
                    else
                        childrenRectTrans[i].anchoredPosition = basePosition[i];
                }
                UpdateScaling();
            }
            else if (bTouching)
            {
                Vector2 touchPos = GetCurrentPointerLoc();
                touchDelta = touchPos - lastUpdateTouch;
                if (scrollDir == ScrollDir.HORIZONTAL)
                {
                    // Over-drag damping scales outward drags by the remaining share of the band.
                    // With contentCenter.x 0, start 200 and max 300, a first child at 250 gets
                    // factor (100 - 50) / 100 = 0.5, and at 300 the factor is 0.
                    if (childrenRectTrans[0].anchoredPosition.x > contentCenter.x + startOverDrag)
                    {
                        if (touchDelta.x > 0.0f)
                        {
                            touchDelta.x = touchDelta.x * (((maxOverDrag - startOverDrag) - (Mathf.Abs(childrenRectTrans[0].anchoredPosition.x) - startOverDrag)) / (maxOverDrag - startOverDrag));
                        }
                    }
                    else if (childrenRectTrans[childrenRectTrans.Length - 1].anchoredPosition.x < contentCenter.x - startOverDrag)
                    {
                        if (touchDelta.x < 0.0f)
                        {
                            touchDelta.x = touchDelta.x * (((maxOverDrag - startOverDrag) - (Mathf.Abs(childrenRectTrans[childrenRectTrans.Length - 1].anchoredPosition.x) - startOverDrag)) / (maxOverDrag - startOverDrag));
                        }
                    }
                }
                else
                {
                    // The vertical axis applies the same rule on y.
                    if (childrenRectTrans[0].anchoredPosition.y > contentCenter.y + startOverDrag)
                    {
                        if (touchDelta.y > 0.0f)
                        {
                            touchDelta.y = touchDelta.y * (((maxOverDrag - startOverDrag) - (Mathf.Abs(childrenRectTrans[0].anchoredPosition.y) - startOverDrag)) / (maxOverDrag - startOverDrag));
                        }
                    }
                    else if (childrenRectTrans[childrenRectTrans.Length - 1].anchoredPosition.y < contentCenter.y - startOverDrag)
                    {
                        if (touchDelta.y < 0.0f)
                        {
                            touchDelta.y = touchDelta.y * (((maxOverDrag - startOverDrag) - (Mathf.Abs(childrenRectTrans[childrenRectTrans.Length - 1].anchoredPosition.y) - startOverDrag)) / (maxOverDrag - startOverDrag));
                        }
                    }
                }

                // Shifts the history one slot so index 0 can take this step's delta and the oldest
                // value drops off.
                for (int i = inputDeltas.Length-1; i > 0; i--)
                {
                    inputDeltas[i] = inputDeltas[i - 1];
                }
                if (scrollDir == ScrollDir.HORIZONTAL)
                    inputDeltas[0] = touchDelta.x;
                else
                    inputDeltas[0] = touchDelta.y;
                // Dragging moves the base positions; when bending is on, each child's bent
                // position is recomputed from its updated base before it is applied.
                for (int i = 0; i < childrenRectTrans.Length; i++)
                {
                    if (scrollDir == ScrollDir.HORIZONTAL)
                        basePosition[i] = new Vector2(basePosition[i].x + touchDelta.x, basePosition[i].y);
                    else
                        basePosition[i] = new Vector2(basePosition[i].x, basePosition[i].y + touchDelta.y);
                    if (alterPositionType != AlterPositionType.NONE)
                    {
                        CalculateAlteredPositions();
                        childrenRectTrans[i].anchoredPosition = alteredPosition[i];
                    }
                    else
                        childrenRectTrans[i].anchoredPosition = basePosition[i];
                }
                lastUpdateTouch = touchPos;
                UpdateScaling();
            }
            else if (!bFlicked && bSnapping)
            {
                // Targets are recomputed every step from the current targetIndex.
                CalculateBasePositions();
                if (alterPositionType != AlterPositionType.NONE)
                    CalculateAlteredPositions();
                for (int i = 0; i < childrenRectTrans.Length; i++)
                {
                    // Lerping from the current position with t = elapsed / snapTime closes a
                    // growing share of the remaining gap; with snapTime 1, at 0.5 s half of what
                    // remains is covered. Once time runs out the snap ends without another move.
                    if (snapStart + snapTime - Time.time >= 0)
                    {
                        if (alterPositionType == AlterPositionType.NONE)
                            childrenRectTrans[i].anchoredPosition = Vector2.Lerp(childrenRectTrans[i].anchoredPosition, basePosition[i], (Time.time - snapStart) / snapTime);
                        else
                            childrenRectTrans[i].anchoredPosition = Vector2.Lerp(childrenRectTrans[i].anchoredPosition, alteredPosition[i], (Time.time - snapStart) / snapTime);
                    }
                    else
                    {
                        bSnapping = false;
                        if (scrollDir == ScrollDir.HORIZONTAL)
                            localContentCenter = (childrenRectTrans[targetIndex]).localPosition.x;
                        else
                            localContentCenter = (childrenRectTrans[targetIndex]).localPosition.y;
                    }
                }
                // Fires once, on the step the snap ends, since this branch is not entered again
                // until a new snap starts.
                if (!bSnapping)
                    DoSelectionChanged();
                UpdateScaling();
            }
            else if (bFlicked)
            {
                for (int i = 0; i < childrenRectTrans.Length; i++)
                {
                    if (scrollDir == ScrollDir.HORIZONTAL)
                    {
                        basePosition[i] = new Vector2(basePosition[i].x + speed, basePosition[i].y);
                        if (alterPositionType == AlterPositionType.NONE)
                            childrenRectTrans[i].anchoredPosition = basePosition[i];
                        else
                        {
                            CalculateAlteredPositions();
                            childrenRectTrans[i].anchoredPosition = alteredPosition[i];
                        }
                    }
                    else
                    {
                        basePosition[i] = new Vector2(basePosition[i].x, basePosition[i].y + speed);
                        if (alterPositionType == AlterPositionType.NONE)
                            childrenRectTrans[i].anchoredPosition = basePosition[i];
                        else
                        {
                            CalculateAlteredPositions();
                            childrenRectTrans[i].anchoredPosition = alteredPosition[i];
                        }
                    }
                }
                // speedDir keeps the pre-decay sign so a reversal can be caught below. With
                // DeaccelRate 10 and a 0.02 s step, normal decay multiplies speed by 0.8 and
                // over-drag decay by 0.2.
                float speedDir = speed;
                if (speed > 0)
                {
                    if (scrollDir == ScrollDir.HORIZONTAL)
                    {
                        if (childrenRectTrans[0].anchoredPosition.x > contentCenter.x + startOverDrag && childrenRectTrans[0].anchoredPosition.x < contentCenter.x + maxOverDrag)
                            speed -= (speed * (DeaccelRate * 4) * Time.deltaTime);
                        else if (childrenRectTrans[0].anchoredPosition.x > contentCenter.x + maxOverDrag) { speed = 0.0f; }
                        else
                            speed -= (speed * DeaccelRate * Time.deltaTime);
                    }
                    else
                    {
                        if (childrenRectTrans[0].anchoredPosition.y > contentCenter.y + startOverDrag && childrenRectTrans[0].anchoredPosition.y < contentCenter.y + maxOverDrag)
                            speed -= (speed * (DeaccelRate * 4) * Time.deltaTime);
                        else if (childrenRectTrans[0].anchoredPosition.y > contentCenter.y + maxOverDrag) { speed = 0.0f; }
                        else
                            speed -= (speed * DeaccelRate * Time.deltaTime);
                    }
                }
                else
                {
                    // Negative speed moves toward the end, so the last child is checked against
                    // the near side of contentCenter.
                    if (scrollDir == ScrollDir.HORIZONTAL)
                    {
                        if (childrenRectTrans[childrenRectTrans.Length - 1].anchoredPosition.x < contentCenter.x - startOverDrag && childrenRectTrans[childrenRectTrans.Length - 1].anchoredPosition.x > contentCenter.x - maxOverDrag)
                            speed -= (speed * (DeaccelRate * 4) * Time.deltaTime);
                        else if (childrenRectTrans[childrenRectTrans.Length - 1].anchoredPosition.x < contentCenter.x - maxOverDrag) { speed = 0.0f; }
                        else
                            speed -= (speed * DeaccelRate * Time.deltaTime);
                    }
                    else
                    {
                        if (childrenRectTrans[childrenRectTrans.Length - 1].anchoredPosition.y < contentCenter.y - startOverDrag && childrenRectTrans[childrenRectTrans.Length - 1].anchoredPosition.y > contentCenter.y - maxOverDrag)
                            speed -= (speed * (DeaccelRate * 4) * Time.deltaTime);
                        else if (childrenRectTrans[childrenRectTrans.Length - 1].anchoredPosition.y < contentCenter.y - maxOverDrag) { speed = 0.0f; }
                        else
                            speed -= (speed * DeaccelRate * Time.deltaTime);
                    }
                }

                // The flick ends when decay flipped the sign or speed is at most 1, including the
                // zero set past maxOverDrag. The nearest child then becomes the target and a snap
                // starts now.
                if ((speedDir > 0.0f && speed < 0.0f) || (speedDir < 0.0f && speed > 0.0f) || Mathf.Abs(speed) <= 1.0f)
                {
                    CalculateDesiredIndex();
                    CalculateBasePositions();
                    CalculateAlteredPositions();
                    bSnapping = true;
                    snapStart = Time.time;
                    bFlicked = false;
                }
                UpdateScaling();
            }
        }

        /// <summary>
        /// Sets each child's uniform scale from its distance to contentCenter using the chosen
        /// curve.
        /// </summary>
        void UpdateScaling()
        {
            CalculateDistanceFromCenter();
            float scale = 1.0f;

            for (int i = 0; i < childrenRectTrans.Length; i++)
            {

                switch (scaleType)
                {
                    // NONE leaves scale at its starting 1, so every child gets unit scale.
                    case ScaleType.NONE: break;
                    case ScaleType.LINEAR:
                        {
                            // With halfSize 400, distance 200 and scaleRate 0.5: 1 - 0.5 * 0.5 =
                            // 0.75. scaleRate is the scale reached at distance halfSize.
                            scale = Mathf.Clamp(1.0f - (distanceFromCenter[i] / halfSize) * (1.0f - scaleRate), 0.0f, 1.0f);
                            break;
                        }
                    case ScaleType.EXPONENTIAL:
                        {
                            // The same example squared gives 1 - 0.25 * 0.5 = 0.875, so scale
                            // falls more slowly near the center.
                            scale = Mathf.Clamp(1.0f - ((distanceFromCenter[i] / halfSize) * (distanceFromCenter[i] / halfSize)) * (1.0f - scaleRate), 0.0f, 1.0f);
                            break;
                        }
                    case ScaleType.INV_SQUARE:
                        {
                            // The same example gives 1 / 1.25 - 0.5 * 0.5 = 0.55.
                            scale = Mathf.Clamp((1.0f / (1.0f + Mathf.Pow(distanceFromCenter[i] / halfSize, 2.0f))) - (distanceFromCenter[i] / halfSize) * (1.0f - scaleRate), 0.0f, 1.0f);
                            break;
                        }
                    case ScaleType.SPHERICAL:
                        {
                            // Uses the absolute anchored position, not the distance from
                            // contentCenter. With radius 700, a child at 350 gets 1 - 0.25 = 0.75,
                            // and a child at or beyond the radius gets 0.
                            if (scrollDir == ScrollDir.HORIZONTAL)
                                scale = 1.0f - Mathf.Clamp(Mathf.Pow(Mathf.Abs(childrenRectTrans[i].anchoredPosition.x) / sphereRadius, 2.0f), 0.0f, 1.0f);
                            else
                                scale = 1.0f - Mathf.Clamp(Mathf.Pow(Mathf.Abs(childrenRectTrans[i].anchoredPosition.y) / sphereRadius, 2.0f), 0.0f, 1.0f);
                            break;
                        }
                }
                childrenRectTrans[i].localScale = new Vector3(scale, scale, scale);
            }
        }

        /// <summary>
        /// Jumps to the given child with no animation or callback. The index is not range-checked,
        /// but LateUpdate and DoSelectionChanged index the children with it, so it must lie within
        /// the child count.
        /// </summary>
        public void SetTargetIndex(int index)
        {
            targetIndex = index;
            UpdateChildrenPositions(true);
        }

        /// <summary>
        /// Child i sits (i - targetIndex) pitches from contentCenter. With size 200, spacing 20 and
        /// target 2, child 0 lands at contentCenter.x - 440.
        /// </summary>
        void CalculateBasePositions()
        {
            int indexed;
            for (int i = 0; i < childrenRectTrans.Length; i++)
            {
                indexed = i - targetIndex;
                if (scrollDir == ScrollDir.HORIZONTAL)
                    basePosition[i] = new Vector2((contentCenter.x) + (indexed * (singleSizeElement + spacing)), contentCenter.y);
                else
                    basePosition[i] = new Vector2((contentCenter.x), contentCenter.y + (indexed * (singleSizeElement + spacing)));
            }
        }

        /// <summary>
        /// SPHERICAL maps |base| / radius, clamped to 0..1, through sin(pi/2 * t) * radius with the
        /// sign kept. With radius 700, a base of 350 becomes about 495, and anything beyond the
        /// radius lands at ±700.
        /// </summary>
        public void CalculateAlteredPositions() {
            switch (alterPositionType)
            {
                case AlterPositionType.NONE: break;
                case AlterPositionType.SPHERICAL:
                    {
                        for (int i = 0; i < basePosition.Count; i++)
                        {
                            if (scrollDir == ScrollDir.HORIZONTAL)
                            {
                                float tmp = Mathf.Clamp(Mathf.Abs(basePosition[i].x) / sphereRadius, 0.0f, 1.0f);
                                alteredPosition[i] = new Vector2(Mathf.Sin(Mathf.PI * tmp / 2.0f) * sphereRadius * Mathf.Sign(basePosition[i].x), basePosition[i].y);
                            }
                            else
                            {
                                float tmp = Mathf.Clamp(Mathf.Abs(basePosition[i].y) / sphereRadius, 0.0f, 1.0f);
                                alteredPosition[i] = new Vector2(basePosition[i].x, Mathf.Sin(Mathf.PI * tmp / 2.0f) * sphereRadius * Mathf.Sign(basePosition[i].y));
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// With no active children this divides 0 by 0, and singleSizeElement becomes NaN.
        /// </summary>
        float CalculateChildrenSize(){
			float totalSize = 0.0f;
			for (int i = 0; i < childrenRectTrans.Length; i++)
            {
                if (scrollDir == ScrollDir.HORIZONTAL)
                    totalSize += childrenRectTrans[i].rect.width;
                else
                    totalSize += childrenRectTrans[i].rect.height;
            }

			singleSizeElement = totalSize / childrenRectTrans.Length;
			return totalSize+spacing*childrenRectTrans.Length;
		}

        /// <summary>
        /// Records where the touch starts so the first drag step measures from here.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            bTouching = true;
            lastUpdateTouch = GetCurrentPointerLoc();
            if (OnScrolling != null)
                DoBeginScrolling();
        }
        /// <summary>
        /// An average above 10 units per step starts a flick at that speed times flickSpeed;
        /// otherwise the nearest child is chosen and a snap begins. Deltas of 12 and 18 average 15
        /// and give a flick.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            float avgTouchDelta = AverageTouchDelta();
            if (scrollDir == ScrollDir.HORIZONTAL)
            {
                if (Mathf.Abs(avgTouchDelta) > 10.0f)
                {
                    speed = avgTouchDelta * flickSpeed;
                    bFlicked = true;
                }
                else
                {
                    CalculateDesiredIndex();
                    CalculateBasePositions();
                    if (alterPositionType != AlterPositionType.NONE)
                        CalculateAlteredPositions();
                    bSnapping = true;
                    snapStart = Time.time;
                }
            }
            else
            {
                if (Mathf.Abs(avgTouchDelta) > 10.0f)
                {
                    speed = avgTouchDelta * flickSpeed;
                    bFlicked = true;
                }
                else
                {
                    CalculateDesiredIndex();
                    CalculateBasePositions();
                    if (alterPositionType != AlterPositionType.NONE)
                        CalculateAlteredPositions();
                    bSnapping = true;
                    snapStart = Time.time;
                }
            }
            bTouching = false;
            ClearTouchDeltas();
        }

        /// <summary>
        /// Averages only non-zero entries. If all are zero this is 0/0, NaN, which fails the flick
        /// test and leads to a snap.
        /// </summary>
        private float AverageTouchDelta()
        {
            float avgDelta = 0.0f;
            int nonZeroCount = 0;
            for (int i = 0; i < inputDeltas.Length; i++)
            {
                if (inputDeltas[i] != 0.0f)
                {
                    avgDelta += inputDeltas[i];
                    nonZeroCount++;
                }
            }
            return avgDelta / nonZeroCount;
        }

        private void ClearTouchDeltas()
        {
            for (int i = 0; i < inputDeltas.Length; i++)
            {
                inputDeltas[i] = 0.0f;
            }
        }

        /// <summary>
        /// Picks the child closest to contentCenter by its actual position; on a tie the lower
        /// index wins, and with no children the result is 0.
        /// </summary>
        void CalculateDesiredIndex()
        {
            CalculateDistanceFromCenter();
            int min = 0;
            for (int i = 0; i < distanceFromCenter.Count; i++)
            {
                if (distanceFromCenter[min] > distanceFromCenter[i])
                    min = i;
            }
            
            targetIndex = min;
        }

        /// <summary>
        /// Rebuilds the distance list from scratch on every call.
        /// </summary>
        void CalculateDistanceFromCenter()
        {
            distanceFromCenter.Clear();
            for (int i= 0;i < childrenRectTrans.Length; i++)
            {
                if (scrollDir == ScrollDir.HORIZONTAL)
                    distanceFromCenter.Add(Mathf.Abs(contentCenter.x - childrenRectTrans[i].anchoredPosition.x));
                else
                    distanceFromCenter.Add(Mathf.Abs(contentCenter.y - childrenRectTrans[i].anchoredPosition.y));
            }
        }

        /// <summary>
        /// Reads only the first touch in screen pixels; drag deltas are added unchanged to anchored
        /// positions.
        /// </summary>
        public Vector2 GetCurrentPointerLoc()
        {
            return Input.GetTouch(0).position;
        }
    }
}
