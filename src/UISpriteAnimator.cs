/*
 * Cycles an Image through sprites, holding each for speed seconds and wrapping to the first after
 * the last.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISpriteAnimator : MonoBehaviour
{

    Image image;
    public Sprite[] sprites;


    int currentSpriteIndex;
    float timer;
    public float speed=1f;

    void Awake()
    {
        image = GetComponent<Image>();
    }

    void Update()
    {
        
            image.sprite = sprites[currentSpriteIndex];
        
        
        timer += Time.deltaTime;

        if (timer >= speed)
        {
            // Subtracting keeps the overshoot: speed 0.5, timer 0.6 leaves 0.1.
            timer -= speed;

            if (currentSpriteIndex < sprites.Length - 1)
                currentSpriteIndex++;
            else
                currentSpriteIndex = 0;
        }
    }
}
