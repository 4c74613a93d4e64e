/*
 * Plays a frame animation on a RawImage by showing the texture picked from the time since the
 * scene loaded.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Gif动画
/// </summary>
public class GifPlayerAnimator : MonoBehaviour
{
    public Texture[] sprites;
    public float framesPerSecond;
    private RawImage spriteRenderer;

    void Start()
    {
        spriteRenderer = GetComponent<RawImage>();
    }

    void Update()
    {
        // For example, 2.5 s at 10 fps gives frame 25, and with 8 textures that is 25 % 8 = 1.
        int index = (int)(Time.timeSinceLevelLoad * framesPerSecond) % sprites.Length;
        spriteRenderer.texture = sprites[index];
    }
}
