// Stand-in for Mesh Baker (MeshBaker): a cup's baked model; the stand-in draws nothing.
using UnityEngine;

public class MeshBaker : MonoBehaviour
{
}
