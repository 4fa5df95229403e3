using UnityEngine;

/// <summary>
/// Added to each effect particle: the effect has ended once its particle has played (a blank
/// effect plays nothing, so at its first frame), which counts req_efe_idx down (once it is 0,
/// req_efe_idx2, where effect_request2 counts) and removes it.
/// </summary>
public class ParticleEnd : MonoBehaviour
{
	void Update()
	{
		ParticleSystem ps = GetComponentInChildren<ParticleSystem>();
		if (ps != null && ps.IsAlive(true))
		{
			return;
		}
		if (gameSystem.req_efe_idx > 0)
		{
			gameSystem.req_efe_idx--;
		}
		else if (gameSystem.req_efe_idx2 > 0)
		{
			gameSystem.req_efe_idx2--;
		}
		Destroy(gameObject);
	}
}
