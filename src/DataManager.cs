/*
 * Holds the current user profile in the static activeUser and persists it to a file under
 * Application.persistentDataPath; the PlayerPrefs key uniqueID marks that a save exists. On Start,
 * a missing or empty uniqueID creates a new user, and otherwise the file is loaded. Each write
 * serializes the user to JSON, encrypts it with AES key 1, Base64-encodes its UTF-8 bytes,
 * encrypts that text with key 2, then Base64-decodes and writes the bytes. Loading reverses these
 * steps. The file's Hidden attribute is cleared before each access and set again afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;
using System;
using System.Text;
using Newtonsoft.Json;
using Assets.USecurity;
using System.Linq;

public class DataManager : MonoBehaviour {

    public static DataManager Instance = null;
    public bool DebugMode = false;

    /// <summary>
    /// Static, so the chosen stage is shared process-wide and read directly by other classes such
    /// as Customer.
    /// </summary>
    public static StageData choosenStageData;
    public StageData data;

    public CharacterData characterData;

    public static User activeUser;

    public Sprite spriteCart;

    //unique id user (save in playerprefs as a pointer to the data file)
    private string uniqueID;


    public Text dateText;



    void ValidateLogin()
    {
        uniqueID = PlayerPrefs.GetString("uniqueID", null);
        //New and unique User
        if (uniqueID == null || uniqueID == string.Empty || String.IsNullOrEmpty(uniqueID))
        {
            CreateNewUser("Cas");

        }
        //User is back
        else
        {
            LoadUser();

        }
    }

    void Awake()
    {
        // The first instance to reach Awake takes the static slot; any later one destroys its own
        // GameObject.
        if (Instance == null)
        {
            Instance = this;
        }
        else if(Instance != this)
        {
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    void Start () {
        ValidateLogin();
    }
	
	// Update is called once per frame
	void Update () {
        // Copies the static stage into this serialized field on every frame, so the field keeps
        // matching choosenStageData.
        data = choosenStageData;

	}
    public void ResetUser()
    {
        CreateNewUser("Cas2");
    }
    /// <summary>
    /// Uses the same save pipeline as CreateNewUser, but builds the user with SetNewSuperUser, adds
    /// no default cart and leaves finalStageID as SetNewSuperUser left it.
    /// </summary>
    public void CreateSuperUser()
    {
		// Deletes every PlayerPrefs key, not only uniqueID; uniqueID is written again once the
		// file is saved.
		PlayerPrefs.DeleteAll ();
		User u = new User ();
		u.SetNewSuperUser ("Cas2");

        activeUser = u;
        string dataJson = JsonConvert.SerializeObject(u); // string with all the Player data (level and position) to write to file
        string filePath = Path.Combine(Application.persistentDataPath, "64617461"); // path to save

        if (File.Exists(filePath))
        {
            FileInfo fileInfo = new FileInfo(Application.persistentDataPath + "/64617461");
            // File.WriteAllBytes is documented to throw on a hidden file, so the attribute is
            // cleared before writing and set again after.
            fileInfo.Attributes &= ~FileAttributes.Hidden;
        }

        // First layer is AES with key 1 on the JSON text. Its UTF-8 bytes are Base64-encoded and
        // encrypted with key 2, and FromBase64String then needs that second result to be valid
        // Base64.
        dataJson = AES.Encrypt(dataJson, "<SAVE_PASSWORD_1>", 1);
		byte[] bytes = new UTF8Encoding(true).GetBytes(dataJson);
        string save = Convert.ToBase64String(bytes);
        save = AES.Encrypt(save, "<SAVE_PASSWORD_2>", 2);
        bytes = Convert.FromBase64String(save);

        File.WriteAllBytes(filePath, bytes);

        PlayerPrefs.SetString("uniqueID", "Cas2"); // save unique id in playerprefs as a pointer for next time

        FileInfo hiddenFileInfo = new FileInfo(Application.persistentDataPath + "/64617461");
		hiddenFileInfo.Attributes |= FileAttributes.Hidden;
    }
    public void CreateNewUser(string unique)
    {
        PlayerPrefs.DeleteAll();
        User u = new User();
        u.SetNewAttributes(unique);
        // Only this overload sets finalStageID; the callback overload keeps whatever
        // SetNewAttributes assigned.
        u.finalStageID = 59;

        // A new user starts with this single cart, which also becomes cartUsed.
        Cart defaultCart = new Cart
        {
            cartName = "Cart - Cart001",
            wheelName = "Cart - Wheel001",
            cartDescription = "This is the default Cart"
        };
        u.carts.Add(defaultCart);
        u.cartUsed = u.carts[0];


        activeUser = u;
        string dataJson = JsonConvert.SerializeObject(u); // string with all the Player data (level and position) to write to file
        string filePath = Path.Combine(Application.persistentDataPath, "64617461"); // path to save

        if (File.Exists(filePath))
        {
            FileInfo fileInfo = new FileInfo(Application.persistentDataPath + "/64617461");
            fileInfo.Attributes &= ~FileAttributes.Hidden;
        }

        dataJson = AES.Encrypt(dataJson, "<SAVE_PASSWORD_1>", 1);
        byte[] bytes = new UTF8Encoding(true).GetBytes(dataJson);
        string save = Convert.ToBase64String(bytes);
        save = AES.Encrypt(save, "<SAVE_PASSWORD_2>", 2);
        bytes = Convert.FromBase64String(save);

        File.WriteAllBytes(filePath, bytes);

        PlayerPrefs.SetString("uniqueID", unique); // save unique id in playerprefs as a pointer for next time

        FileInfo hiddenFileInfo = new FileInfo(Application.persistentDataPath + "/64617461");
        hiddenFileInfo.Attributes |= FileAttributes.Hidden;
    }
    /// <summary>
    /// Matches CreateNewUser(string) except that finalStageID is not set. Callback runs only after
    /// the file and the uniqueID key are written.
    /// </summary>
    public void CreateNewUser(string unique, Action Callback)
    {
        PlayerPrefs.DeleteAll();
        User u = new User();
        u.SetNewAttributes(unique);

        Cart defaultCart = new Cart
        {
            cartName = "Cart - Cart001",
            wheelName = "Cart - Wheel001",
            cartDescription = "This is the default Cart"
        };
        u.carts.Add(defaultCart);
        u.cartUsed = u.carts[0];


        activeUser = u;
        string dataJson = JsonConvert.SerializeObject(u); // string with all the Player data (level and position) to write to file
        string filePath = Path.Combine(Application.persistentDataPath, "64617461"); // path to save

        if (File.Exists(filePath))
        {
            FileInfo fileInfo = new FileInfo(Application.persistentDataPath + "/64617461");
            fileInfo.Attributes &= ~FileAttributes.Hidden;
        }

        dataJson = AES.Encrypt(dataJson, "<SAVE_PASSWORD_1>", 1);
        byte[] bytes = new UTF8Encoding(true).GetBytes(dataJson);
        string save = Convert.ToBase64String(bytes);
        save = AES.Encrypt(save, "<SAVE_PASSWORD_2>", 2);
        bytes = Convert.FromBase64String(save);

        File.WriteAllBytes(filePath, bytes);

        PlayerPrefs.SetString("uniqueID", unique); // save unique id in playerprefs as a pointer for next time

        FileInfo hiddenFileInfo = new FileInfo(Application.persistentDataPath + "/64617461");
        hiddenFileInfo.Attributes |= FileAttributes.Hidden;

        Callback.Invoke();
    }

    /// <summary>
    /// The same JSON, including the fresh lastPlayed time, goes to NetworkManager before the local
    /// file is written.
    /// </summary>
    public void SaveUser()
    {
        User u = activeUser;
        u.lastPlayed = new DateTime();

        u.lastPlayed = DateTime.Now;

        string dataJson = JsonConvert.SerializeObject(u); // string with all the Player data (level and position) to write to file
        NetworkManager.THIS.SaveDataToDB(dataJson);

        FileInfo fileInfo = new FileInfo(Application.persistentDataPath + "/64617461");
        fileInfo.Attributes &= ~FileAttributes.Hidden;

        string filePath = Path.Combine(Application.persistentDataPath, "64617461"); // path to save
        dataJson = AES.Encrypt(dataJson, "<SAVE_PASSWORD_1>", 1);
        byte[] bytes = new UTF8Encoding(true).GetBytes(dataJson);
        string save = Convert.ToBase64String(bytes);
        save = AES.Encrypt(save, "<SAVE_PASSWORD_2>", 2);
        bytes = Convert.FromBase64String(save);

        File.WriteAllBytes(filePath, bytes);

        FileInfo hiddenFileInfo = new FileInfo(Application.persistentDataPath + "/64617461");
        hiddenFileInfo.Attributes |= FileAttributes.Hidden;
    }

    /// <summary>
    /// Reverses the save: Base64-encode the raw bytes, decrypt with key 2, Base64-decode, read as
    /// UTF-8, decrypt with key 1, deserialize. The file must exist, since the attribute change and
    /// File.ReadAllBytes need it.
    /// </summary>
    public void LoadUser()
    {
        FileInfo fileInfo = new FileInfo(Application.persistentDataPath + "/64617461");
        fileInfo.Attributes &= ~FileAttributes.Hidden;
        
        string filePath = Path.Combine(Application.persistentDataPath, "64617461"); // path
        byte[] byteOfFile = File.ReadAllBytes(filePath); // read data from specified file
        string fileString = Convert.ToBase64String(byteOfFile);
        fileString = AES.Decrypt(fileString, "<SAVE_PASSWORD_2>", 2);
        byteOfFile = Convert.FromBase64String(fileString);
        fileString = new UTF8Encoding(true).GetString(byteOfFile);
        string dataJson = AES.Decrypt(fileString, "<SAVE_PASSWORD_1>", 1);

        User u = Newtonsoft.Json.JsonConvert.DeserializeObject<User>(dataJson);
        activeUser = u;

        TimeSpan time =  activeUser.lastPlayed - DateTime.Now;


        // Older saves are upgraded in memory only; nothing here writes the upgraded user back to
        // the file.
        if(u.ver < GameManager.Instance.GameVer)
        {
            u.SetNewAttributesForNewVersion(GameManager.Instance.GameVer);
        }

        fileInfo = new FileInfo(Application.persistentDataPath + "/64617461");
        fileInfo.Attributes |= FileAttributes.Hidden;

    }




    string getPath()
    {
        return Application.persistentDataPath + "Saved_data.csv";
    }
    string getDirPath()
    {
        return Application.persistentDataPath;
    }

}
