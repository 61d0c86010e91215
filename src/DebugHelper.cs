using UnityEngine;

/// <summary>
/// Start and Update have empty bodies, so this component does no per-frame work.
/// </summary>
public class DebugHelper : MonoBehaviour
{
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
	}
}
