/*
 * Tags a protection overlay with its kind and the sprite that ProtectableObject tints.
 */
using UnityEngine;

[AddComponentMenu("Double Dice/Protection")]
public class Protection : MonoBehaviour
{
    public enum Types
    {
        Moss,
        Ice,
        DoubleIce,
        DoubleMoss
    }

    public Types Type;
    public tk2dBaseSprite Sprite;
}
