using Tween;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = System.Random;

/// <summary>
/// Small helpers shared by the game: one random source, clamps, easing, colour and vector
/// shortcuts, bounce effects and floating labels.
/// </summary>
public static class Help
{
    private const float BOUNCE_TIME = 0.1f;
    private const float FLY_TIME = 1f;

    public static readonly Random Random = new Random();

    public static int Clamp(int value, int min, int max)
    {
        return value < min ? min : value > max ? max : value;
    }

    public static float Clamp(float value, float min, float max)
    {
        return value < min ? min : value > max ? max : value;
    }

    /// <summary>
    /// Eases out: quick at first, slowing towards to. t is clamped to 0..1, so 0.5 gives 75% of
    /// the way.
    /// </summary>
    public static float LerpOut(float from, float to, float t)
    {
        t = Clamp(t, 0f, 1f);
        return from + (to - from) * (1f - (1f - t) * (1f - t));
    }

    public static Color SetOpacity(this Color color, float opacity)
    {
        color.a = opacity;
        return color;
    }

    public static Vector3 Translate(this Vector3 vector, float x, float y, float z)
    {
        return new Vector3(vector.x + x, vector.y + y, vector.z + z);
    }

    /// <summary>
    /// Shrinks a little and comes back to scale 1, as when something lands in it.
    /// </summary>
    public static void BounceInner(this Transform transform)
    {
        transform.RunTween(new Sequence(new ScaleTo(0.85f, BOUNCE_TIME, Axes.All),
                                        new ScaleTo(1f, BOUNCE_TIME, Axes.All)));
    }

    /// <summary>
    /// Swells a little and comes back to scale 1.
    /// </summary>
    public static void BounceOuter(Transform transform)
    {
        transform.RunTween(new Sequence(new ScaleTo(1.2f, BOUNCE_TIME, Axes.All),
                                        new ScaleTo(1f, BOUNCE_TIME, Axes.All)));
    }

    public static void Shuffle<T>(this T[] array)
    {
        for (int i = array.Length - 1; i > 0; i--)
        {
            int j = Random.Next(i + 1);
            var tmp = array[i];
            array[i] = array[j];
            array[j] = tmp;
        }
    }

    /// <summary>
    /// A label that rises at speed units per second for a second while it fades, then goes.
    /// </summary>
    public static void FlyAway(string text, Font font, int size, Color color, Vector3 position, float speed)
    {
        var label = new GameObject("FlyAway").AddComponent<TextLabel>();
        label.transform.position = position;
        label.FontSize = size;
        label.Color = color;
        label.Text = text;

        label.RunTween(new Sequence(new Union(new PositionBy(new Vector3(0f, speed * FLY_TIME, 0f), FLY_TIME, Space.Self),
                                              new OpacityTo(0f, FLY_TIME)),
                                    new InvokeAction(() => Object.Destroy(label.gameObject))));
    }

    /// <summary>
    /// The first component of type T on a root object of the scene, or null.
    /// </summary>
    public static T GetRootComponent<T>(Scene scene) where T : Component
    {
        foreach (var root in scene.GetRootGameObjects())
        {
            var component = root.GetComponent<T>();
            if (component != null)
                return component;
        }

        return null;
    }
}
