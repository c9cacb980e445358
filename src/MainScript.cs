/*
 * Runs at boot. It seeds saved values, sets the frame rate, initializes purchases and loads
 * levels. It counts boots and sends first-boot notifications on the first launch, and it measures
 * the screen edges in world units from the main camera into static fields that other scripts read.
 * The title scene is loaded only when CheckUpdate broadcasts checkDone, so it waits for the update
 * check.
 */
using System.Collections;
using UnityEngine;

class MainScript : MonoBehaviour
{
    public static int ratePopupLevels = 10 ;
    public static bool analyticsEnabled = true ;

    //app versions
    public static string androidVersion = "21";
    public static string iosVersion = "21";
    public static string windowsPhoneVersion = "21";

    void OnEnable()
    {
        NotificationCenter.instance.addListener(CheckUpdate.checkDone, startGame); 
    }

    void OnDisable()
    {
        NotificationCenter.instance.removeListener(CheckUpdate.checkDone, startGame);
    }

	public static float leftUnity;
	public static float rightUnity;
	public static float topUnity;
	public static float bottomUnity;
	public static Bounds screenBounds;
	public static Vector3 center;
	public static float width;
	public static float height;

	private void Awake()
	{
		if(!EncryptedPlayerPrefs.HasKey("rateNoMoreShow"))
		{
			EncryptedPlayerPrefs.SetInt("rateNoMoreShow" , 1);
		}
		
		if(!EncryptedPlayerPrefs.HasKey("totalLevelPlayedCount"))
			EncryptedPlayerPrefs.SetInt("totalLevelPlayedCount" , 0);
		Application.targetFrameRate = 80;
        PurchaseManager.initPurchaseSystem();

        if (!LevelsManager.instance.loadLevels())
        {
            Logger.debugLog("Error during the levels loading");
        }

		// bootCount is kept in plain PlayerPrefs and incremented on every boot, so it is 0 only on
		// the first launch.
		int currentBoot = PlayerPrefs.GetInt("bootCount", 0);

		if (currentBoot == 0)
		{
			NotificationCenter.instance.sendNotify(NotificationCenter.firstBoot, null);
            Hashtable table = new Hashtable();
            table.Add("event", "Platform:Android");
            NotificationCenter.instance.sendNotify("GaDesignNoValue", table);
		}

		PlayerPrefs.SetInt("bootCount", ++currentBoot);
		Logger.debugLog("boot count = " + currentBoot);

		// Screen point (0,0) gives the left and bottom edges and (Screen.width, Screen.height) the
		// right and top. For example, left -4 and right 4 give width 8 and a center x of 0.
		leftUnity = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0)).x;
		rightUnity = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x;
		topUnity = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height, 0)).y;
		bottomUnity = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0)).y;

		width = rightUnity - leftUnity;
		height = topUnity - bottomUnity;

		center = new Vector3((rightUnity + leftUnity) / 2, (topUnity + bottomUnity) / 2 );
		Vector3 size = new Vector3(width, height);
		screenBounds = new Bounds(center, size);
		
		// A BoxCollider sized to the whole visible area is added to this object.
		BoxCollider clickTrap = gameObject.AddComponent<BoxCollider>();
		clickTrap.center = screenBounds.center;
		clickTrap.size = screenBounds.size;
		// -1 is Unity's SleepTimeout.NeverSleep, which keeps the screen from dimming.
		Screen.sleepTimeout = -1;
	}

    private void startGame(Hashtable data)
    {
        Application.LoadLevel("scTitle");
    }
}
