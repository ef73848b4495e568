/*
 * Attaches the GameSparks DefaultPlatform component at Start and, when PreviewBuild is set, draws
 * a "GameSparks Preview mode" label on every GUI pass.
 */
using GameSparks.Platforms;
using UnityEngine;
using GameSparks.Unity;

public class GameSparksUnity : MonoBehaviour
{
	public GameSparksSettings settings;

	void Start()
	{
		this.gameObject.AddComponent<DefaultPlatform>();
	}
	private void OnGUI()
	{
		if(GameSparksSettings.PreviewBuild)
		{
			GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
			
			GUILayout.BeginVertical();
			// The flexible space above the row pushes the label to the bottom of the screen,
			// indented 10 pixels, in a 200 by 25 box.
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal();
			GUILayout.Space(10f);
			GUILayout.Label("GameSparks Preview mode",GUILayout.Width(200), GUILayout.Height(25));
			GUILayout.EndHorizontal();
			GUILayout.EndVertical();
			GUILayout.EndArea();
		}
	}   

}
