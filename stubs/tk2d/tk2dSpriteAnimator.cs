// Stand-in for 2D Toolkit (tk2dSpriteAnimator): playing a clip shows the clip's name as the sprite (there are no frames).
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
    public tk2dSpriteAnimation Library;

    public void Play(string name)
    {
        var sprite = GetComponent<tk2dBaseSprite>();
        if (sprite != null)
            sprite.SetSprite(name);
    }
}
