/*
 * Runs a radial menu that rides on one Vive controller. Each frame, Update moves the wheel onto
 * the left or right controller. ShowPosition then lights a center, four-segment or six-segment
 * selector under the thumb, and pulses the controller when the thumb enters or leaves the center
 * or moves into a new segment. A touchpad press toggles between hidden and the main wheel, using
 * coroutines that grow and fade it in, or shrink and fade it out, over lerpTime seconds. myPos
 * holds which wheel is showing and selects the six-segment selector for the gradient wheel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Bradezo
{

    public class UI_Wheel : MonoBehaviour
    {

        public bool Left;

        public WheelPos myPos;

        [Range(0, 0.5f)]
        public float wheelSize;
        [Range(0, 2)]
        public float lerpTime;

        /// <summary>
        /// Offset in the controller's local space; PutOnController rotates it by the controller
        /// rotation before adding it to the controller position.
        /// </summary>
        public Vector3 ControllerOffset = new Vector3(0, 0.05f, -0.02f);

        public ColorGrad[] gradient0;
        public ColorGrad[] gradient1;
        public ColorGrad[] gradient2;
        public ColorGrad[] gradient3;
        public ColorGrad[] gradient4;
        public ColorGrad[] gradient5;

        ColorGrad[][] gradients;

        public GameObject mainWheel;
        public GameObject gradientWheel;
        public GameObject scaleWheel;
        public GameObject instrumentWheel;
        public GameObject drumWheel;

        /// <summary>
        /// A touchpad axis magnitude below this counts as the center.
        /// </summary>
        [Range(0, 1.5f)]
        public float centerThreshold = 0.2f;
        public GameObject centerSelector;
        public GameObject fourSelector;
        public GameObject sixSelector;

        /// <summary>
        /// These hold the previous frame's values and are compared so a pulse fires only when the
        /// zone or segment changes.
        /// </summary>
        bool lastCenter;

        int lastSixIndex = -1;
        int lastFourIndex = -1;


        void Start()
        {
            gradients = new ColorGrad[6][];
            gradients[0] = gradient0;
            gradients[1] = gradient1;
            gradients[2] = gradient2;
            gradients[3] = gradient3;
            gradients[4] = gradient4;
            gradients[5] = gradient5;
        }

        void Update()
        {
            PutOnController();
            ControllerState state = (Left) ? ViveInput.Left : ViveInput.Right;
            ShowPosition(state);

            // A touchpad press opens a hidden wheel and closes an open one.
            if (state.Buttons.TouchpadButton.Equals(ButtonState.PressDown))
            {
                if (myPos.Equals(WheelPos.Hidden))
                {
                    ShowWheel();
                }
                else
                {
                    HideWheel();
                }
            }
        }


        void PutOnController()
        {
            transform.position = (Left ? ViveInput.Left.Position : ViveInput.Right.Position) + ((Left) ? ViveInput.Left.Rotation : ViveInput.Right.Rotation) * ControllerOffset;
            transform.rotation = (Left) ? ViveInput.Left.Rotation : ViveInput.Right.Rotation;
        }

        void ShowPosition(ControllerState state)
        {
            // Only the Inactive state hides the selectors; any other touchpad state shows one.
            if (state.Buttons.TouchpadButton.Equals(ButtonState.Inactive))
            {
                centerSelector.SetActive(false);
                fourSelector.SetActive(false);
                sixSelector.SetActive(false);
            }
            else
            {

                // Crossing the threshold in either direction sends one pulse.
                bool center = state.TouchpadAxis.magnitude < centerThreshold;
                if (center != lastCenter)
                {
                    if (Left)
                    {
                        ViveInput.SendVibrationLeft(1000);
                    }
                    else
                    {
                        ViveInput.SendVibrationRight(1000);
                    }
                }
                lastCenter = center;

                if (center)
                {
                    centerSelector.SetActive(true);
                    fourSelector.SetActive(false);
                    sixSelector.SetActive(false);
                }
                else
                {
                    // The angle is shifted by 30 degrees and rounded to quarter or sixth turns; C#
                    // % keeps negative angles negative, so a thumb straight down gives -60 and raw
                    // indices of -1.
                    int fourIndex = Mathf.RoundToInt((Mathf.Atan2(state.TouchpadAxis.y, state.TouchpadAxis.x) * Mathf.Rad2Deg + 30) % 360 / 90);
                    int sixIndex = Mathf.RoundToInt((Mathf.Atan2(state.TouchpadAxis.y, state.TouchpadAxis.x) * Mathf.Rad2Deg + 30) % 360 / 60);

                    // Reversing and offsetting keeps both sums positive and numbers the four
                    // segments clockwise from the top: up (0, 1) gives 120 degrees, raw 1 and 2,
                    // final 0 and 0, while down gives final 2 and 3.
                    fourIndex = 3 - fourIndex;
                    fourIndex += 2;
                    fourIndex %= 4;

                    sixIndex = 5 - sixIndex;
                    sixIndex += 3;
                    sixIndex %= 6;


                    if (myPos.Equals(WheelPos.Gradient))
                    {
                        centerSelector.SetActive(false);
                        fourSelector.SetActive(false);
                        sixSelector.SetActive(true);
                        // The selector is tilted 90 degrees on X, then turned 60 degrees about its
                        // local up axis per segment index.
                        sixSelector.transform.localRotation = Quaternion.Euler(90, sixIndex * 60, 0);

                        if (sixIndex != lastSixIndex)
                        {
                            if (Left)
                            {
                                ViveInput.SendVibrationLeft(1000);
                            }
                            else
                            {
                                ViveInput.SendVibrationRight(1000);
                            }
                        }
                    }
                    else
                    {
                        centerSelector.SetActive(false);
                        fourSelector.SetActive(true);
                        sixSelector.SetActive(false);
                        fourSelector.transform.localRotation = Quaternion.Euler(90, fourIndex * 90, 0);

                        if (fourIndex != lastFourIndex)
                        {
                            if (Left)
                            {
                                ViveInput.SendVibrationLeft(1000);
                            }
                            else
                            {
                                ViveInput.SendVibrationRight(1000);
                            }
                        }

                    }
                    // Both indices are stored every frame, so switching between the four-segment
                    // and six-segment wheels does not by itself trigger a pulse.
                    lastSixIndex = sixIndex;
                    lastFourIndex = fourIndex;
                }
            }
        }


        /// <summary>
        /// Opens on the main wheel: scales the whole object from zero to wheelSize and fades the
        /// main wheel material from transparent white to opaque white.
        /// </summary>
        void ShowWheel()
        {
            mainWheel.SetActive(true);
            myPos = WheelPos.Main;
            StartCoroutine(LerpScale(transform, Vector3.zero, Vector3.one * wheelSize, lerpTime));
            StartCoroutine(LerpColor(mainWheel.GetComponent<Renderer>().material, "_Color", new Color(1, 1, 1, 0), Color.white, lerpTime));
        }

        /// <summary>
        /// Runs the same animations in reverse; mainWheel stays active and is only shrunk to zero
        /// and made transparent.
        /// </summary>
        void HideWheel()
        {
            myPos = WheelPos.Hidden;
            StartCoroutine(LerpScale(transform, Vector3.one * wheelSize, Vector3.zero, lerpTime));
            StartCoroutine(LerpColor(mainWheel.GetComponent<Renderer>().material, "_Color", Color.white, new Color(1, 1, 1, 0), lerpTime));
        }

        /// <summary>
        /// t advances by frame time divided by time, so the ease lasts about time seconds and the
        /// final assignment lands exactly on finish; a time of 0 gives one frame at start, then
        /// finish.
        /// </summary>
        IEnumerator LerpScale(Transform target, Vector3 start, Vector3 finish, float time)
        {
            for (float t = 0; t < 1; t += Time.deltaTime / time)
            {
                target.localScale = Vector3.Lerp(start, finish, Math.LerpCubic(t));
                yield return null;
            }
            target.localScale = finish;
        }

        IEnumerator LerpColor(Material target, string colorName, Color start, Color finish, float time)
        {
            for (float t = 0; t < 1; t += Time.deltaTime / time)
            {
                target.SetColor(colorName, Color.Lerp(start, finish, Math.LerpCubic(t)));
                yield return null;
            }
            target.SetColor(colorName, finish);
        }


    }
}
