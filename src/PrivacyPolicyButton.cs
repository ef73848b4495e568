/*
 * Opens the privacy policy web page through Unity's Application.OpenURL.
 */
using UnityEngine;

public class PrivacyPolicyButton : MonoBehaviour
{
	public void OpenPrivacyPolicy()
	{
		Application.OpenURL("https://studio.example/privacy-policy/");
	}
}
