/*
 * Keeps child particle sizes in step with the UIRoot scale. Awake stores each start size
 * normalized to a root scale of 0.0015625. UpdateScale multiplies the stored sizes by the current
 * root scale over that value, pairing systems with sizes by their order in
 * GetComponentsInChildren.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScaleParticles : MonoBehaviour {

	UIRoot uiRoot;
	const float scaleRoot = 0.0015625f;//UIRoot 0.0015625
	List<float> initialSizes = new List<float>();

	// Use this for initialization
	void Awake () {
		uiRoot = FindObjectOfType<UIRoot>();
		Vector3 scale = uiRoot.transform.localScale;
		float oldScale = 1;
		if(scale.x != scaleRoot){
			// At a root scale of 0.003125 this is 0.5, so a start size of 2 is stored as 1 and
			// restored to 2 while the scale is unchanged.
			oldScale = scaleRoot /scale.x;
		}
		var particleSystems = base.gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach (var ps in particleSystems)
		{
			initialSizes.Add(ps.startSize*oldScale);
		}
	}
	
	public void UpdateScale(){
		Vector3 scale = uiRoot.transform.localScale;
		float newRootScale = scale.x / scaleRoot;
		var particleSystems = base.gameObject.GetComponentsInChildren<ParticleSystem>();
		int i = 0;
		foreach (var ps in particleSystems)
		{
			float size = initialSizes[i];
			ps.startSize = size*newRootScale;
			i++;
		}
	}

}
