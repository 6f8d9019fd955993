/*
 * Shakes this object's position for _shakeDuration seconds with strength _shakeMagnitude.
 * SceneObject calls it on the main camera.
 */
using DG.Tweening;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    [SerializeField] private float _shakeMagnitude = 0.1f, _shakeDuration = 0.5f;
    
    public void ShakeCamera()
    {
        transform.DOShakePosition(_shakeDuration, _shakeMagnitude);
    }
}
