 /*
  * Measures the frame rate and, while it stays below TargetFPS, switches off the child objects
  * named "High" and then "Medium", one step at a time. Update adds each frame's rate to a running
  * sum, and the FPS coroutine turns that sum into an average every 0.111 s. CheckPerformance reads
  * that average about 1, 1.33 and 1.67 s after Start. Setting PerformanceStable ends the FPS loop
  * the next time it wakes, so the average stops changing once the check is over, whatever its
  * result.
  */
 using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AssetOccluder : MonoBehaviour
    {
        private GameObject _low;
        private GameObject _medium;
        private GameObject _high;

        [HideInInspector]
        public bool PerformanceStable = false;

        public int TargetFPS = 30;

        /// <summary>
        /// Each level property finds its child on first use and caches it. The cache matters
        /// because once High or Medium is deactivated, the default GetComponentsInChildren call no
        /// longer returns it. A missing child leaves the field null, which forces a full rescan on
        /// every access.
        /// </summary>
        private GameObject Low
        {
            get
            {
                if (_low == null)
                {
                    var transforms = gameObject.GetComponentsInChildren<Transform>();

                    foreach (var t in transforms)
                        if (t.name == "Low")
                        {
                            _low = t.gameObject;
                            break;
                        }
                }

                return _low;
            }
        }

        private GameObject Medium
        {
            get
            {
                if (_medium == null)
                {
                    var transforms = gameObject.GetComponentsInChildren<Transform>();

                    foreach (var t in transforms)
                        if (t.name == "Medium")
                        {
                            _medium = t.gameObject;
                            break;
                        }
                }

                return _medium;
            }
        }

        private GameObject High
        {
            get
            {
                if (_high == null)
                {
                    var transforms = gameObject.GetComponentsInChildren<Transform>();

                    foreach (var t in transforms)
                        if (t.name == "High")
                        {
                            _high = t.gameObject;
                            break;
                        }
                }

                return _high;
            }
        }

        private float frequency = 0.111f ;  // Update frequency
        private int fps;                   // Measured FPS value

        private float accum = 0.0f; // FPS accumulated over the interval
        private int frames = 0; // Frames drawn over the interval




        void Start()
        {
            StartCoroutine(FPS());
            StartCoroutine(CheckPerformance());
        }

        private void Update()
        {
            // timeScale / deltaTime is this frame's rate. At a deltaTime of 0.0167 and timeScale 1
            // it adds about 60; at timeScale 0 it adds 0, so a paused game reads as 0 FPS.
            accum += Time.timeScale / Time.deltaTime;
            ++frames;
        }

        IEnumerator FPS()
        {
            // Loop executed every "frequency" seconds until performance is stable.
            while (!PerformanceStable)
            {
                // Update the FPS
                float fpsValue = accum / frames;

                // The first pass runs from Start before any Update, so frames is 0 then. That
                // value is replaced 0.111 s later, long before the first read at 1 s.
                fps = Mathf.RoundToInt(fpsValue);

                accum = 0f;

                frames = 0;
                yield return new WaitForSeconds(frequency);
            }
        }

        IEnumerator CheckPerformance()
        {
            yield return new WaitForSeconds(1.0f);

            // Each check sees only the latest 0.111 s window; the 0.333 s waits let the lighter
            // scene run for a few windows first.
            if (fps >= TargetFPS)
            {
                DisplayUtils.LogWarning("Performance Check Success! Performance is stable at High Quality settings.");
                PerformanceStable = true;
                yield break;
            }
            else
            {
                DisplayUtils.LogWarning("Performance Check: Unstable at High Quality settings. Target FPS [" + TargetFPS + "]  Actual FPS [" + fps + "]");

                if(High != null)
                    High.SetActive(false);
            }


            yield return new WaitForSeconds(0.333f);

            if (fps >= TargetFPS)
            {
                DisplayUtils.LogWarning("Performance Check Success! Performance is stable at Medium Quality settings.");
                PerformanceStable = true;
                yield break;
            }
            else
            {
                DisplayUtils.LogWarning("Performance Check: Unstable at Medium Quality settings. Target FPS [" + TargetFPS + "]  Actual FPS [" + fps + "]");
                if(Medium != null)
                    Medium.SetActive(false);
            }


            yield return new WaitForSeconds(0.333f);

            if (fps >= TargetFPS)
            {
                DisplayUtils.LogWarning("Performance Check Success! Performance is stable at Low Quality settings.");
                PerformanceStable = true;
            }
            else
            {
                DisplayUtils.LogWarning("Performance Check: Unstable at Low Quality settings. Target FPS [" + TargetFPS + "]  Actual FPS [" + fps + "]");
                DisplayUtils.LogWarning("Performance Check Failed! Device performance is below minimum requirements.");
                // Low is never switched off, and a failed final check still sets PerformanceStable
                // so the FPS loop stops.
                PerformanceStable = true;
            }
        }
    }
