/*
 * Swaps a cup's visible mesh when its type changes: setting CupType destroys the current mesh
 * object, instantiates the one returned by Cups.Get for the new type, and places it under this
 * transform.
 */
using System;
using UnityEngine;

public class Cup : MonoBehaviour
{
	public enum Type
	{
		NotDefined = int.MinValue,
		ShadeCrystals3 = -4,
		ShadeCrystals2,
		ShadeCrystals1,
		ShadeFlames,
		ShadeBasic = 0,
		Bronze = 1,
		Silver,
		Gold,
		Brilliant,
		Fire = 5,
		Cthulhu,
		White,
		Dark,
		Crystals,
	}
	
	[SerializeField]
	private MeshBaker _mesh = null;
	/// <summary>
	/// Starts as NotDefined, so the first assignment of a real type builds a mesh.
	/// </summary>
	private Cup.Type _cupType = Cup.Type.NotDefined;
	
	public Cup(){}

	public Cup.Type CupType
	{
		get
		{
			return _cupType;
		}
		set
		{
			// Reassigning the same type leaves the existing mesh untouched.
			if(_cupType == value)
				return;
			
			if(_mesh != null)
			{
				Destroy(_mesh.gameObject);
			}
			
			_cupType = value;
			_mesh = Instantiate(Cups.Get(_cupType));
			_mesh.transform.parent		= transform;
			_mesh.transform.localPosition = Vector3.zero;
			_mesh.transform.localScale = Vector3.one;
		}
	}
}
