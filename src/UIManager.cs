using UnityEngine;

/// <summary>
/// UIManager - Opens the game's panels from code outside the UI, such as the save-me ad handing the
/// race back to the gameplay panel.
/// </summary>
public class UIManager : MonoBehaviour
{
	public GameObject panelGameplay;

	private static UIManager instance = null;

	/// <summary>
	/// Set in Awake, so it is null until a UIManager has awoken.
	/// </summary>
	public static UIManager Instance
	{
		get
		{
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
	}

	public void OpenPanelGameplay()
	{
		panelGameplay.SetActive(true);
	}
}
