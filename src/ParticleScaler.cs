/*
 * Keeps a particle system's start size equal to the length of this transform's world scale,
 * including in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ParticleScaler : MonoBehaviour {
	public ParticleSystem System;

	private ParticleSystem.MainModule _mainModule;

	void Start () {
		if (System == null) return;
		_mainModule = System.main;
	}

	void OnValidate()
	{
		// Re-caching the main module here means a System assigned in the inspector takes effect at
		// once.
		Start();
	}

	void Update () {
		if (System == null) return;
		_mainModule.startSize = transform.lossyScale.magnitude;
	}
}
