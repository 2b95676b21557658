// Stand-in for NGUI's widgets: plain behaviours that the scene shows and hides.
using UnityEngine;

public class UISprite : MonoBehaviour
{
}

public class UITexture : MonoBehaviour
{
	public Texture2D mainTexture;
}
