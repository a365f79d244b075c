/*
 * Exposes a serialized LayerMask stored in an asset, and converts implicitly to LayerMask or int,
 * so the asset can be passed wherever a mask is expected.
 */
using UnityEngine;

public class LayerMaskAsset : ScriptableObject
{
	[SerializeField]
	private LayerMask layerMask;

	public LayerMask Mask
	{
		get
		{
			return layerMask;
		}
	}

	public static implicit operator LayerMask(LayerMaskAsset layerMaskAsset)
	{
		return layerMaskAsset.Mask;
	}

	public static implicit operator int(LayerMaskAsset layerMaskAsset)
	{
		return layerMaskAsset.Mask;
	}
}
