/*
 * Jitters this object around a pose captured by shakeCamera. Each frame while the shake counter is
 * positive, Update offsets position and rotation at random and lowers the counter by _shakeDecay;
 * once the counter reaches zero, Update snaps the local pose back to zero and identity.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    [SerializeField]
    float _shakeIntensity;

    [SerializeField]
    float _shakeDecay;

    Vector3 _originalPosition;
    Quaternion _originalRotation;

    /// <summary>
    /// Remaining shake amount; e.g. 1.0 with a decay of 0.05 gives 20 shaking frames.
    /// </summary>
    float _initializeShake;

    // Update is called once per frame
    void Update()
    {
        if (_initializeShake > 0.0f) {
            shake();
        } else
        {
            resetPosition();
        }
    }

    void resetPosition()
    {
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
    }

    void shake()
    {
        transform.position = _originalPosition + Random.insideUnitSphere * _shakeIntensity;
        // Adds up to ±0.2 × intensity to each raw quaternion component.
        transform.rotation = new Quaternion(_originalRotation.x + Random.Range(-_shakeIntensity, _shakeIntensity) * 0.2f,
                                            _originalRotation.y + Random.Range(-_shakeIntensity, _shakeIntensity) * 0.2f,
                                            _originalRotation.z + Random.Range(-_shakeIntensity, _shakeIntensity) * 0.2f,
                                            _originalRotation.w + Random.Range(-_shakeIntensity, _shakeIntensity) * 0.2f);
        _initializeShake -= _shakeDecay;
    }

    /// <summary>
    /// Records the pose to shake around before the counter starts.
    /// </summary>
    public void shakeCamera(float _shakeInitialization = 1.0f)
    {
        _originalPosition = transform.position;
        _originalRotation = transform.rotation;
        _initializeShake = _shakeInitialization;
    }
}
