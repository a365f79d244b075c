using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Telrotra.Utils.InputHandling
{
    /// <summary>
    /// JoystickHelper is a wrapper for creating new custom virtual input buttons that can be treated by their axis name.
    /// It does so by encapsulating a joystick prefab made of an indicator, a context graphic and a touch area.
    /// It can therefore position the joystick anywhere on the screen.
    /// The class will follow touches that start on it, and will report back its input as if it were
    /// a normal axis called "HorizontalName" or "VerticalName".
    /// </summary>
    public class JoystickHelper 
    {
        /********************************************************************************
         * Public fields, referencable from outside. Make sure I get set by the constructor. Use properties for them otherwise.
         ********************************************************************************/

        private float normalisedSmoothingStrength;


        /********************************************************************************
         * Constants
         ********************************************************************************/
        const int MOUSE_FINGER_ID = 99;


        /********************************************************************************
        * Private readonly fields. Are set at the beginning or in the constructor.
        ********************************************************************************/
        private readonly string horizontalName;											    // the name of the input axis that will be faked
        private readonly string verticalName;														// same for the vertical axis
        private readonly VirtualJoystick.JoystickInputType joystickInputType;               // the type of input fox the joystick
        private readonly GameObject joystickIndicator;                                      // the game object that is displayed when the joystick is active and shows where you are currently touching
        private readonly GameObject joystickContext;                                        // the game object that is displayed statically, showing the area relative to which all touches are calculated
        private readonly RectTransform joystickArea;						                // the invisible rect that the joystick indicates. It is used to check whether a touch should set off the joystick
        private readonly bool lockPosition;                                                 // if true, the joystick gui won't move toward the touch if it's outside the joystick circle
        private readonly bool alwaysShowGraphics;

        // cam in case the canvas is a world space canvas - caution, may be null
        private Camera cameraForJoystick;


        /********************************************************************************
         * Private fields, not setup at the first, handed around inside the class.
         ********************************************************************************/

        // touch this input class is currently following
        private int touchId = -1;

        // the position where the current touch started
        private Vector2 startPos = Vector2.zero;

        // previous position, used to extract delta (most joystick inputs aren't relative)
        private Vector2 previousPos = Vector2.zero;

        // list of frozen states
        private RectTransform indicatorRect;
        private Vector2 indicatorLocalOffset;
        private bool frozenFrameSkip;

        // touch list, automatically created at class instantiation
        private List<VirtualTouch> touches = new List<VirtualTouch>();

        // delegates for notifying outside world of the fact that the joystick was activated via touch
        public delegate void JoystickActivatedHandler();

        public delegate void JoystickDeactivatedHandler();

        // ... and the respective events
        public event JoystickActivatedHandler JoystickActivatedEvent = () => {};
        public event JoystickDeactivatedHandler JoystickDeactivatedEvent = () => {};

        // smoothing results from an additional average of behind inputs
        private List<Vector2> lastThreeInputs;

        public bool IsActive
        {
            get
            {
                return touchId != -1;
            }
        }

        public float NormalisedSmoothingStrength
        {
            get => normalisedSmoothingStrength;
            // Values outside 0..1 are clamped here; 0 turns smoothing off and 1 is the strongest.
            set => normalisedSmoothingStrength = Mathf.Clamp01(value);
        }


        /********************************************************************************
		 * Constructor
		 ********************************************************************************/
		public JoystickHelper(string horizontalName, string verticalName, GameObject joystickIndicator, GameObject joystickContext, RectTransform joystickArea, VirtualJoystick.JoystickInputType joystickInputType, bool lockPosition, bool alwaysShowGraphics, float normalisedSmoothingStrength = 0.0f)
		{
            this.horizontalName = horizontalName;
            this.verticalName = verticalName;
            this.joystickIndicator = joystickIndicator;
            this.joystickContext = joystickContext;
            this.joystickArea = joystickArea;
            // Uses the first camera found under the canvas root. If there is none, null is passed
            // to RectTransformUtility, which then treats positions as plain screen-space overlay
            // coordinates.
            this.cameraForJoystick = joystickArea.root.GetComponentInChildren<Camera>();
            // The field is set directly, so a constructor value is not clamped the way the
            // property setter clamps it.
            this.normalisedSmoothingStrength = normalisedSmoothingStrength;
            this.lockPosition = lockPosition;
            this.alwaysShowGraphics = alwaysShowGraphics;
            this.joystickInputType = joystickInputType;

            // at start, the input indicator is deactivated if it exists and if we want the input logic to deactivate the graphics
            // automatically. Unity passes null to chek_exist if the object is not set up => no deactivation if we do not use this optional feature
            if (joystickContext != null && joystickInputType == VirtualJoystick.JoystickInputType.Joystick && !alwaysShowGraphics)
                joystickContext.SetActive(false);


            // The aiming joystick keeps its indicator visible at all times; the other types hide
            // it until a touch starts.
            if (joystickInputType != VirtualJoystick.JoystickInputType.AimingJoystick && !alwaysShowGraphics)
                joystickIndicator.SetActive(false);

            // now copy the indicator position so we can reset it when a joystick touch ends
            indicatorRect = joystickIndicator.GetComponent<RectTransform>();
            // DetectEnd restores this offset on release, so it must be read before any touch has
            // moved the indicator.
            indicatorLocalOffset = indicatorRect.localPosition;

            // reset last inputs
            ResetLastInputs();
        }


        /********************************************************************************
         * Updates the joystick logic. Call this once in DoSetupOrUpdate() if you want to fake an input.
         * It will first harvest and build the touch list, then if no touch was active, check
         * if a touch appears in the joystick area. If so, it will start following it. If the followed touch
         * ends, so will the joystick. The indicator will follow the virtual touch full screen (not
         * only in the area).
         ********************************************************************************/
        public void DoUpdate()
		{
			// get all touches
			GetTouches();
			
			// if the touch id is still -1, detect start is still active - check if the user wants to drag in the joystick area
			if (touchId < 0)
				DetectStart();
			else
				
				// touch id is not -1 => we are in drag mode, get and verify position & detect if the user wants to end dragging
				if (touchId >= 0)
				{
				    // The delta is discarded here; GetPosition is called so the indicator follows
				    // the finger and DetectEnd gets the current screen position.
				    Vector2 d = Vector2.zero;
					Vector2 pos = this.GetPosition(out d);
					DetectEnd(pos);
				}
		}

        /// <summary>
        /// Each call rereads the touches and pushes one sample into the three-entry smoothing
        /// history. Querying both axes in one frame therefore adds two samples.
        /// </summary>
        public float GetAxis(string axisName)
        {
            // get all touches
            GetTouches();

            // if the touch id is still -1, detect start is still active - check if the user wants to drag in the joystick area
            if (touchId < 0)
                DetectStart();
            // This is not an else branch, so a touch that DetectStart picked up in this same call
            // already produces a value.
            if (touchId >= 0)
            {
                Vector2 d = Vector2.zero;
                Vector2 pos = this.GetPosition(out d);
                // Even if the touch is released here, this call still returns a value. For the
                // relative types, DetectEnd has set previousPos to pos, so that value is zero.
                DetectEnd(pos);

                // determine current delta
                if (joystickInputType == VirtualJoystick.JoystickInputType.VirtualMouse || joystickInputType == VirtualJoystick.JoystickInputType.AimingJoystick)
                {
                    // After focus comes back, previousPos is stale. Resyncing it keeps one large
                    // jump from being reported as movement.
                    if (frozenFrameSkip)
                    {
                        previousPos = pos;
                        frozenFrameSkip = false;
                    }

                    // For VirtualMouse and AimingJoystick, the clamped offset from GetPosition is
                    // replaced by screen-pixel movement since the last LateUpdate. For example,
                    // pos (120,40) and previousPos (100,40) give d = (20,0), and the horizontal
                    // axis returns -20.
                    d = pos - previousPos;
                }

                // For the Joystick type, GetPosition already negated the delta, and the negation
                // below cancels it. With a range of 50 and a touch 25 units right of centre, d.x
                // is -0.5 and the horizontal axis returns 0.5.
                d = RawInputToSmooth(d, normalisedSmoothingStrength);

                // Any name other than the two configured axes gets 0.
                if (axisName == horizontalName)
                    return -d.x;
                else if (axisName == verticalName)
                    return -d.y;
            }

            return 0.0f;
        }

        /// <summary>
        /// Call this after the frame's GetAxis calls. The next frame's delta then spans exactly one
        /// frame. It uses the touch list from the last GetTouches and does not refresh it.
        /// </summary>
        public void LateUpdate()
        {
            Vector2 d = Vector2.zero;
            previousPos = GetPosition(out d);
        }

        /// <summary>
        /// Only takes effect on the next GetAxis call with an active touch of a relative type.
        /// </summary>
        public void RegainedFocus()
        {
            frozenFrameSkip = true;
        }


        /********************************************************************************
         * A touch I/O utility method, fills in all touches registered by the system into a list.
         ********************************************************************************/
        private void GetTouches()
		{
			// clear the touch list so it can be rebuilt freshly
			touches.Clear();
			
			// iterate over all touches, if there are any, put them all into the touch list
			foreach (Touch unityTouch in Input.touches)
				this.touches.Add(new VirtualTouch(unityTouch));
		}
		
		/********************************************************************************
		 * Detect start will run as long as touchid is -1. It will check if a touch has appeared in the joystick area.
		 * If yes it will set touch id to the appropriate finger id and from then on, the joystick
		 * will follow this touch.
		 ********************************************************************************/
		void DetectStart()
		{
			// iterate over all touches
			foreach (VirtualTouch touch in touches)
			{
				// if touch position evaluates true to "was just begun and is inside the joystick area", we start following this touch
				if (touch.phase == TouchPhase.Began && RectTransformUtility.RectangleContainsScreenPoint(joystickArea, touch.position, cameraForJoystick))
				{
                    // localTouch is in the joystick area's local space, and the context is placed
                    // with that same value.
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(joystickArea, touch.position, cameraForJoystick, out Vector2 localTouch);


                    // position GUI in the area, if we are not locked
                    if (joystickInputType == VirtualJoystick.JoystickInputType.Joystick)
                    {
                        joystickContext.SetActive(true);

                        // When unlocked, the context jumps to the touch, so a drag always starts
                        // at zero deflection.
                        if (!lockPosition)
                            joystickContext.GetComponent<RectTransform>().localPosition = localTouch;
                    }

                    // set joystick visible
                    joystickIndicator.SetActive(true);
					
					// keep track of touch id so to follow it (we don't want to follow a touch that originated outside e.g.)
					touchId = touch.fingerId;
					
					// register the position we started the touch at (necessary to determine relative new analog stick position)
					startPos = touch.position;
					
					// set the initial previouspos - for aiming joystick - to zero, so the delta will be zero, too. Will be overwritten on first update anyways
					previousPos = startPos;

                    // reset smoothing
                    ResetLastInputs();

                    // send notify_event
                    JoystickActivatedEvent?.Invoke();

                    // found our first start touch, so don't bother looking for more - we can only follow one finger at a time anyways
                    break;
				}
			}
		}


        /********************************************************************************
         * GetPosition will look for the current position of the touch this class is currently following.
         * If no matching touch is found, no position update is made, the start position will be returned.
         * Calculates the clipping for the virtual stick, too.
         ********************************************************************************/
        Vector2 GetPosition(out Vector2 delta)
        {
            // localized position of the joystick context (i.e. virtual joystick middle)
            RectTransform joystickContextRect = null;

            // Matching is by fingerId only, so a touch in its Ended phase is still found on its
            // last frame.
            foreach (VirtualTouch touch in this.touches)
            {
                if (touch.fingerId == touchId)
                {
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(joystickArea, touch.position, cameraForJoystick, out Vector2 localTouch);

                    // if joystick is in joystick mode, i.e. the indicator should be clipped to the context size
                    // and the emitted delta should also be clipped to the context
                    if (joystickInputType == VirtualJoystick.JoystickInputType.Joystick || joystickInputType == VirtualJoystick.JoystickInputType.AimingJoystick)
                    {
                        // Joystick and AimingJoystick both read the context here, so these types
                        // need a context object.
                        joystickContextRect = joystickContext.GetComponent<RectTransform>();

                        // determine the clipping range
                        float joystickRange = joystickContextRect.rect.width / 2f - indicatorRect.rect.width / 2f;
                        

                        // clip the touch to the range so the indicator won't leave the context graphic
                        Vector2 clippedCenterDistance = Vector2.ClampMagnitude(localTouch - (Vector2)joystickContextRect.localPosition, joystickRange);

                        // the joystick indicator position is the clamped position, adding the location of the context restricts it.
                        localTouch = (Vector2)joystickContextRect.localPosition + clippedCenterDistance;

                        // the delta emmited to the outside world is the distance from the center of the joystick in percent
                        delta = clippedCenterDistance / joystickRange * -1.0f;
                    } else
                    {
                        // VirtualMouse reports no offset here; GetAxis computes its movement from
                        // screen positions instead.
                        delta = Vector2.zero;
                    }

                    // set the indicator graphic: for normal joystick, move it to the clamped position (dracked to remain
                    // in the context. for aiming joystick, keep it in the middle.
                    if (joystickInputType == VirtualJoystick.JoystickInputType.AimingJoystick && touchId == -1)
                    {
                        indicatorRect.localPosition = Vector2.zero;
                    } else
                    {
                        indicatorRect.localPosition = localTouch;
                    }

                    // Returns the raw screen position, not the clamped local one; callers diff
                    // this value for relative input.
                    return touch.position;
                }
            }

            // If the followed touch is not in this frame's list, the result is zero deflection at
            // the start position.
            delta = Vector2.zero;
            return startPos;
        }


        /********************************************************************************
         * Detect end will run as long as touchid is active (i.e. >= 0). The joystick is being dragged. It will check 
         * if the actively followed touch ended (e.g. finger was lifted off screen) and reset
         * the class in "joystick off" mode.
         ********************************************************************************/
        void DetectEnd(Vector2 currPos)
		{
			// iterate over all active touches to see whether the followed touch (touch id) is still there and still valid
			foreach(VirtualTouch touch in touches)
			{
				// we continue if we find a touch that has a valid id and is still in our control for not ended, or is still moving
				if (touch.fingerId == touchId && (touch.phase != TouchPhase.Ended))
					return;
			}

            // other case: no active touch that meets our condition "is still active" was found => end the thing!
            // set joystick to invisible if it has a context, i.e. supports automatic deactivation without extra graphical context
            if (joystickInputType == VirtualJoystick.JoystickInputType.Joystick && !alwaysShowGraphics)
                joystickContext.SetActive(false);


            // aiming joystick should reset the indicator's position
            if (joystickInputType == VirtualJoystick.JoystickInputType.AimingJoystick || (joystickInputType == VirtualJoystick.JoystickInputType.Joystick && alwaysShowGraphics))
                indicatorRect.localPosition = indicatorLocalOffset;
            else
                joystickIndicator.SetActive(false);

            // reset the touch id
            touchId = -1;

            // reset smoothing
            ResetLastInputs();
			
			// aiming should be "0" on end touch, so set previous position to current
			previousPos = currPos;

			// send notify_event
			JoystickDeactivatedEvent?.Invoke();
		}


        /********************************************************************************
        * Resets lastInput list
        ********************************************************************************/
        private void ResetLastInputs()
        {
            // The history always holds exactly three entries after a reset, so RawInputToSmooth
            // can index 0..2 without checks.
            if (lastThreeInputs == null)
                lastThreeInputs = new List<Vector2>();
            lastThreeInputs.Clear();

            lastThreeInputs.Add(Vector2.zero);
            lastThreeInputs.Add(Vector2.zero);
            lastThreeInputs.Add(Vector2.zero);
        }


        /// <summary>
        /// Index 0 is the oldest sample and index 2 the newest. The history is updated even when
        /// smoothing is off, so raising the strength later starts from recent samples.
        /// </summary>
        private Vector2 RawInputToSmooth(Vector2 rawInput, float normalisedSmoothingStrength)
        {
            lastThreeInputs.Add(rawInput);

            // remove first element if we have more than 3 in the list
            while (lastThreeInputs.Count > 3)
                lastThreeInputs.RemoveAt(0);

            // no smoothing => raw value
            if (normalisedSmoothingStrength < 0.01f)
                return rawInput;

            // The weights are s²/3, s/3 and 1 - s²/3 - s/3, which sum to 1. With s = 0.5 they are
            // 0.083, 0.167 and 0.75, so a steady input of 1 comes out as 1.
            return ((Vector2.zero + lastThreeInputs[0] * (normalisedSmoothingStrength * normalisedSmoothingStrength / 3.0f))
                + lastThreeInputs[1] * (normalisedSmoothingStrength / 3.0f)
                + lastThreeInputs[2] * (1.0f - normalisedSmoothingStrength * normalisedSmoothingStrength / 3.0f - normalisedSmoothingStrength / 3.0f));
        }
    }
}
