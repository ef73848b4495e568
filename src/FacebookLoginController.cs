/*
 * Button handlers that forward Facebook login and logout to FacebookManager.THIS.
 */
using UnityEngine;
using Facebook.Unity;
using Facebook.Unity.Example;

public class FacebookLoginController : MonoBehaviour {
    public void FacebookLogin () {
        FacebookManager.THIS.CallFBLogin();
    }

    public void FacebookLogout () {
        FacebookManager.THIS.CallFBLogout();
    }
}
