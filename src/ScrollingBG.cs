/*
 * Scrolls a RawImage texture by shifting its UV rect offset (_x, _y) units per second, keeping its
 * size.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollingBG : MonoBehaviour
{
    [SerializeField] private RawImage _img;
    [SerializeField]  private float _x, _y;

    private void Update()
    {
        _img.uvRect = new Rect(_img.uvRect.position + new Vector2(_x,_y)  * Time.deltaTime, _img.uvRect.size);
    }
}
