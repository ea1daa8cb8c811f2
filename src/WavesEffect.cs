using UnityEngine;

/// <summary>
/// A ripple that spreads from a point to the given radius and then removes itself. Shown only
/// while the player has waves on; GameManager turns them off for good when frames drop.
/// </summary>
[AddComponentMenu("Double Dice/Effects/Waves")]
public class WavesEffect : MonoBehaviour
{
    private const float TIME = 0.8f;

    private float _radius;
    private float _time;

    public static void Invoke(Vector3 position, float radius, int layer)
    {
        if (!Player.Instance.WaveEnabled)
            return;

        var waves = Instantiate(Objects.Waves);
        waves.gameObject.layer = layer;
        waves.transform.position = position;
        waves.transform.localScale = Vector3.zero;
        waves._radius = radius;
    }

    private void Update()
    {
        // The prefab is a unit ring, so its scale is the current radius.
        _time += Time.deltaTime;
        var radius = _radius * Mathf.Clamp01(_time / TIME);
        transform.localScale = new Vector3(radius, radius, 1f);

        if (_time >= TIME)
            Destroy(gameObject);
    }
}
