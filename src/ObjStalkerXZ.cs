using UnityEngine;

/// <summary>
/// Keeps a shadow under its target: each frame it takes the target's x and z plus the offsets
/// and keeps its own height.
/// </summary>
public class ObjStalkerXZ : MonoBehaviour
{
	public GameObject tag_obj;
	public float ofsx = 0f;
	public float ofsz = 0f;

	void Update()
	{
		if (tag_obj == null)
		{
			return;
		}
		Vector3 tag = tag_obj.transform.position;
		Vector3 pos = transform.position;
		transform.position = new Vector3(tag.x + ofsx, pos.y, tag.z + ofsz);
	}
}
