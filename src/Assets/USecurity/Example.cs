/*
 * Shows the helpers at work: when the component starts, it writes one phrase and that phrase's MD5
 * hash, Base64, B64R, B64X and AES forms into an assigned UI Text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.USecurity {

    public class Example : MonoBehaviour {
        public Text Text;

        public void Start() {
            Text.text = string.Format("Plain text: {0}\nMD5 hash: {1}\nBase64 encoding: {2}\nB64R encoding: {3}\nB64X encryption: {4}\nAES encryption: {5}", "Hello, world!", Md5.ComputeHash("Hello, world!"), Base64.Encode("Hello, world!"), B64R.Encode("Hello, world!"), B64X.Encrypt("Hello, world!", "password"), AES.Encrypt ("Hello, world!", "password", 1));
        }
    }
}
