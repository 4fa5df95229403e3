using UnityEngine;

/// <summary>
/// Added to each model read for the field and the battle: it finds the model's Animator and
/// keeps it animating while the model is off screen.
/// </summary>
public class AnimatorUpdate : MonoBehaviour
{
	public Animator animator;

	void Start()
	{
		animator = GetComponentInChildren<Animator>();
		if (animator != null)
		{
			animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
		}
	}
}
