/// <summary>
/// Has a similar functionality to UIButtonColor, but can be used to enable/disable arbitrary objects on click.
/// </summary>

using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Button Enable Disable")]
public class UIButtonEnableDisable : MonoBehaviour
{
	public GameObject[] m_EnableTargets;
	public GameObject[] m_DisableTargets;

	void Start () {}
	void OnEnable () {}

	void OnHover (bool isOver) {}
	void OnPress (bool isPressed) {}

	void OnClick () 
	{
		// A null array or null element throws here.
		foreach(GameObject gameObject in m_EnableTargets) {
			gameObject.SetActive (true);
		}

		// Runs after the enable loop, so an object listed in both arrays always ends up inactive.
		foreach(GameObject gameObject in m_DisableTargets) {
			gameObject.SetActive (false);
		}
	}
	void OnDoubleClick () {}

	void OnSelect (bool isSelected) {}
	void OnActivate (bool isActive) {}
}
