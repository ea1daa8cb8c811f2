/*
 * Spawns coin sprites at a point, scatters each around it, then drops them onto the credits
 * counter, adding one credit and bouncing the counter as each coin lands before destroying it.
 */
using System;
using Tween;
using UnityEngine;

public static class MoneyPuff
{
    public static void Show(int count, Vector3 source, float delay = 0f, int layer = 0)
    {
        for (int i = 0; i < count; i++)
        {
            // Staggers coins 0.05 s apart; e.g. count 3 and delay 0.2 give 0.2, 0.25 and 0.3.
            var coinDelay = delay + i * 0.05f;
            var coin = new GameObject("c" + i).AddComponent<tk2dSprite>();
            coin.gameObject.layer = layer;
            // Each coin gets a lower z than the one before, so no two share a depth.
            coin.transform.localPosition = source - new Vector3(0, 0, i + 0.001f);
            coin.SetSprite(Objects.MainSpritesCollection, "Coin");

            coin.RunTween(
                new Sequence(
                    new EaseExponentialOut(
                        new Union(
                            new PositionRandom(source, 100f, 50f, 0.5f, Space.World)
                        )
                    ),
                    new InvokeAction(() =>
                    {
                        FlyTo(coin, UiBar.Instance.CreditsCounter.transform.position + new Vector3(0, -20, -20), coinDelay, () =>
                        {
                            // Credits rise only as coins arrive, one per coin.
                            Player.Instance.Credits++;
                            UiBar.Instance.CreditsCounter.transform.BounceInner();

                            UnityEngine.Object.Destroy(coin.gameObject);
                        });
                    }, false)
                )
            );
        }
    }

    /// <summary>
    /// Tweens a sprite, after the delay, to a point 25 units above position, passing PositionDropTo
    /// a random factor between 1 and 1.4 and a random true or false, then invokes callback.
    /// </summary>
    public static void FlyTo(tk2dBaseSprite target, Vector3 position, float delay, Action callback = null)
    {
        position.y += 25;
        target.RunTween(
            new Sequence(
                new Delay(delay),
                new EaseExponentialIn(
                    new PositionDropTo(position, 0.5f, 1f + (float)Help.Random.NextDouble() * 0.4f, Help.Random.NextDouble() <= 0.5, Space.World)
                ),
                new InvokeAction(callback, false)
            )
        );
    }
}
