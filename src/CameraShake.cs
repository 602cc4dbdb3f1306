/*
 * Shakes this object's transform with random position and rotation jitter for a set time. It also
 * shows a full-screen blood overlay, either as a two-second fade or held on. Overlapping shakes
 * share one saved pose through a running counter. The overlay is a child named BloodScreen looked
 * up in Start, and each blood method does nothing while it is null.
 */
using UnityEngine;
using System.Collections;

public class CameraShake : MonoBehaviour
{
    public float shakeIntensity;
    public float shakeDecay = 0.02f;

    private Vector3 originalPos;
    private Vector3 _baseCameraPos;
    private Quaternion _baseCameraRotation;
    private Quaternion originalRotation;
    private int _runningShakes;

    GameObject _bloodScreen = null;
    // Use this for initialization
    void Start()
    {
        _bloodScreen = GlobalHelper.FindChildGameObject(transform, "BloodScreen", true);
        _baseCameraPos = transform.position;
        _baseCameraRotation = transform.rotation;
    }

    /// <summary>
    /// t goes from 0 to 1 over time seconds. At 60 fps, a time of 0.1 lasts about 6 frames. The
    /// pose captured by the first of overlapping shakes is restored when the last one ends.
    /// </summary>
    IEnumerator Shake(Transform tr, float shakeIntensity, float time)
    {
        // The postfix increment tests the count from before this shake, so only a shake that
        // starts while none is running saves the pose.
        if (_runningShakes++ == 0)
        {
            originalPos = tr.position;
            originalRotation = tr.rotation;
        }
        
        float t = 0;
        float rate = 1 / time;

        while (t <= 1.0)
        {
            t += Time.deltaTime * rate;
            // The offset is a random point in the unit sphere nudged 0.2 along z and scaled by
            // intensity; at the default 0.02 it stays within about 0.024 units.
            transform.position = originalPos + (Random.insideUnitSphere + new Vector3(0, 0, 0.2f)) * shakeIntensity;

            // Each quaternion component is jittered around the saved rotation: x, y and z by up to
            // 0.1 times intensity, and w by up to 0.3 times.
            transform.rotation = new Quaternion(originalRotation.x+ Random.Range(-shakeIntensity, shakeIntensity) * 0.1f, originalRotation.y+ Random.Range(-shakeIntensity, shakeIntensity) * 0.1f, originalRotation.z+ Random.Range(-shakeIntensity, shakeIntensity) * 0.1f, originalRotation.w + Random.Range(-shakeIntensity, shakeIntensity) * 0.3f);

            yield return null;
        }
        
        if (--_runningShakes == 0)
        {
            transform.position = originalPos;
            transform.rotation = originalRotation;
        }
    }

    public void Shake()
    {
        StartCoroutine(Shake(transform, 0.02f, 0.1f));
    }

    public void Shake(float intensity, float duration)
    {
        StartCoroutine(Shake(transform, intensity, duration));
    }

    public void ShowBllodScreenContinuously(bool value)
    {
        // Acts only when the requested state differs from the current one, and switches the
        // Animator on or off together with the object.
        if (_bloodScreen != null && _bloodScreen.activeSelf == !value)
        {
            _bloodScreen.SetActive(value);
            _bloodScreen.GetComponent<Animator>().enabled = value;
        }
    }


    public void ShowOnScreenBlood()
    {
        // Stopping by name first restarts the fade from full white when hits come quickly; a
        // name-based StopCoroutine only finds coroutines started by name, as this one is.
        StopCoroutine("ShowBloodScreenEffect");
        StartCoroutine("ShowBloodScreenEffect", 2.0f);
    }

    /// <summary>
    /// Show blood effect when main character is hurted
    /// </summary>
    IEnumerator ShowBloodScreenEffect(float time)
    {
        if (_bloodScreen != null)
        {
            _bloodScreen.SetActive(true);
            _bloodScreen.GetComponent<Renderer>().material.color = Color.white;

            Color original = Color.white;
            Color toColor = Color.clear;

            // Over the given time the colour goes from white to clear, then the object is hidden,
            // which also ends a held overlay.
            float rate = 1.0f / time;
            float t = 0.0f;
            while (t < 1.0f)
            {
                t += Time.deltaTime * rate;
                _bloodScreen.GetComponent<Renderer>().material.color = Color.Lerp(original, toColor, t);
                yield return null;
            }
            _bloodScreen.SetActive(false);
        }
    }

    public void UpdateBasePosition(Vector3 pos, Quaternion rotation)
    {
        _baseCameraPos = pos;
        _baseCameraRotation = rotation;
    }
}
